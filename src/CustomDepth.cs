/*
 * Gives a UI panel or a group of renderers an explicit sorting order. For UI it makes sure a
 * Canvas with overrideSorting and a GraphicRaycaster exist; otherwise it writes order onto every
 * Renderer at or under this object. Start applies it once, and OnRefresh can be called again after
 * order changes.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 设置order之后，面板的order应该四位数+，区分各个面板层级，
/// 不上面板的面板需要在面板代码设置order
/// </summary>
public class CustomDepth :  MonoBehaviour {
    [Tooltip("是否为UI")]
    public bool isUIPanel = true;
    [Tooltip("界面上，包括子层级，是否有需要接收射线的组件，如按钮")]
    public bool panelHasButtom = true;//layer为button的脚本
    public int order = 0;
    void Start()
    {
        OnRefresh();
    }
    public void OnRefresh()
    {
        if(isUIPanel)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null)
                canvas = gameObject.AddComponent<Canvas>();
            // A nested canvas ignores sortingOrder unless overrideSorting is on.
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
            // A canvas with its own sorting needs its own raycaster so buttons under it still
            // receive clicks.
            if (GetComponent<GraphicRaycaster>() == null)
                gameObject.AddComponent<GraphicRaycaster>();
        }
        else 
        {
            // By default this includes this object and only active children.
            Renderer[] meshList = GetComponentsInChildren<Renderer>();
            foreach (Renderer item in meshList)
			{
                item.sortingOrder = order;
			}
        }
    }
}
