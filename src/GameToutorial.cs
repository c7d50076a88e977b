/*
 * Drives a paged tutorial panel. On Start it keeps only enabled steps, makes the page-dot children
 * match that count and shows page 0. The Pre and Next buttons and a DragListener added to the
 * image all route into PreOnClick and NextOnClick. These move the shared _index within bounds and
 * call StepOnClick, which shows that step's text, image, animation and highlighted dot. The start
 * button sends LoadGameScene to the singleton manager.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

public class GameToutorial : MonoBehaviour
{
    public List<ToutorialStep> Steps;

    [Space]
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtToutorial;
    public Image imgToutorial;

    public GameObject btnPre;
    public GameObject btnNext;

    public Transform ViewPageDots;

    public TextMeshProUGUI txtTip;
    public TextMeshProUGUI txtContent;

    public GameObject btnStart;
    public TextMeshProUGUI txtStart;

    private int _index;
    private GameObject lastAnim;

    void Awake()
    {
        btnStart.SetClickEvent(StartOnClick);
        btnPre.SetClickEvent(PreOnClick);
        btnNext.SetClickEvent(NextOnClick);

        var drag = imgToutorial.gameObject.AddComponent<DragListener>();
        drag.EventOnPre = PreOnClick;
        drag.EventOnNext = NextOnClick;
    }

    private void Start()
    {
        Open();
    }

    public void Open()
    {
        CommonFunction.SetTxt(txtTitle, 2228);
        CommonFunction.SetTxt(txtTip, 2229);

        CommonFunction.SetTxt(txtStart, 1023);

        InitScrollView();

        gameObject.SetActive(true);
    }

    private void StartOnClick()
    {
        SingletonManager.Ins.SendMessage("LoadGameScene");
    }

    private void PreOnClick()
    {
        // Both buttons and swipes share _index, and these guards keep it in 0..Count-1.
        if (_index > 0)
        {
            StepOnClick(--_index);
        }
    }

    private void NextOnClick()
    {
        if (_index < Steps.Count - 1)
        {
            StepOnClick(++_index);
        }
    }

    private void InitScrollView()
    {
        // Filters the serialized list in place, so every index afterwards counts enabled steps
        // only.
        Steps = Steps.FindAll(i => i.Enable);
        var count = Steps.Count;
        if (ViewPageDots.childCount > count)
        {
            for (int i = count; i < ViewPageDots.childCount; i++)
            {
                // Surplus dots are hidden, not destroyed, and StepOnClick only touches the first
                // count children.
                ViewPageDots.GetChild(i).SetVisible(false);
            }
        }
        else
        {
            for (var i = ViewPageDots.childCount; i < count; i++)
            {
                // Clones child 0, so at least one dot must already exist under ViewPageDots.
                var item = Instantiate(ViewPageDots.GetChild(0));
                item.SetParent(ViewPageDots);
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;
            }
        }

        StepOnClick(index: 0);
    }

    private void StepOnClick(int index)
    {
        var step = Steps[index];

        lastAnim.SetVisible(false);
        // Remembers the shown animation so the next page change can hide it.
        lastAnim = Steps[index].Anim;
        lastAnim.SetVisible(true);

        // The language entry must hold a '|' separator: text before it becomes the heading, text
        // after it the body; an entry without one leaves tip with a single element and tip[1]
        // throws.
        var tip = RefLanguageList.Instance.Get(step.Tip).Split('|');
        CommonFunction.SetTxt(txtToutorial, tip[0]);
        CommonFunction.SetTxt(txtContent, tip[1]);
        imgToutorial.SetSprite(step.Img);

        var count = Steps.Count;
        for (var i = 0; i < count; i++)
        {
            var dot = ViewPageDots.GetChild(i).GetComponent<Image>();
            if (i != index)
            {
                CommonFunction.SetSprite(dot, "Role_ToggleNorm");
            }
            else
            {
                CommonFunction.SetSprite(dot, "Role_ToggleOn");
            }
        }
        // On the first page Pre is hidden, on the last page Next; with a single step both are
        // hidden.
        btnPre.SetActive(index > 0);
        btnNext.SetActive(index < count - 1);
    }

    [Serializable]
    public class ToutorialStep
    {
        public Sprite Img;
        public int Tip;
        public bool Enable;
        public GameObject Anim;
    }


}
