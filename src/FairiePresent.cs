using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

using UnityEngine.UI;
using System;


using MelriLor.Core;
using MelriLor.Store;
using MelriLor.Localisation;

[RequireComponent(typeof(RectTransform))]
public class FairiePresent : MonoBehaviour
{
    [System.Serializable]
    public class EnvironmentVisual
    {
        public int SectorIndex;
        public GameObject[] Visuals;
    }

    public float InitialAnchor = -0.2f;
    public float MinAnchor = .2f;
    public float MaxAnchor = 1f;

    public float Speed = .1f;

    public Transform ParticlesLocator;

    public bool SpawnEnvironmentVisualsAnywhere;
    public EnvironmentVisual[] EnvironmentVisuals;

    [Header("Animation")]
    public Animation Animation;

    public string WalkAnimation;
    public string DeathAnimation;
    public string HitAnimation;

    public FairieManager Manager
    {
        get;
        private set;
    }

    protected float m_currentTimer;

    public int SectorIndex
    {
        get;
        private set;
    }

    protected bool m_prizeEnabled;
    protected bool m_killed;

    public bool IsAlive
    {
        get
        {
            return !m_killed;
        }
    }
    protected float AliveTime
    {
        get;
        private set;
    }

    protected float m_startAnchor;
    protected float m_targetAnchor;

    [Header("Multitap Parameters")]
    public int m_numTaps = 1;
    public int finalTapMultiplier = 3;

    protected int m_currentTaps = 0;
    public bool IsFinalTap()
    {
        return m_numTaps == m_currentTaps;
    }

    private float m_initialXScale;

    public ClickerConstants.Prize prizeType;

    [Tooltip("Leave at 0 for generated prize")]
    public float prizeAmount;

    public virtual void Initialise(FairieManager manager, int sector, float aliveTime)
    {
        Manager = manager;
        this.SectorIndex = sector;
        this.AliveTime = aliveTime;

        this.PlaySetupAnimation();

        RectTransform rectTransform = this.transform as RectTransform;
        rectTransform.SetParent(this.GetLocator(sector), false);

        int side = UnityEngine.Random.Range(0, 2);
        m_startAnchor = side == 0 ? this.MinAnchor : this.MaxAnchor;

        m_targetAnchor = UnityEngine.Random.Range(MinAnchor, MaxAnchor);

        rectTransform.anchorMin = rectTransform.anchorMin.SetX(m_startAnchor);
        rectTransform.anchorMax = rectTransform.anchorMax.SetX(m_startAnchor);

        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        m_initialXScale = rectTransform.localScale.x;

        if (!this.SpawnEnvironmentVisualsAnywhere)
        {
            for (int i = 0; i < this.EnvironmentVisuals.Length; i++)
            {
                EnvironmentVisual visual = this.EnvironmentVisuals[i];
                if (visual.SectorIndex == this.SectorIndex)
                {
                    for (int v = 0; v < visual.Visuals.Length; v++)
                    {
                        visual.Visuals[v].SetActive(true);
                    }
                }
            }
        }
        else
        {
            int randomSector = UnityEngine.Random.Range(0, 5);
            for (int i = 0; i < this.EnvironmentVisuals.Length; i++)
            {
                EnvironmentVisual visual = this.EnvironmentVisuals[i];
                if (visual.SectorIndex == randomSector)
                {
                    for (int v = 0; v < visual.Visuals.Length; v++)
                    {
                        visual.Visuals[v].SetActive(true);
                    }
                }
            }
        }

        m_prizeEnabled = true;
        m_killed = false;
        m_currentTimer = 0;
    }

    protected virtual Transform GetLocator(int sector)
    {
        return Sector.Instance.PresentLocators[sector];
    }

    private void OnEnable()
    {
        if (m_killed)
        {
            this.StopAllCoroutines();
            Destroy(this.gameObject);
            return;
        }

        this.PlayWalkAnimation();
    }

    public virtual void UpdatePresent()
    {
        if (!m_prizeEnabled)
        {
            return;
        }
        if (m_currentTaps >= m_numTaps)
        {
            return;
        }

        m_currentTimer += Time.deltaTime;
        if (m_currentTimer >= AliveTime)
        {
            Kill(false);
            return;
        }

        RectTransform rectTransform = this.transform as RectTransform;
        if (rectTransform != null)
        {
            float direction = Mathf.Sign(m_targetAnchor - m_startAnchor);

            float distance = direction * this.Speed * Time.deltaTime;

            rectTransform.anchorMin = rectTransform.anchorMin.SetX(rectTransform.anchorMin.x + distance);
            rectTransform.anchorMax = rectTransform.anchorMax.SetX(rectTransform.anchorMax.x + distance);

            if (Mathf.Abs(rectTransform.anchorMin.x - m_startAnchor) > Mathf.Abs(m_targetAnchor - m_startAnchor))
            {
                m_startAnchor = rectTransform.anchorMin.x;
                m_targetAnchor = UnityEngine.Random.Range(MinAnchor + Mathf.Abs(InitialAnchor), MaxAnchor - Mathf.Abs(InitialAnchor));

                int cnt = 0;
                while (Mathf.Abs(this.m_targetAnchor - this.m_startAnchor) < 2f * this.Speed && cnt < 20)
                {
                    ++cnt;
                    m_targetAnchor = UnityEngine.Random.Range(MinAnchor + Mathf.Abs(InitialAnchor), MaxAnchor - Mathf.Abs(InitialAnchor));
                }
            }

            float xScale = direction == 0 ? m_initialXScale : direction * m_initialXScale;
            rectTransform.localScale = rectTransform.localScale.SetX(xScale);
        }
    }

    public virtual void OnTapPrize()
    {
        if (m_prizeEnabled)
        {
            ++m_currentTaps;
            if (gameObject.activeInHierarchy)
            {
                Manager.PlayFairieSound();
            }
            if (m_currentTaps >= m_numTaps)
            {
                Achievements.AchievementManager.Instance.OnCreatureSquashed();
                Kill(true);
            }
            else
            {
                PlayHitAnimation();
            }
            ClickerGameController.Instance.SaveableActions++;
            ClickerGameController.Instance.SaveData(false);
        }
    }

    protected void Stop()
    {
        Button button = GetComponent<UnityEngine.UI.Button>();
        if (button != null)
        {
            button.interactable = false;
        }

        Touchable touchable = GetComponent<Touchable>();
        if (touchable != null)
        {
            touchable.enabled = false;
        }

        FairieManager.Instance.RemovePresent(this);
        m_prizeEnabled = false;
        m_killed = true;
    }

    protected void KillNoAnimation()
    {
        Stop();
        Destroy(this.gameObject);
    }

    protected virtual void Kill(bool createPrize)
    {
        if (createPrize)
        {
            Manager.CreatePrize(this, Manager.HitParticleTemplates, ParticlesLocator, this.SectorIndex);
        }

        Stop();

        PlayDeathAnimation();
    }

    protected virtual void PlaySetupAnimation()
    {
        PlayWalkAnimation();
    }

    protected virtual void PlayWalkAnimation()
    {
        Animation.Play(WalkAnimation);
    }

    protected virtual void PlayDeathAnimation()
    {
        Animation.Play(DeathAnimation);
        var clip = Animation.GetClip(DeathAnimation);
        
        if (gameObject.activeInHierarchy)
            Manager.TimedDestroy(clip.length,gameObject);
        else
            Destroy(this.gameObject);
    }

    protected virtual void PlayHitAnimation()
    {
        Manager.CreatePrize(this, Manager.HitParticleTemplates, ParticlesLocator, this.SectorIndex);
    }
}
