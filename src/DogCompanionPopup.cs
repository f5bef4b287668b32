using System.Collections;
using UnityEngine;

public class DogCompanionPopup : SingletonInstance<DogCompanionPopup>
{
    public Popup Popup;

    /// <summary>
    /// Resumes once the popup has closed.
    /// </summary>
    public IEnumerator OpenModalPopup()
    {
        Popup.OpenPopup();

        yield return new WaitUntil(() => !Popup.gameObject.activeSelf);
    }
}
