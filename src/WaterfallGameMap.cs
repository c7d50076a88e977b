/*
 * Cycles map images on a loading screen. OnInit builds the map list from the "Dynamic" sprites and
 * feeds it to a scrolling wall. Open fills a queue of random unlocked map names that ends with the
 * next scene, and Update pops one name every 0.375 s into imgCurrent. When the queue empties it
 * shows the splash text and settles on the destination image. Additive scene loads restart
 * scrolling and switching, while single loads stop the scroll; autoScroll, switchMap, _tick and
 * switchList are the state shared by Update, SetGameMap and SetSplash.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static BaseMono;
using TMPro;

public class WaterfallGameMap : MonoBehaviour
{
    public Image imgCurrent;

    public ScrollView scrollView;
    public float scrollSpeed;
    public float randomTick;
    public TextMeshProUGUI txtDesc;
    public Image imgSplash;

    /// <summary>
    /// Filled only by OnInit; scroll rows and name lookups in SetGameMap both index into it.
    /// </summary>
    protected List<Map> Maps = new List<Map>();

    /// <summary>
    /// Only switchMap starts true; autoScroll starts false.
    /// </summary>
    protected bool autoScroll, switchMap = true;

    #region 全局

    public struct Map
    {
        public string Name;
        public Sprite Sprite;
        public bool Lock;
    }

    private void Awake()
    {
        OnInit();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// Additive loads turn both scrolling and map switching on; a single load stops scrolling but
    /// leaves switchMap as it is.
    /// </summary>
    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        if (arg1 == LoadSceneMode.Additive)
        {
            autoScroll = true;
            switchMap = true;
        }
        else
        {
            autoScroll = false;
        }
    }

    public void OnInit()
    {
        // Names returned here mark maps as locked, matched by exact name after the "(Clone)"
        // suffix is stripped.
        List<string> locks = BaseRefDataSingleton<RefRankToUnLockList, RankToUnLockData>.Instance.GetLockMaps();
        Sprite[] sprites = SpriteLoader.GetSprites("Dynamic");
        int count = sprites.Length;
        Maps.Clear();
        for (int i = 0; i < count; i++)
        {
            // Only sprites whose names start with "L" count as maps; others in the same set are
            // skipped.
            if (sprites[i].name.StartsWith("L"))
            {
                string name = sprites[i].name.Replace("(Clone)", "");
                Maps.Add(new Map
                {
                    Sprite = sprites[i],
                    Name = name,
                    Lock = locks.Contains(name),
                });
            }
        }
        scrollView.onItemRender.AddListener(OnGetItemByIndex);
        // Row count comes from the filtered list, so OnGetItemByIndex can index Maps directly.
        scrollView.numItems = (uint)Maps.Count;
    }

    private void OnGetItemByIndex(int index, Transform item)
    {
        Map map = Maps[index];
        item.GetComponent<WaterfallItem>().SetData(map);
    }

    private float _tick = 0;
    private void Update()
    {
        if (autoScroll)
        {
            scrollView.verticalNormalizedPosition += Time.deltaTime * scrollSpeed;
        }

        if (switchMap)
        {
            _tick += Time.deltaTime;

            // Fixed pace of 0.375 s per image: after Open shows the first of eight queued names,
            // the other seven take 7 × 0.375 ≈ 2.6 s, and one more tick settles the final image.
            if (_tick >= .375f)
            {
                _tick = 0;
                SetGameMap();
            }
        }
    }

    private List<string> switchList = new List<string>();

    /// <summary>
    /// Each call shows and removes the front queued name, and the splash appears when the last one
    /// is removed. The next call, with the queue empty, shows the destination (or the first-combat
    /// image) and stops switching. List.Find returns a default Map with a null Sprite if no name
    /// matches.
    /// </summary>
    public void SetGameMap()
    {
        if (switchList.Count > 0)
        {
            imgCurrent.SetSprite(Maps.Find(i => i.Name == switchList[0]).Sprite);
            switchList.RemoveAt(0);

            if (switchList.Count == 0)
            {
                SetSplash(true);

                if (WndToutorial.IsFristCombat)
                {
                    imgCurrent.SetSprite("Dynamic", "FristCombat");
                }
            }
        }
        else
        {
            if (WndToutorial.IsFristCombat)
            {
                imgCurrent.SetSprite("Dynamic", "FristCombat");
                switchMap = false;
            }
            else
            {
                imgCurrent.SetSprite(Maps.Find(i => i.Name == SingletonManager.Ins.NextScene).Sprite);
                switchMap = false;
            }
        }
    }

    public void SetSplash(bool value)
    {
        imgSplash.enabled = value;
        if (value)
        {
            CommonFunction.SetTxt(txtDesc, 2238);
            LoadingCanvas.Instance.goMatchStatus.SetActive(false);
        }
        else
        {
            // Resetting the tick gives the next switch a full 0.375 s interval.
            _tick = 0;
            CommonFunction.SetTxt(txtDesc, string.Empty);
        }
    }


    /// <summary>
    /// Builds the queue back to front: the next scene sits last unless it is "T14", and seven names
    /// are inserted at the front. Each pick is a random unlocked map not yet queued. When none
    /// remain, a queued name is copied from the back, with last stepping one further each time,
    /// e.g. [A, N] gains N giving [N, A, N], then A giving [A, N, A, N].
    /// </summary>
    private void SetSwitchList()
    {
        switchList.Clear();
        if (SingletonManager.Ins.NextScene != "T14")
        {
            switchList.Add(SingletonManager.Ins.NextScene);
        }
        int last = 1;
        for (int i = 0; i < 7; i++)
        {
            List<Map> lock2Upset = Maps.FindAll(map => !map.Lock && !switchList.Contains(map.Name));
            if (lock2Upset.Count > 0)
            {
                switchList.Insert(0, lock2Upset[RandomTool.Range(0, lock2Upset.Count)].Name);
            }
            else
            {
                switchList.Insert(0, switchList[switchList.Count - last]);
                last++;
            }
        }
    }

    /// <summary>
    /// The queue must be built before the first SetGameMap so that call shows a random map rather
    /// than the destination.
    /// </summary>
    public void Open()
    {
        SetSwitchList();
        SetGameMap();
    }

    #endregion
}
