using UnityEngine;

/// <summary>
/// Base of the visual pools: pooled objects are made from templates and parked under Container, an
/// inactive object, while no one uses them.
/// </summary>
public class VisualsPool<T> : SingletonInstance<T> where T : MonoBehaviour
{
    public Transform Container;

    protected GameObject InstantiateTemplate(GameObject template)
    {
        if (template == null)
        {
            return null;
        }

        GameObject instance = Instantiate(template);
        instance.Reparent(Container);
        return instance;
    }
}
