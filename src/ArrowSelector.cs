using UnityEngine;

/// <summary>
/// Moves to the previous or next sector, staying within the first and last.
/// </summary>
public class ArrowSelector : MonoBehaviour
{
    public int SectorCount;

    public void ShiftLeft()
    {
        Shift(-1);
    }

    public void ShiftRight()
    {
        Shift(1);
    }

    private void Shift(int step)
    {
        int index = Sector.Instance.SectorIndex + step;
        if (index >= 0 && index < SectorCount)
        {
            Sector.Instance.SetSectorIndex(index);
        }
    }
}
