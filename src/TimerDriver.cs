/*
 * Drives Timer by calling Timer.UpdateAllTimer every frame from a single persistent component. Get
 * finds an existing driver in the scene, or creates a TimerEntity object holding one.
 */
using UnityEngine;




/// <summary>
/// Timer类的驱动器，需要在场景中有激活并不会销毁的Component节点
/// </summary>
public class TimerDriver : MonoBehaviour
{
    /// <summary>
    /// 公共访问get接口
    /// </summary>
    public static TimerDriver Get
    {
        get
        {
            if (null == _instance)
            {
                //通过查找获得组件
                _instance = FindObjectOfType<TimerDriver>();

                if (null == _instance)
                {
                    //如果没有，则自动添加
                    GameObject timer = new GameObject("TimerEntity");
                    _instance = timer.AddComponent<TimerDriver>();
                }
            }
            return _instance;
        }
    }
    private static TimerDriver _instance;

    private void Awake()
    {
        // AddComponent runs Awake right away, so a driver created by Get is also assigned and kept
        // across scene loads.
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        Timer.UpdateAllTimer();
    }
}
