using UnityEngine;

/// <summary>
/// A scene singleton found lazily on first use and cached, as TanksController.Instance does; null
/// while the scene holds none.
/// </summary>
public class SingletonInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }

            return s_instance;
        }
    }
}
