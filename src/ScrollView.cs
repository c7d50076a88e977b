using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// List view: setting numItems makes that many copies of itemTemplate under content (reusing the
/// ones made before and hiding the rest) and hands each with its index to onItemRender.
/// </summary>
public class ScrollView : ScrollRect
{
    public class ItemRenderEvent
    {
        UnityAction<int, Transform> calls;

        public void AddListener(UnityAction<int, Transform> call)
        {
            calls += call;
        }

        public void Invoke(int index, Transform item)
        {
            calls?.Invoke(index, item);
        }
    }

    public GameObject itemTemplate;
    public readonly ItemRenderEvent onItemRender = new ItemRenderEvent();

    private List<Transform> items = new List<Transform>();
    private uint _numItems;

    public uint numItems
    {
        get { return _numItems; }
        set
        {
            _numItems = value;
            itemTemplate.SetActive(false);
            for (int i = 0; i < value || i < items.Count; i++)
            {
                if (i == items.Count)
                {
                    items.Add(Instantiate(itemTemplate, content).transform);
                }
                items[i].gameObject.SetActive(i < value);
                if (i < value)
                {
                    onItemRender.Invoke(i, items[i]);
                }
            }
        }
    }
}
