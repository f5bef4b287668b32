/*
 * Shows each trophy tier once its count reaches ten and tints the dirt image with the sector's
 * colour; e.g. 9 gold hides the gold trophy and 10 shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RarityTrophyController : MonoBehaviour
{
    public GameObject silverTrophy;
    public GameObject goldTrophy;
    public GameObject platinumTrophy;
    public Image dirt;
    public Color[] dirt_colors;

    public void  SetupTrophies( int sectorIndex,int silverTrophiesNum, int goldTrophiesNum, int platinumTrophiesNum)
    {
        silverTrophy.SetActive(silverTrophiesNum >= 10);
        goldTrophy.SetActive(goldTrophiesNum >= 10);
        platinumTrophy.SetActive(platinumTrophiesNum >= 10);

        // sectorIndex must be a valid index into dirt_colors.
        dirt.color = dirt_colors[sectorIndex];
    }
}
