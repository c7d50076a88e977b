// Stand-in for SuperScrollView (UGUI loop list/grid asset; not available here). There is no viewport:
// Init asks the game's callback for every item index from 0 to count-1, so every item exists as a child
// of the ScrollRect's content, placed by its index; a refresh gives a shown item back to the pool and asks
// the callback again. NewListViewItem takes a pooled item of that prefab or copies the configured prefab.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SuperScrollView
{
    /// <summary>
    /// SuperScrollView's ItemPrefabConfData also holds padding, an initial pool count and a start
    /// offset for each prefab, but this stub keeps only the prefab.
    /// </summary>
    [Serializable] public class ItemPrefabConfData { public GameObject mItemPrefab; }
    [Serializable] public class GridViewItemPrefabConfData : ItemPrefabConfData { }

    /// <summary>
    /// A view's item prefab list. On a placeholder view (made because its prefab is missing) an entry
    /// asked for beyond the list is added with a blank placeholder prefab, as the prefab would have held one.
    /// </summary>
    public sealed class ItemPrefabList<T> where T : ItemPrefabConfData, new()
    {
        readonly List<T> list;
        readonly GameObject owner;
        internal ItemPrefabList(List<T> list, GameObject owner) { this.list = list; this.owner = owner; }

        public T this[int index]
        {
            get
            {
                while (owner.placeholder && list.Count <= index) Add("Item" + list.Count);
                return list[index];
            }
        }

        internal GameObject Find(string name)
        {
            T conf = list.Find(c => c.mItemPrefab != null && c.mItemPrefab.name == name) ?? (owner.placeholder ? Add(name) : null);
            return conf?.mItemPrefab;
        }

        T Add(string name)
        {
            var conf = new T { mItemPrefab = (GameObject)Resources.Blank(typeof(GameObject), name) };
            list.Add(conf);
            return conf;
        }
    }

    /// <summary>The items of one view: the shown ones by index and the pooled ones by prefab name.</summary>
    sealed class LoopItems<T> where T : MonoBehaviour
    {
        readonly MonoBehaviour view;
        readonly List<(int index, T item)> shown = new List<(int, T)>();
        readonly List<(string prefab, T item)> pool = new List<(string, T)>();
        readonly Dictionary<T, string> prefabOf = new Dictionary<T, string>();
        Func<int, T> get;
        internal Func<int, T, Vector2> place;

        internal LoopItems(MonoBehaviour view) => this.view = view;

        internal RectTransform Content
        {
            get
            {
                ScrollRect scroll = view.GetComponent<ScrollRect>();
                return scroll != null && scroll.content != null ? scroll.content : (RectTransform)view.transform;
            }
        }

        internal T New(string prefabName, GameObject prefab)
        {
            int k = pool.FindIndex(p => p.prefab == prefabName && p.item != null);
            T item;
            if (k >= 0)
            {
                item = pool[k].item;
                pool.RemoveAt(k);
            }
            else if (prefab == null)
            {
                Debug.LogError("SuperScrollView: no item prefab named " + prefabName);
                return null;
            }
            else
            {
                GameObject go = Object.Instantiate(prefab, Content);
                item = go.GetComponent<T>() ?? go.AddComponent<T>();
                prefabOf[item] = prefabName;
            }
            item.gameObject.SetActive(true);
            return item;
        }

        internal void Init(int count, Func<int, T> get)
        {
            foreach (var s in shown) Recycle(s.item);
            shown.Clear();
            this.get = get;
            for (int i = 0; i < count; i++)
            {
                T item = get(i);
                if (item != null) shown.Add((i, item));
            }
            Layout();
        }

        void Recycle(T item)
        {
            if (item == null) return;
            item.gameObject.SetActive(false);
            pool.Add((prefabOf.TryGetValue(item, out string prefab) ? prefab : null, item));
        }

        internal void Refresh(int index)
        {
            int k = shown.FindIndex(s => s.index == index);
            if (k < 0) return;
            Recycle(shown[k].item);
            T item = get(index);
            if (item != null) shown[k] = (index, item);
            else shown.RemoveAt(k);
            Layout();
        }

        internal void RefreshAll()
        {
            foreach (var s in shown.ToArray()) Refresh(s.index);
        }

        internal T Shown(int index) => shown.Find(s => s.index == index).item;

        internal void Layout()
        {
            foreach (var (index, item) in shown)
                if (item != null) ((RectTransform)item.transform).anchoredPosition = place(index, item);
        }
    }

    /// <summary>
    /// This item is empty in this stub, while SuperScrollView's item carries its index, id and user
    /// data for the game to read.
    /// </summary>
    [RequireRectTransform]
    public class LoopListViewItem2 : MonoBehaviour
    {
    }

    [RequireRectTransform]
    public class LoopGridViewItem : MonoBehaviour
    {
        /// <summary>
        /// SuperScrollView's grid item also gives its index, row and column, but this stub keeps
        /// only this flag.
        /// </summary>
        public bool IsInitHandlerCalled { get; set; }
    }

    [RequireRectTransform]
    public class LoopListView2 : MonoBehaviour
    {
        [SerializeField] List<ItemPrefabConfData> mItemPrefabDataList = new List<ItemPrefabConfData>();
        [SerializeField] ListItemArrangeType mArrangeType = ListItemArrangeType.TopToBottom;
        LoopItems<LoopListViewItem2> items;

        LoopItems<LoopListViewItem2> Items => items ??= new LoopItems<LoopListViewItem2>(this) { place = (i, item) => Step(item) * i };

        /// <summary>One item's step from the previous along the arrangement (the item's size).</summary>
        Vector2 Step(Component item)
        {
            Vector2 size = ((RectTransform)item.transform).rect.size;
            switch (mArrangeType)
            {
                case ListItemArrangeType.TopToBottom: return new Vector2(0f, -size.y);
                case ListItemArrangeType.BottomToTop: return new Vector2(0f, size.y);
                case ListItemArrangeType.LeftToRight: return new Vector2(size.x, 0f);
                default: return new Vector2(-size.x, 0f);
            }
        }

        /// <summary>
        /// SuperScrollView returns the serialized List itself, while this stub wraps it anew on
        /// each call and offers only an indexer, with no Count or Add for callers.
        /// </summary>
        public ItemPrefabList<ItemPrefabConfData> ItemPrefabDataList => new ItemPrefabList<ItemPrefabConfData>(mItemPrefabDataList, gameObject);
        public ScrollRect ScrollRect => GetComponent<ScrollRect>();

        /// <summary>
        /// In SuperScrollView a negative itemTotalCount makes an endless list, but here the loop
        /// runs zero times and the view stays empty, and initParam is ignored.
        /// </summary>
        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, object initParam = null)
            => Items.Init(itemTotalCount, i => onGetItemByIndex(this, i));

        public LoopListViewItem2 NewListViewItem(string itemPrefabName) => Items.New(itemPrefabName, ItemPrefabDataList.Find(itemPrefabName));
        public void RefreshAllShownItem() => Items.RefreshAll();
        public void RefreshItemByItemIndex(int itemIndex) => Items.Refresh(itemIndex);

        /// <summary>Moves the content so that the item sits at the start of the view, offset further along the list.</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            LoopListViewItem2 item = Items.Shown(itemIndex);
            if (item == null) return;
            Vector2 step = Step(item);
            Items.Content.anchoredPosition = -(step * itemIndex) + step.normalized * offset;
        }
    }

    [RequireRectTransform]
    public class LoopGridView : MonoBehaviour
    {
        [SerializeField] List<GridViewItemPrefabConfData> mItemPrefabDataList = new List<GridViewItemPrefabConfData>();
        [SerializeField] GridFixedType mGridFixedType = GridFixedType.ColumnCountFixed;
        [SerializeField] int mFixedRowOrColumnCount = 1;
        [SerializeField] Vector2 mItemSize;
        LoopItems<LoopGridViewItem> items;

        LoopItems<LoopGridViewItem> Items => items ??= new LoopItems<LoopGridViewItem>(this) { place = Place };

        int Row(int index) => mGridFixedType == GridFixedType.ColumnCountFixed ? index / mFixedRowOrColumnCount : index % mFixedRowOrColumnCount;
        int Column(int index) => mGridFixedType == GridFixedType.ColumnCountFixed ? index % mFixedRowOrColumnCount : index / mFixedRowOrColumnCount;

        /// <summary>Rows run down and columns right from the top left, one item size apart (the set size, else the item's own).</summary>
        Vector2 Place(int index, Component item)
        {
            Vector2 size = mItemSize != Vector2.zero ? mItemSize : ((RectTransform)item.transform).rect.size;
            return new Vector2(Column(index) * size.x, -Row(index) * size.y);
        }

        public ItemPrefabList<GridViewItemPrefabConfData> ItemPrefabDataList => new ItemPrefabList<GridViewItemPrefabConfData>(mItemPrefabDataList, gameObject);
        public ScrollRect ScrollRect => GetComponent<ScrollRect>();

        /// <summary>
        /// This stub ignores settingParam and initParam, which SuperScrollView applies to the
        /// grid's layout.
        /// </summary>
        public void InitGridView(int itemTotalCount, Func<LoopGridView, int, int, int, LoopGridViewItem> onGetItemByRowColumn, object settingParam = null, object initParam = null)
            => Items.Init(itemTotalCount, i => onGetItemByRowColumn(this, i, Row(i), Column(i)));

        public LoopGridViewItem NewListViewItem(string itemPrefabName) => Items.New(itemPrefabName, ItemPrefabDataList.Find(itemPrefabName));
        public void RefreshAllShownItem() => Items.RefreshAll();
        public void RefreshItemByItemIndex(int itemIndex) => Items.Refresh(itemIndex);
        public LoopGridViewItem GetShownItemByItemIndex(int itemIndex) => Items.Shown(itemIndex);

        public void SetGridFixedGroupCount(GridFixedType fixedType, int count)
        {
            mGridFixedType = fixedType;
            mFixedRowOrColumnCount = Math.Max(count, 1);
            Items.Layout();
        }

        public void SetItemSize(Vector2 newSize)
        {
            mItemSize = newSize;
            Items.Layout();
        }
    }
}
