/*
 * Plays a sound through MgrMusic when the object is clicked, and also each time it becomes enabled
 * if EnableClip is set. A click with no ClickClip falls back to the named "Clip_Click" sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlaySound : MonoBehaviour, IPointerClickHandler
{

    public AudioClip EnableClip;
    public AudioClip ClickClip;

    #region IPointerClickHandler implementation
    public void OnPointerClick(PointerEventData eventData)
    {
        if (ClickClip != null)
        {
            MgrMusic.Instance.PlayClipByShot(ClickClip, 1, 0);
        }
        else
        {
            MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
        }
    }
    #endregion


    private void OnEnable()
    {
        if (EnableClip != null)
        {
            MgrMusic.Instance.PlayClipByShot(EnableClip, 1, 0);
        }
    }
}
