using UnityEngine;

public class ClickerUIController : MonoBehaviour
{
    /// <summary>
    /// Covers the screen so nothing under it takes input.
    /// </summary>
    public GameObject InputBlocker;

    public void BlockInput()
    {
        InputBlocker.SetActive(true);
    }

    public void UnblockInput()
    {
        InputBlocker.SetActive(false);
    }
}
