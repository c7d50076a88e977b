/*
 * Keeps the log panel alive across scene loads and holds references to its buttons, log container
 * and text.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LogUI : MonoBehaviour
{
    public GameObject CloseButton;
    public GameObject ClearButton;
    public Transform logParent_T;
    public UnityEngine.UI.Text logText;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
