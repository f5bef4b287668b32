/*
 * Indexes incident prefabs by GameObject name at Awake, from both the plain Resources array and
 * the IncidentData of each TimedIncidentPair, so GetResource can find them by name. Other lookups
 * pick a random plain resource, the prefab paired with TimeLockManager's current timed event, or a
 * per-environment overlay from the EnvironmentOverlay component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IncidentsResourceLibrary : MonoBehaviour
{
    public GameObject[] Resources;
    public GameObject EnvironmentOverlay;
    public TimedIncidentPair[] TimedResources;

    [Header("Only available in Editor.")]
    public GameObject TestResource;

    public Dictionary<string, GameObject> m_resources = new Dictionary<string, GameObject>();

    [Serializable]
    public class TimedIncidentPair
    {
        public TimedEvent.TimedEventID TimedEventId;
        public GameObject IncidentData;
    }

    private void Awake()
    {
        // Setup dictionaries for all resources.
        for (int i = 0; i < Resources.Length; i++)
        {
            // Dictionary.Add throws on a duplicate key, so every prefab across both arrays needs a
            // distinct name or the rest of Awake is skipped.
            m_resources.Add(Resources[i].name, Resources[i]);
        }
        for (int i = 0; i < TimedResources.Length; i++)
        {
            m_resources.Add(TimedResources[i].IncidentData.name, TimedResources[i].IncidentData);
        }
    }

    public GameObject GetResource(string name)
    {
        GameObject resource = null;
        if (m_resources.TryGetValue(name, out resource)) { return resource; }
        return null;
    }

    public GameObject GetRandomResource()
    {
        return Resources.GetRandom();
    }

    public GameObject GetTimedResource()
    {
        TimedEvent timedEvent = TimeLockManager.Instance.GetCurrentTimedEvent();
        if (timedEvent != null)
        {
            for (int i = 0; i < TimedResources.Length; i++)
            {
                // The first pair whose ID matches and whose prefab is assigned wins; a matching
                // pair with a null prefab is passed over and the search goes on.
                if (TimedResources[i].TimedEventId == timedEvent.ID)
                {
                    if (TimedResources[i].IncidentData != null)
                    {
                        return TimedResources[i].IncidentData;
                    }
                }
            }
        }
        return null;
    }

    public GameObject GetEnvironmentOverlay(int environment)
    {
        EnvironmentOverlay environmentOverlay = EnvironmentOverlay.GetComponent<EnvironmentOverlay>();
        if (environmentOverlay != null)
        {
            // environment indexes Overlays directly, so it must lie within that array's bounds.
            return environmentOverlay.Overlays[environment];
        }
        return null;
    }
}
