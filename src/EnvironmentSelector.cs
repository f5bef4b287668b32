/*
 * Swaps the displayed environment whenever the root Sector's index changes, using the sector index
 * directly as the pool's environment index. Start sizes every pooled set to this object's locator
 * counts. On each change, the previous set is returned to the pool, and the new set's background,
 * foregrounds and overlays are reparented under the matching locators before its sprite is
 * applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnvironmentSelector : MonoBehaviour
{
	public Sector RootNode;

	public Transform BackgroundLocator;
	public Transform[] ForegroundLocators;
	public Transform[] OverlayLocators;
    public Image EnvironmentImage;

	private EnvironmentVisualsPool.EnvironmentVisual CurrentVisual { get; set; }

	private void Awake()
	{
		RootNode.OnSectorIndexChangedEvent += OnSectorIndexChanged;
	}

	private void Start() 
	{
		VisualsPool<EnvironmentVisualsPool>.Instance.Initialise(ForegroundLocators.Length, OverlayLocators.Length);
	}

	private void OnSectorIndexChanged(int currentIndex)
	{
		EnvironmentVisualsPool pool = VisualsPool<EnvironmentVisualsPool>.Instance;
		if (CurrentVisual != null)
		{
			pool.ReturnResource(CurrentVisual);
		}

		CurrentVisual = pool.GetResource(currentIndex);
		if (CurrentVisual != null)
		{
			CurrentVisual.Background.Reparent(BackgroundLocator);
			// Foregrounds and Overlays were sized from these locator arrays in Start, so every
			// index i has a matching locator.
			for (int i = 0; i < CurrentVisual.Foregrounds.Length; i++)
			{
				CurrentVisual.Foregrounds[i].Reparent(ForegroundLocators[i]);
			}
			
			for (int i = 0; i < CurrentVisual.Overlays.Length; i++)
			{
				CurrentVisual.Overlays[i].Reparent(OverlayLocators[i]);
			}
            
            EnvironmentImage.sprite = CurrentVisual.Image;
        }
	}
}
