/*
 * Drives a purchasable companion dog that chases and attacks fairies in the current sector, plus a
 * kennel that reacts to clicks until the dog is bought. Update runs a three-state machine only
 * while DogCompanionManager reports the dog purchased and enabled. SetState is where each state's
 * entry work happens: timers, speeds, sounds and animator triggers. Idle waits out a cooldown,
 * then targets the earliest spawned fairy lying between the two chase markers. Chasing runs toward
 * that fairy until it is within DogAttackDistance, and Attacking keeps leaping until the animator
 * is back in an idle clip. Room-culling visibility toggles the sprites and gates the walking and
 * attack sounds.
 */
using UnityEngine;

public class DogIAPController : MonoBehaviour
{
	public RectTransform MinChasePosition;
	public RectTransform MaxChasePosition;
	public float DogMoveSpeed = 0.35f;
	public float DogLeapSpeed = 0.45f;
	public float DogAttackAttackDelaySpeed = 1.2f;
	public float DogAttackDistance = 5.0f;

	public PopupLauncher PopupLauncher;
	public GameObject DogContainer;
	public GameObject KennelContainer;
	public RoomCullIfOffscreen RoomCuller;
	public Animator DogAnimator;
	public Animator DogHouseAnimator;

	[Header("Audio")]
	public AudioClip[] attackAudio;
	public AudioClip[] barkAudio;
	public AudioClip walkingAudio;
	public float attackVolume = 0.075f;
	public float barkVolume = 0.075f;
	public float walkingVolume = 0.075f;

	private AudioSource m_walkingAudioSource;
	private AudioSource m_tapAudioSource;
	/// <summary>
	/// Cooldown in seconds before Idle may look for a new fairy; it is reset to
	/// DogAttackAttackDelaySpeed on each entry to Idle.
	/// </summary>
	private float m_nextAttackIn;
	/// <summary>
	/// Sector the chase started in, or -1 after entering Idle; ChaseFairy abandons the chase when
	/// the current sector differs from it.
	/// </summary>
	private int m_fairySectorIndex;
	private FairiePresent m_fairyToChase;
	private string m_cachedAnimation;
	/// <summary>
	/// Speed applied by per-frame movement: DogMoveSpeed while chasing and DogLeapSpeed during the
	/// attack leap.
	/// </summary>
	private float m_dogMoveSpeed;
	private DogState m_dogState;
	/// <summary>
	/// Last visibility reported by the room culler; it stays false until the first callback, so no
	/// walking or attack sound plays before then.
	/// </summary>
	private bool m_isVisible;
	/// <summary>
	/// Filled lazily on the first culling callback, and it includes inactive children.
	/// </summary>
	private SpriteRenderer[] m_renderers;

	private enum DogState
	{
		Idle,
		Chasing,
		Attacking
	}

	private void OnEnable()
	{
		DogHouseAnimator.SetBool("Purchased", SingletonInstance<DogCompanionManager>.Instance.IsPuchased);
	}

	void Awake()
	{
		SetState(DogState.Idle);
	}

	void Start() 
	{
		RoomCuller.OnActiveStateChanged += RoomCullingChanged;
	}

	void RoomCullingChanged (bool visible)
	{
        if (m_renderers == null)
        {
            m_renderers = GetComponentsInChildren<SpriteRenderer>(true);
        }

        for (int i = 0; i < m_renderers.Length; i++)
        {
            m_renderers[i].enabled = visible;
        }

        m_isVisible = visible;

        // Hiding stops the walking loop; becoming visible mid-chase restarts it, because
        // StartWalkingSound skipped playing while the dog was hidden.
        if (!visible)
        {
            StopWalkingSound();
        }
        else if (visible && m_dogState == DogState.Chasing)
        {
            StartWalkingSound();
        }
	}

	void Update()
	{
		// While the dog is unpurchased or disabled, nothing advances, so the state and the
		// cooldown freeze.
		if (!SingletonInstance<DogCompanionManager>.Instance.IsPuchased || !SingletonInstance<DogCompanionManager>.Instance.IsEnabled)
		{
			return;
		}

		switch (m_dogState)
		{
			case DogState.Idle:
				Idle();
				break;
			case DogState.Chasing:
				ChaseFairy();
				break;
			case DogState.Attacking:
				Attacking();
				break;
		}
	}

	void Idle()
	{
		// The cooldown must run out first; with the default 1.2 s delay at 60 fps that takes about
		// 72 frames.
		if (m_nextAttackIn > 0f)
		{
			m_nextAttackIn -= Time.deltaTime;
		}
		else if (m_fairyToChase == null)
		{
			FindFairy();
		}
	}

	void ChaseFairy()
	{
		// Returns to Idle when the target is gone or the player has moved to another sector;
		// Unity's overloaded null check also treats destroyed objects as null.
		if (m_fairyToChase == null || SingletonInstance<Sector>.Instance.SectorIndex != m_fairySectorIndex)
		{
			SetState(DogState.Idle);

			DogAnimator.SetTrigger("Idle");

			return;
		}

		bool movingRight = m_fairyToChase.transform.position.x > DogContainer.transform.position.x;
		Vector3 directionVect = movingRight ? Vector3.right : Vector3.left;

		// Facing is opposite to the sign of localScale.x, so a negative scale faces right; e.g. a
		// scale.x of 1 while moving right becomes -1. The equality test relies on the x scale
		// being ±1.
		Vector3 newScale = DogContainer.transform.localScale;
		if (newScale.x == directionVect.x)
		{
			newScale.x = -directionVect.x;
			DogContainer.transform.localScale = newScale;
		}

		// Movement is along x only, at m_dogMoveSpeed units per second; with defaults that is 0.35
		// units/s while running.
		DogContainer.transform.position += directionVect * m_dogMoveSpeed * Time.deltaTime;

		Vector3 vectDistance = m_fairyToChase.transform.position - DogContainer.transform.position;
		float distance = vectDistance.magnitude;
		// Distance is measured in full 3D, including any vertical offset.
		if (distance <= DogAttackDistance)
		{
			SetState(DogState.Attacking);
		}
	}

	public void AttackFairy()
	{
		// Collects the target as if it had been tapped, and does nothing once Idle has cleared the
		// target.
		if (m_fairyToChase != null)
		{
			m_fairyToChase.OnTapPrize();
		}
	}

	private bool AnimationIsIdle()
	{
		// The attack counts as finished once layer 0 is in either idle clip.
		return DogAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle1") || DogAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle2");
	}

	public void Attacking()
	{
		if (AnimationIsIdle())
		{
			SetState(DogState.Idle);
		}
		else
		{
			// The leap continues in the current facing direction, using the same sign rule as the
			// flip in ChaseFairy.
			bool movingRight = DogContainer.transform.localScale.x < 0f;
			Vector3 directionVect = movingRight ? Vector3.right : Vector3.left;

			DogContainer.transform.position += directionVect * m_dogMoveSpeed * Time.deltaTime;
		}
	}

	private void FindFairy()
	{
		int currentSectorIndex = SingletonInstance<Sector>.Instance.SectorIndex;

		if (m_fairyToChase == null || m_fairyToChase.SectorIndex != currentSectorIndex)
		{
			FairiePresent earliestFairy = FairieManager.Instance.GetEarliestSpawnedFairy(currentSectorIndex);
			// The sector is checked again on the returned fairy, and dead fairies are skipped.
			if (earliestFairy != null && earliestFairy.SectorIndex == currentSectorIndex && earliestFairy.IsAlive)
			{
				Vector3 fairyPosition = earliestFairy.transform.position;

				// Only fairies between the two markers on x are targeted; otherwise the dog stays
				// idle and tries again next frame, since its cooldown is already spent.
				bool shouldChaseFairy = (fairyPosition.x >= MinChasePosition.position.x && fairyPosition.x <= MaxChasePosition.position.x);
				if (shouldChaseFairy)
				{
					m_fairyToChase = earliestFairy;

					Vector3 vectDistance = m_fairyToChase.transform.position - DogContainer.transform.position;
					float distance = vectDistance.magnitude;
					if (distance <= DogAttackDistance)
					{
						// The fairy is already in range, so the dog turns to face it and attacks
						// at once, skipping the run and leaving m_fairySectorIndex at -1.
						bool movingRight = m_fairyToChase.transform.position.x > DogContainer.transform.position.x;
						Vector3 directionVect = movingRight ? Vector3.right : Vector3.left;

						Vector3 newScale = DogContainer.transform.localScale;
						if (newScale.x == directionVect.x)
						{
							newScale.x = -directionVect.x;
							DogContainer.transform.localScale = newScale;
						}

						SetState(DogState.Attacking);

						return;
					}

					m_fairySectorIndex = currentSectorIndex;

					SetState(DogState.Chasing);
					DogAnimator.SetTrigger("StartRunning");
				}
			}
		}
	}

	public void RefreshVisibility()
	{
		// The dog shows only when purchased and enabled; the kennel shows in sector 0 whenever the
		// dog is enabled, bought or not.
		DogContainer.SetActive(SingletonInstance<DogCompanionManager>.Instance.IsPuchased && SingletonInstance<DogCompanionManager>.Instance.IsEnabled);
		KennelContainer.SetActive(SingletonInstance<Sector>.Instance.SectorIndex == 0 && SingletonInstance<DogCompanionManager>.Instance.IsEnabled);

		DogHouseAnimator.SetBool("Purchased", SingletonInstance<DogCompanionManager>.Instance.IsPuchased);
	}

	public void OnDogHouseClicked()
	{
		if (!SingletonInstance<DogCompanionManager>.Instance.IsPuchased && SingletonInstance<DogCompanionManager>.Instance.IsEnabled)
		{
			// Ignores repeat clicks while the click animation is still playing.
			if (!DogHouseAnimator.GetCurrentAnimatorStateInfo(0).IsName("char_dog_house_click"))
			{
				SoundManager.Instance.PlaySound(barkAudio.GetRandom(), barkVolume);
				DogHouseAnimator.SetTrigger("Clicked");
			}
		}
	}

	public void OpenDoghousePopup()
	{
		StartCoroutine(SingletonInstance<DogCompanionPopup>.Instance.OpenModalPopup());
    }

	private void SetState(DogState state)
	{
		// The walking loop started on entering Chasing keeps playing through the attack and stops
		// only when the dog returns to Idle or is culled.
		switch (state)
		{
			case DogState.Idle:
				m_nextAttackIn = DogAttackAttackDelaySpeed;
				m_fairyToChase = null;
				m_fairySectorIndex = -1;

                StopWalkingSound();
				break;
			case DogState.Chasing:
				m_dogMoveSpeed = DogMoveSpeed;

				StartWalkingSound();
				break;
			case DogState.Attacking:
				DogAnimator.SetTrigger("Attack");

				m_dogMoveSpeed = DogLeapSpeed;

				if (m_isVisible)
				{
					SoundManager.Instance.PlaySound(attackAudio.GetRandom(), attackVolume);
				}
				break;
		}

		m_dogState = state;
	}

	private void StopWalkingSound()
	{
		if (m_walkingAudioSource != null)
        {
            m_walkingAudioSource.Stop();
        }
	}

	private void StartWalkingSound()
	{
		if (m_isVisible)
		{
			if (m_walkingAudioSource == null)
			{
				// The first play creates the source through SoundManager, and it is kept for later
				// Play and Stop calls.
				m_walkingAudioSource = SoundManager.Instance.PlaySound(walkingAudio, walkingVolume);
			}
			else
			{
				m_walkingAudioSource.Play();
			}
		}
	}

	public void DogClicked()
	{
		// Only one tap bark plays at a time; a new one starts only when none has played yet or the
		// last one has finished.
		if (m_tapAudioSource == null || !m_tapAudioSource.isPlaying)
		{
			m_tapAudioSource = SoundManager.Instance.PlaySound(barkAudio.GetRandom(), barkVolume);
		}
	}
}
