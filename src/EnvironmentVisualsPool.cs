/*
 * Builds one set of environment objects per environment up front and lends sets out by index,
 * without instantiating anything later. Initialise must run before GetResource returns a set. For
 * each environment it creates a background, one foreground copy per foreground slot, one overlay
 * per room slot taken from that room template's EnvironmentOverlay, and the environment's sprite.
 * ReturnResource parks a set's objects back under the inherited Container.
 */
using UnityEngine;

public class EnvironmentVisualsPool : VisualsPool<EnvironmentVisualsPool>
{
	[Tooltip("One per environment")]
	public GameObject[] BackgroundTemplates = new GameObject[6];

	[Tooltip("One per environment")]
	public GameObject[] ForegroundTemplates = new GameObject[6];

	[Tooltip("One per environment")]
	public Sprite[] EnvironmentImages = new Sprite[6];

	[Tooltip("One per room")]
	public GameObject[] OverlayTemplates = new GameObject[10];

	/// <summary>
	/// Fixed at six sets, so environment indices outside 0–5 get null from GetResource.
	/// </summary>
	private EnvironmentVisual[] m_resources = new EnvironmentVisual[6];

    public void Initialise(int numForegrounds, int numOverlays)
    {
        for (int i = 0; i < m_resources.Length; ++i) 
		{ 
			EnvironmentVisual visual = new EnvironmentVisual();
			visual.Background = i < BackgroundTemplates.Length ? InstantiateTemplate(BackgroundTemplates[i]) : null;
			visual.Foregrounds = new GameObject[numForegrounds];

			for (int j = 0; j < visual.Foregrounds.Length; j++)
			{
				// Each foreground slot gets its own instance of the same environment's template.
				visual.Foregrounds[j] = i < ForegroundTemplates.Length ? InstantiateTemplate(ForegroundTemplates[i]) : null;
			}

			visual.Overlays = new GameObject[numOverlays];

			for (int j = 0; j < visual.Overlays.Length; j ++)
			{
				// Overlay slot j uses room template j and picks that template's entry for
				// environment i, so numOverlays must not exceed OverlayTemplates.Length.
				visual.Overlays[j] = GetOverlay(OverlayTemplates[j], i);
			}

            visual.Image = EnvironmentImages[i];

            m_resources[i] = visual;
        }
    }

	/// <summary>
	/// Takes in a template that should have an Environment Overlay component attached, as well as an environment index.
	/// It checks the template script for an overlay for this particular environment, otherwise return null.
	/// </summary>
	private GameObject GetOverlay (GameObject template, int environment)
	{
		EnvironmentOverlay script = template.GetComponent<EnvironmentOverlay>();

		if (environment < script.Overlays.Length)
		{
			return InstantiateTemplate(script.Overlays[environment]);
		}

		return null;
	}

	public EnvironmentVisual GetResource(int environment) 
	{
		if (0 <= environment && environment < m_resources.Length) 
		{
			// Hands out the shared set itself, so two callers asking for the same index get the
			// same objects.
			return m_resources[environment];
		}
		else 
		{
			return null;
		}
	}

	public void ReturnResource(EnvironmentVisual visual) 
	{
		if (visual != null) 
		{
			// Moves the objects back under the pool's Container; they are not destroyed, so the
			// set can be lent out again.
			visual.Background.Reparent(Container);
			for (int i = 0; i < visual.Foregrounds.Length; i++)
			{
				visual.Foregrounds[i].Reparent(Container);	
			}

			for (int i = 0; i < visual.Overlays.Length; i++)
			{
				visual.Overlays[i].Reparent(Container);
			}
		}
	}

	public class EnvironmentVisual
	{
		public GameObject Background { get; set; }
		public GameObject[] Foregrounds { get; set; }
		public GameObject[] Overlays { get; set; }
        public Sprite Image { get; set; }
	}
}
