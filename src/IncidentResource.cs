using UnityEngine;

/// <summary>
/// The data of one kind of incident, on each prefab of IncidentsResourceLibrary.
/// </summary>
public class IncidentResource : MonoBehaviour
{
    public GameObject Content3D;
    public GameObject Content2D;
    public GameObject CharacterEffect;
    public bool StopsCharacterAnimation;

    public int MaxHealth;
    public ClickerConstants.Prize Prize;
    public double PrizeAmount;
}
