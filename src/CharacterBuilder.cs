using System;
using UnityEngine;

public class CharacterBuilder : MonoBehaviour
{
    [Serializable]
    public class CharacterData
    {
        public Vector3 UIBoundingBoxSize;
    }

    public CharacterData Character;

    /// <summary>
    /// Draws the character's sprites at index times step, so neighbouring holders layer in order.
    /// </summary>
    public void SetSpriteOffsets(int index, int step)
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingOrder = index * step;
        }
    }
}
