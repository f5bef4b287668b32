/*
 * Raises OnClick when Unity reports a mouse press on this object's collider; Awake enables trigger
 * hits for physics queries globally.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Touchable3D : MonoBehaviour
{
    public UnityEvent OnClick;

    private void Awake()
    {
        Physics.queriesHitTriggers = true;
    }

    private void OnMouseDown()
    {
        if (OnClick != null)
        {
            OnClick.Invoke();
        }
    }
}
