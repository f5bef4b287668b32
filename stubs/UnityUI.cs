// Stand-in for Unity's UI, events and event-system types (see UnityEngine.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Listeners, the editor's wiring included, are kept and cloned with their object.</summary>
    [Serializable]
    public class UnityEvent
    {
        public List<UnityAction> Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
    }

    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// Does nothing here, unlike Unity, which marks layout, vertices and material for rebuild.
        /// </summary>
        public virtual void SetAllDirty()
        {
        }

        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            // Ignores both arguments; Unity's version also consults raycast filters up the
            // hierarchy.
            return isActiveAndEnabled;
        }

        [Obsolete]
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }

        [Obsolete]
        protected virtual void OnPopulateMesh(Mesh m)
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        /// <summary>
        /// A plain field, without Unity's clamp to 0–1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }
}
