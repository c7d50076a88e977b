/*
 * Keeps queues of inactive, reusable GameObjects keyed by name, hands them out through GetGO and
 * takes them back through RecycleGO. GetGO builds the key from the pool type, an underscore and
 * the name. It pops a pooled instance if there is one, and otherwise instantiates from Resources
 * or, in the callback overload, from AddressableLoader. Every object handed out is tracked in
 * _runningFxs, so loading a new scene recycles all of them at once. LoadRes preloads sound clips
 * and one instance of each effect prefab listed in a ScriptableObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
public class GamePool : MonoBehaviour
{
    public enum PoolType
    {
        Prefab,
        Audio,
        Model,
        UIModel,
        Weapon
    }

    /// <summary>
    /// Set by the first instance to wake; later instances leave it alone.
    /// </summary>
    public static GamePool Ins;
    //key 存的是名字（区分大小，预设命名时要格外注意） value存的是gameobject的Transform

    Dictionary<string, Queue<Transform>> _pools;
    /// <summary>
    /// Parent under which pooled, inactive objects are kept.
    /// </summary>
    public Transform PoolObjStay;
    private int _allObjCount;
    [HideInInspector] public float LoadPercent;
    /// <summary>
    /// Objects handed out and not yet recycled; drained on each scene load.
    /// </summary>
    private List<GameObject> _runningFxs = new List<GameObject>();
    public float LoadSpeed = 0.1f;
    public  bool LoadFinish;
    public Action OnSoundLoaded;
    void Awake()
    {
        // Only the first instance registers the scene-loaded hook, so it runs once per scene load;
        // each instance still gets its own pool dictionary.
        if (Ins == null)
        {
            Ins = this;
            SceneManager.sceneLoaded += LoadCallBack;
        }
        _pools = new Dictionary<string, Queue<Transform>>();
    }
    // Start is called before the first frame update
    void Start()
    {
        

    }
    IEnumerator LoadRes()
    {
        LoadFinish = false;
        int tempCount=0;
        ResourceRequest resouceRequest = Resources.LoadAsync<MyFxPath>("ScriptableObjectData/MyFxPathSO");
        yield return resouceRequest;

        MyFxPath paths = resouceRequest.asset as MyFxPath;
        //音乐
        foreach (var sPath in paths.SoundPaths)
        {
            ResourceRequest soundRequest = Resources.LoadAsync<AudioClip>(sPath);
            yield return soundRequest;
            if (soundRequest.asset != null)
            {
                MgrMusic.Instance.AddClip(soundRequest.asset as AudioClip);
            }
        }


        _allObjCount = paths.FxPaths.Count;
        for (int i = 0; i < _allObjCount; i++)
        {
            ResourceRequest soundRequest = Resources.LoadAsync<GameObject>(paths.FxPaths[i]);
            yield return soundRequest;
                if (soundRequest.asset != null)
            {
                GameObject go = soundRequest.asset as GameObject;
                // Preloaded instances are keyed by the prefab's plain name, without a pool type
                // prefix.
                if (!_pools.ContainsKey(go.name))
                {
                    _pools.Add(go.name, new Queue<Transform>());
                }
                GameObject one = Instantiate(go);
                _pools[go.name].Enqueue(one.transform);
                one.transform.SetParent(PoolObjStay);
                one.name = go.name;
                one.SetActive(false);
                // Counts only successful loads, so with 4 paths of which 3 load, it ends at 0.75
                // rather than 1.
                LoadPercent = (float)(++tempCount) / _allObjCount;
            }
        }

        LoadFinish = true;
    }
    public GameObject GetGO(string name, bool active = true, PoolType poolType = PoolType.Prefab)
    {
        // Returns null for an empty name or before Awake has built the pool.
        if (string.IsNullOrEmpty(name) || _pools == null)
        {
            return null;
        }
        GameObject tempGo = null;
        //如果池内存在
        string fullName = poolType + "_" + name;
        // For name "Hit" and PoolType.Prefab the key is "Prefab_Hit", and a miss loads
        // "Prefab/Hit" from Resources.
        if (_pools.ContainsKey(fullName) && _pools[fullName].Count > 0)
        {
            //从池内取
            Transform tf = _pools[fullName].Dequeue();
            // A queued transform whose object was destroyed compares equal to null, so the code
            // falls through to loading a fresh copy.
            if (tf != null)
            {
                tempGo = tf.gameObject;
            }
        }
        //如果池内不存在
        if (tempGo == null)
        {
            string _url = "";
            switch (poolType)
            {
                case PoolType.Audio: _url = "Audio/"; break;
                case PoolType.Prefab: _url = "Prefab/"; break;
                case PoolType.Model: _url = "Model/"; break;
                case PoolType.UIModel: _url = "UIModel/"; break;
                case PoolType.Weapon: _url = "Weapon/"; break;
            }

            GameObject loadGo = Resources.Load(_url + name) as GameObject;
            if (loadGo == null)
            {
                Debug.LogError("缺乏资源" + name);
                return null;
            }
            tempGo = Instantiate(loadGo, Vector3.zero, Quaternion.identity);
            // Naming the instance with the full key lets RecycleRunningFxs recycle it under the
            // same key GetGO looks up.
            tempGo.name = fullName;
        }
        // Tracked so a scene load can return it to the pool.
        _runningFxs.Add(tempGo);      
        tempGo.SetActive(active);
        return tempGo;
    }
    
    public void GetGO(string name, Action<GameObject> callback, PoolType poolType = PoolType.Prefab)
    {
        if (string.IsNullOrEmpty(name) || _pools == null)
        {
            callback(null);
            return;
        }
        GameObject tempGo = null;
        //如果池内存在
        var fullName = poolType + "_" + name;
        if (_pools.ContainsKey(fullName) && _pools[fullName].Count > 0)
        {
            //从池内取
            Transform tf = _pools[fullName].Dequeue();
            if (tf != null)
            {
                tempGo = tf.gameObject;
            }
        }

        //如果池内不存在
        if (tempGo == null)
        {
            // The callback is invoked from inside the loader's completion handler; if the asset is
            // null, only an error is logged and callback is never called.
            AddressableLoader.Load<GameObject>(name, loadedGo =>
            {
                if (loadedGo != null)
                {
                    var newGo = Instantiate(loadedGo, Vector3.zero, Quaternion.identity);
                    newGo.name = fullName;
                    _runningFxs.Add(newGo);
                    callback(newGo);
                }
                else
                {
                    Debug.LogError("缺乏资源" + name);
                }
            });
        }
        else
        {
            _runningFxs.Add(tempGo);
            tempGo.SetActive(true);
            callback(tempGo);
        }
    }

    /// <summary>
    /// name should be the key GetGO builds, such as "Prefab_Hit", or the object goes into a queue
    /// GetGO will not look up.
    /// </summary>
    public void RecycleGO(string name, Transform trans, bool donotSetPos = false)
    {
        //放入池子 设置状态
        if (trans != null)
        {
            // Resets scale and reparents before deactivating, so the next GetGO receives a clean
            // object.
            trans.localScale = Vector3.one;
            trans.SetParent(PoolObjStay);
            trans.gameObject.SetActive(false);
            //是否重置位置
            if (!donotSetPos)
            {
                trans.position = Vector3.zero;
            }


            if (_pools.ContainsKey(name))
            {
                // Stops an object that is recycled twice from being queued twice.
                if (!_pools[name].Contains(trans))
                {
                    _pools[name].Enqueue(trans);
                }
            }
            else
            {
                _pools.Add(name, new Queue<Transform>());
                _pools[name].Enqueue(trans);
            }

            _runningFxs.Remove(trans.gameObject);
        }
    }
    

    public void RecycleRunningFxs()
    {
        // The step i--, i++ leaves i at 0, so each pass handles the first element. Both branches
        // remove that element from the list, so the loop ends once the list is empty.
        for (int i = 0; i < _runningFxs.Count; i--, i++)
        {
            GameObject go = _runningFxs[i];
            if (go != null)
            {
                RecycleGO(go.name, go.transform);
            }
            else
            {
                //防止出现null造成报错
                _runningFxs.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Subscribed in Awake; recycles every tracked object whenever a scene finishes loading.
    /// </summary>
    private void LoadCallBack(Scene scene, LoadSceneMode sceneType)
    {
        RecycleRunningFxs();
    }
}
