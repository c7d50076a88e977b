/*
 * Applies a language-dependent TextMeshPro font to every text under a collected UI root. Collecter
 * gathers the texts, including inactive ones, and applies the font at once. A "RefreshLocalText"
 * message reapplies it, so a language switch updates the last collected root.
 */
using UnityEngine;
using TMPro;

public class MgrUIText : MonoBehaviour
{
    public static MgrUIText Instance;

    public TMP_FontAsset fontDefault;
    public TMP_FontAsset fontzhTW;

    protected TextMeshProUGUI[] texts;

    void Awake()
    {
        // A later instance leaves Instance unchanged.
        if (Instance == null) { Instance = this; }
    }

    private void RefreshFont()
    {
        if (texts == null)
            return;
        var font = GetFont();
        foreach (var t in texts)
        {
            if (t == null)
                continue;
            t.font = font;
        }
    }

    public TMP_FontAsset GetFont()
    {

        // Only the "Chinese2" setting selects fontzhTW; every other language gets fontDefault.
        if (GameSettings.SystemLanguage == "Chinese2")
        {
            return fontzhTW;
        }
        else
        {
            return fontDefault;
        }
    }

    public void Collecter(GameObject target)
    {
        // Replaces the previous array, so only the latest target is refreshed later.
        texts = target.GetComponentsInChildren<TextMeshProUGUI>(true);
        RefreshFont();

    }

    private void Start()
    {
        Messenger.AddListener("RefreshLocalText", RefreshFont);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("RefreshLocalText", RefreshFont);
    }

}
