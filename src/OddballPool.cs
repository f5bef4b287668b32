using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One visual per caught roomie, made from its template on first use.
/// </summary>
public class OddballPool : VisualsPool<OddballPool>
{
    [Tooltip("One per roomie, by OddballID")]
    public GameObject[] Templates;

    private readonly Dictionary<int, OddballVisual> m_visuals = new Dictionary<int, OddballVisual>();

    public class OddballVisual
    {
        public GameObject Object { get; set; }
    }

    /// <summary>
    /// The visual of the roomie caught for this sector and room, else null.
    /// </summary>
    public OddballVisual GetResource(int sector, int room)
    {
        Oddball oddball = OddballManager.Instance.Oddballs.Find(x => x.Caught && x.Data.Environment == sector && x.Data.Room == room);
        if (oddball == null)
        {
            return null;
        }

        OddballVisual visual;
        if (!m_visuals.TryGetValue(oddball.OddballID, out visual))
        {
            visual = new OddballVisual { Object = InstantiateTemplate(Templates[oddball.OddballID]) };
            m_visuals.Add(oddball.OddballID, visual);
        }
        return visual;
    }

    public void ReturnResource(OddballVisual visual)
    {
        visual.Object.Reparent(Container);
    }
}
