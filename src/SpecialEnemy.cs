/*
 * Drives one tappable event enemy. It plays a walk-in sound on spawn and counts taps up to the
 * inherited tap limit. Each earlier tap plays a hit sound and animation. The last tap stops the
 * enemy and plays its death animation. Animation events then spawn particles and finish the death,
 * which destroys the object and opens the shared popup with this enemy's text, image, link and
 * analytics name. Every counted tap increments the save counter and saves the game.
 */
using UnityEngine;

/// <summary>
/// Custom enemies that are deployed during crazy events. Usually used for promotional purposes, 
/// although there is more a general guideline for how they work in the specific circumstance.
/// </summary>
public class SpecialEnemy : FairiePresent
{
    [Header("Enemy Visuals")]
    public string AnalyticsEventName;
    public Animator Animator;

    // Popup parameters
    [Header("Popup Parameters")]
    public string PopupText;
    public string PopupURL;
    public Sprite PopupTexture;

    [Header("Audio")]
    public AudioClip[] hitAudio;    
    public AudioClip[] deathAudio;
    public AudioClip[] walkInAudio;

    public bool OverlayWithStandardHit = false;

    public float hitVolume = 0.075f;
    public float deathVolume = 0.075f;
    public float walkInVolume = 0.075f;

    public override void Initialise(FairieManager manager, int sector, float aliveTime)
    {
        SoundManager.Instance.PlaySound(walkInAudio.GetRandom(), walkInVolume);

        // Passes float.MaxValue instead of aliveTime, so the enemy has no timed expiry and leaves
        // only by being tapped out.
        base.Initialise(manager, sector, float.MaxValue);
    }

    protected override Transform GetLocator(int sector)
    {        
        // The sector is ignored, so every special enemy stands at the single locator held by the
        // Sector instance.
        return Sector.Instance.SpecialPresentLocator;
    }

    public override void OnTapPrize()
    {
        if (m_prizeEnabled)
        {
            m_currentTaps++;

            // With a limit of 3, taps one and two play hit feedback and the third takes the death
            // path.
            if (m_currentTaps >= m_numTaps)
            {
                SoundManager.Instance.PlaySound(deathAudio.GetRandom(), deathVolume);
                Achievements.AchievementManager.Instance.OnCreatureSquashed();

                Kill(true);
            }
            else
            {
                if(hitAudio != null)
                {
                    SoundManager.Instance.PlaySound(hitAudio.GetRandom(), hitVolume);

                    if ( OverlayWithStandardHit )
                    {
                        SoundManager.Instance.PlaySoundType(ClickerSound.critterKill);
                    }
                }

                PlayHitAnimation();
            }

            ClickerGameController.Instance.SaveableActions++;
            ClickerGameController.Instance.SaveData();
        }
    }

    protected override void Kill(bool createPrize)
    {
        Stop();

        PlayDeathAnimation();
    }

    // No setup animation because camera movement is too fast.
    protected override void PlaySetupAnimation()
    {
    }

    protected override void PlayWalkAnimation()
    {
        Animator.Play(WalkAnimation);
    }

    protected override void PlayDeathAnimation()
    {
        // Animator triggers and their animation events only run on an active object, so an
        // inactive one skips straight to the finish step and is still destroyed and still shows
        // the popup.
        if (gameObject.activeInHierarchy)
        {
            Animator.SetTrigger(DeathAnimation);
        }
        else
        {
            OnDeathAnimationFinished();
        }
    }

    //Anim events
    public void OnDeathParticles()
    {
        Manager.CreatePrize(this, Manager.DeathParticleTemplates, ParticlesLocator, SectorIndex);
    }

    public void OnDeathAnimationFinished()
    {
        // Unity delays Destroy until the end of the frame, so the fields used in the popup call
        // below are still readable.
        Destroy(gameObject);

        SpecialEnemyPopup popup = SpecialEnemyPopup.Instance;
        if (popup != null)
        {
            popup.LaunchPopup(PopupText, PopupTexture, PopupURL, AnalyticsEventName);
        }
    }

    protected override void PlayHitAnimation()
    {
        Manager.CreatePrize(this, Manager.DeathParticleTemplates, ParticlesLocator, SectorIndex);
        Animator.SetTrigger(HitAnimation);
    }
}
