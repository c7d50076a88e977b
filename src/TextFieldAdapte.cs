/*
 * Captures the Text's starting font size and pixel height in Awake and turns off best fit. Refresh
 * resets the text to that size, then lowers it one point at a time until the preferred height fits
 * or the size reaches 5.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class TextFieldAdapte : MonoBehaviour
{
    private Text _txt;
    private int _preTxtSize;
    private int _height;
    private void Awake()
    {
        _txt = GetComponent<Text>();
        if (_txt != null)
        {
            _preTxtSize = _txt.fontSize;
            _txt.resizeTextForBestFit = false;
            _height = Mathf.FloorToInt(_txt.GetPixelAdjustedRect().height); ;
        }
    }

    public void Refresh()
    {
        if (_txt == null)
            return;
        _txt.fontSize = _preTxtSize;

        while (_txt.preferredHeight > _height)
        {
            _txt.fontSize -= 1;
            if (_txt.fontSize <= 5)
                break;
        }
    }
}
