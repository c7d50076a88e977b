/*
 * Fills one scoreboard row. A dead player shows the death marker, a blank score and a white name,
 * and the name color read on the first call is restored while the player is alive.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreItem : MonoBehaviour
{
    public void SetData(string name, string score, bool isDead)
    {
        if (!setNormal)
        {
            setNormal = true;
            colorNormal = txtPlayer.color;
        }

        goDeath.SetActive(isDead);
        txtPlayer.SetText(name);
        txtScore.SetText(isDead ? "" : score);
        txtPlayer.SetColor(isDead ? Color.white : colorNormal);
    }

    public GameObject goDeath;
    public TextMeshProUGUI txtPlayer;
    public TextMeshProUGUI txtScore;

    private Color colorNormal;
    private bool setNormal;
}
