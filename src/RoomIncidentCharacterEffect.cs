/*
 * Sizes the effect per axis as character size times DefaultScale, e.g. 2 × 4.75 gives 9.5 on x.
 */
using UnityEngine;

public class RoomIncidentCharacterEffect : MonoBehaviour
{
    public Vector3 DefaultScale = new Vector3(4.75f, 3.04f, 1f);

    public void Scale(Vector3 scale)
    {
        scale.x *= DefaultScale.x;
        scale.y *= DefaultScale.y;
        scale.z *= DefaultScale.z;
        transform.localScale = scale;
    }
}
