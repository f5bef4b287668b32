using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    /// <summary>
    /// A random element; the default value for an empty array.
    /// </summary>
    public static T GetRandom<T>(this T[] array)
    {
        return array.Length == 0 ? default(T) : array[Random.Range(0, array.Length)];
    }

    public static T GetRandom<T>(this List<T> list)
    {
        return list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];
    }

    public static Vector2 SetX(this Vector2 vector, float x)
    {
        vector.x = x;
        return vector;
    }

    public static Vector3 SetX(this Vector3 vector, float x)
    {
        vector.x = x;
        return vector;
    }

    /// <summary>
    /// Keeps the local layout under the new parent; pools hold null entries, so a null object is
    /// left alone.
    /// </summary>
    public static void Reparent(this GameObject gameObject, Transform parent)
    {
        if (gameObject != null)
        {
            gameObject.transform.SetParent(parent, false);
        }
    }

    /// <summary>
    /// Shows the localised text of a key, or the key itself where there is none.
    /// </summary>
    public static void SetText(this Text text, string key)
    {
        text.text = LocalizationManager.Instance.GetLocalizedText(key, key);
    }
}
