/*
 * Two properties readable anywhere, set only within this class or subclasses.
 */
using UnityEngine;

public class RoomCharacterRigHolder : MonoBehaviour
{
    public bool HasCharacter { get; protected set; }
    public CharacterBuilder CharacterRig { get; protected set; }
}
