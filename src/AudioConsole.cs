/*
 * Builds a debug sound panel that stays alive across scene loads: fixed buttons stop the music,
 * play one of two background tracks or pause all sounds. For each audio clip loaded under the
 * "Audio" key that passes a name filter, a copy of the goStopClip button is made, and clicking it
 * plays that clip by name through MgrMusic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AudioConsole : MonoBehaviour
{
    public GameObject goClose;

    [Space] public GameObject goStopBGM;
    public GameObject goBGM1;
    public GameObject goBGM2;

    [Space] public Text txtPlaying;
    public GameObject goStopClip;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        goClose.SetClickEvent(() => { gameObject.SetActive(false); });
        goStopBGM.SetClickEvent(() => { MgrMusic.Instance.BGMStop(); });
        goBGM1.SetClickEvent(() => { MgrMusic.Instance.BGMPlay("BGM_Main"); });
        goBGM2.SetClickEvent(() => { MgrMusic.Instance.BGMPlay("BGM_Fight"); });
        goStopClip.SetClickEvent(() => { MgrMusic.Instance.SoundAllPause(); });
        // The callback runs once per loaded clip. Names that start with BGM or contain any of the
        // listed words get no button, so music tracks and those effects are left out.
        AddressableLoader.LoadAssets<AudioClip>("Audio",
            (clip) =>
            {
                if (clip.name.StartsWith("BGM"))
                    return;
                if (clip.name.Contains("Add"))
                    return;
                if (clip.name.Contains("CountDown"))
                    return;
                if (clip.name.Contains("Reward"))
                    return;
                if (clip.name.Contains("NewName") || clip.name.Contains("Click") || clip.name.Contains("ScrollOnEnd"))
                    return;
                if (clip.name.Contains("LevelUp") || clip.name.Contains("OpenBag"))
                    return;
                if (clip.name.Contains("GetItem") || clip.name.Contains("Upgrade"))
                    return;

                GameObject go = Instantiate<GameObject>(goStopClip);
                go.transform.SetParent(goStopClip.transform.parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                // The label is the text between the first and second underscore, so "SFX_Hit_01"
                // shows "Hit". A clip name needs at least one underscore, or index 1 is out of
                // range.
                go.GetComponentInChildren<Text>().text = clip.name.Split('_')[1];
                go.SetClickEvent(PlayClip, clip.name);
            });
    }

    private void PlayClip(object obj)
    {
        // Other sounds are paused first, then the clip whose name was bound as obj on the button
        // is played.
        txtPlaying.SetTxt(obj.ToString());
        MgrMusic.Instance.SoundAllPause();
        MgrMusic.Instance.SoundPlayShot(obj.ToString());
    }
}
