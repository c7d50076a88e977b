/*
 * Inspector references for the energy window's title, close button, diamond purchase row and video
 * row; WndAddEnergy reaches them through mono to wire clicks and set texts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndAddEnergyMono : BaseMono
{
    public TextMeshProUGUI txtTitle;
    public GameObject goClose;
    [Space]
    public GameObject btnDiamond;
    public TextMeshProUGUI txtDiamondGet;
    public TextMeshProUGUI txtDiamondCast;
    [Space]
    public GameObject goVideo;
    public GameObject btnVideo;
    public TextMeshProUGUI txtVideoGet;
    public TextMeshProUGUI txtVideoTimes;
    public GameObject goVideoCount;
    public TextMeshProUGUI txtVideoCount;
}
