/*
 * Holds the scene references for the exchange dialog; btnClose and btnExchange are GameObjects
 * that get click handlers.
 */
using BeldeVia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndCurrencyExchangeMono : BaseMono
{
    public GameObject btnClose;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDesc;
    public GameObject btnExchange;
    public TextMeshProUGUI txtCost;
}
