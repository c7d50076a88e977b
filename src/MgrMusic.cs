/*
 * Plays background music and sound effects from AudioClips cached in a name-keyed dictionary,
 * which LoadRes fills in bulk and BGMPlay fills one clip at a time. Background music lives on one
 * looping child AudioSource, which is destroyed and rebuilt on every change. Sound effects take
 * one of three routes: a shared one-shot source that cuts off the previous click, per-call
 * GameObjects tracked in cacheClips, or pooled positional sources capped per clip name. Enable
 * flags come from GameSettings on each call, while the ad pause and resume pair reads PlayerPrefs
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class MgrMusic : MonoBehaviour
{
    /// <summary>
    /// 单例
    /// </summary>
    public static MgrMusic Instance;
    /// <summary>
    /// 播放背景音乐的AudioSource
    /// </summary>
    private AudioSource BGMAudioSource;
    /// <summary>
    /// Counts music requests so only the latest one may start playback when its load finishes.
    /// </summary>
    private int _bgmRequestId;
    /// <summary>
    /// 音效AudioSource
    /// </summary>
    private AudioSource ShotAudioSource2D;

    [HideInInspector]
    public bool BattleOpType = false;

    public const string BattleOpTypeKey = "BattleOpTypeKey";
    /// <summary>
    /// 音乐开关键值
    /// </summary>
    public const string IsPlayBGMKey = "IsPlayBGMKey";
    /// <summary>
    /// 音效开关键值
    /// </summary>
    public const string IsPlayClipKey = "IsPlayClipKey";

    public const string Bgm_Main = "BGM_Main";
    public const string Bgm_Combat = "BGM_Fight";
    public const string Sound_Click = "Clip_Click";
    /// <summary>
    /// Sound clip names.
    /// </summary>
    public static class Clip
    {
        public const string Clip_Running = "Clip_Running";
    }

    /// <summary>
    /// 音频剪辑Dictionary
    /// </summary>
    private Dictionary<string, AudioClip> _audioClipDic = new Dictionary<string, AudioClip>();
    /// <summary>
    /// 音频资源的播放数量
    /// </summary>
    private Dictionary<string, int> _audioActiveCount = new Dictionary<string, int>();

    private Queue<AudioSource> _pools = new Queue<AudioSource>();


    /// <summary>
    /// 是否播放背景音乐
    /// </summary>
    public bool isPlayBGM
    {
        get
        {
            return GameSettings.SystemBGM == 1;
        }
    }
    /// <summary>
    /// 是否播放音效
    /// </summary>
    public bool isPlayClip
    {
        get
        {
            return GameSettings.SystemSoundFx == 1;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        // Keeps the first instance alive across scene loads; any later copy destroys its own
        // GameObject, so Instance always points at the survivor.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if (Instance != this)
            {
                Destroy(transform.gameObject);
            }
        }
    }

    /// <summary>
    /// Each clip delivered by the loader for the "Audio" key goes through AddClip, so clips already
    /// cached under the same name are kept.
    /// </summary>
    public void LoadRes()
    {
        AddressableLoader.LoadAssets<AudioClip>("Audio", (clip) =>
        {
            AddClip(clip);
        });
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="name"></param>
    /// <param name="type"></param>
    public void SoundPlayShot(string name, PlayType type = PlayType.Normal, float volume = 1.0f)
    {
        if (type == PlayType.Normal)
        {
            PlayClipByShot(GetAudioClip(name), volume, 0f);
            return;
        }

        // GameObjects destroyed by the timed Destroy below compare equal to null in Unity, so this
        // prunes finished sounds before the Unique check.
        cacheClips.RemoveAll(i => i == null);
        // Unique skips the call while a live object with this clip name exists; Single always
        // creates a new one.
        if (type == PlayType.Unique && cacheClips.Exists(i => i.name == name))
            return;

        var clip = GetAudioClip(name);
        if (!isPlayClip || clip == null)
            return;

        // The object is named after the clip so Unique and SoundStopClips can find it by name, and
        // it removes itself after one clip length.
        var go = new GameObject(name);
        go.transform.parent = transform;
        var src = go.AddComponent<AudioSource>();
        src.pitch = 1;
        src.volume = volume;
        src.clip = clip;
        src.PlayOneShot(clip);
        cacheClips.Add(go);
        Destroy(go, clip.length);
    }

    public void SoundAllPause()
    {
        // Looping sources, such as the background music, are left playing here; BGMPause handles
        // that one separately.
        var clips = Object.FindObjectsOfType<AudioSource>();
        if (clips == null || clips.Length == 0)
            return;

        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].loop == false)
                clips[i].Pause();
        }
    }

    public void PlaySound(Vector3 pos, string soundName, float volume = 1, SoundType soundType = SoundType.Sound2D, float audioMax = 1)
    {
        if (!isPlayClip || string.IsNullOrEmpty(soundName)) { return; }

        {
            // audioMax caps how many pooled copies of one clip may play at once; with the default
            // 1, a second call is dropped until the first copy is recycled.
            int count = 0;
            if (_audioActiveCount.TryGetValue(soundName, out count))
            {
                if (count >= audioMax)
                {
                    return;
                }
            }
        }
        AudioClip clip = GetAudioClip(soundName);
        if (clip == null)
        {
            return;
        }
        // add count
        {
            // The count goes up before playback and only comes down in RecycleSound, keyed by the
            // clip name.
            if (_audioActiveCount.ContainsKey(soundName))
            {
                _audioActiveCount[soundName] += 1;
            }
            else
            {
                _audioActiveCount.Add(soundName, 1);
            }
        }
        AudioSource source = null;
        // Reuses a source parked by RecycleSound; a new one gets a SoundDuration so it can be
        // scheduled for clip length.
        if (_pools.Count > 0)
        {
            source = _pools.Dequeue();
        }

        if (source == null)
        {
            var go = new GameObject("SoundPrefab");
            source = go.AddComponent<AudioSource>();
            go.AddComponent<SoundDuration>();
        }

        if (soundType == SoundType.Sound2D)
        {
            // 0 makes the source fully 2D and 1 fully 3D, so pos only affects what is heard for
            // Sound3D.
            source.spatialBlend = 0;
        }
        else
        {
            source.spatialBlend = 1;
        }
        // Detaches from the pool holder, which it was parented to while waiting in the queue.
        source.transform.parent = null;
        source.gameObject.SetActive(true);
        source.transform.position = pos;
        source.volume = volume;
        source.clip = clip;
        source.Play();
        source.GetComponent<SoundDuration>().DestroyDelay(source.clip.length);
    }

    public void RecycleSound(AudioSource audio)
    {
        if (audio != null)
        {
            // Parks the source under the shared pool object, inactive and at the origin, until
            // PlaySound dequeues it.
            audio.transform.SetParent(GamePool.Ins.PoolObjStay);
            audio.gameObject.SetActive(false);
            audio.transform.position = Vector3.zero;
            _pools.Enqueue(audio);

            // Clips are stored under clip.name, so this matches the soundName key that PlaySound
            // incremented.
            if (_audioActiveCount.ContainsKey(audio.clip.name))
            {
                _audioActiveCount[audio.clip.name] -= 1;
            }
        }
    }


    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="clipName"></param>
    /// <param name="volume"></param>
    public void BGMPlay(string clipName, float volume = 1)
    {
        // The id advances even when music is disabled, so any load still pending from an earlier
        // call will not start playing.
        int requestId = ++_bgmRequestId;
        if (!isPlayBGM)
            return;
        // The old source is destroyed before the new clip is looked up, so music stays silent
        // while an uncached clip loads.
        BGMStop();
        var bgmclip = GetAudioClip(clipName);
        if (bgmclip != null)
        {
            PlayLoopBGMAudioClip(bgmclip, volume);
            return;
        }
        AddressableLoader.Load<AudioClip>(clipName, (clip) =>
        {
            // Example: BGMPlay("A") takes id 1 and starts loading; BGMPlay("B") takes id 2 and
            // plays a cached clip; when A arrives, 1 != 2, so A is only cached.
            if (requestId == _bgmRequestId)
                PlayLoopBGMAudioClip(clip, volume);
            AddClip(clip);
        });
    }

    /// <summary>
    /// 暂停播放背景音乐
    /// </summary>
    public void BGMPause()
    {
        if (BGMAudioSource != null)
        {
            BGMAudioSource.Pause();
        }
    }
    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void BGMStop()
    {
        // Destroying the whole GameObject means the next BGMPlay always builds a fresh source.
        if (BGMAudioSource != null && BGMAudioSource.gameObject != null)
        {
            Destroy(BGMAudioSource.gameObject);
            BGMAudioSource = null;
        }
    }
    /// <summary>
    /// 继续播放背景音乐
    /// </summary>
    public void BGMReplay()
    {
        if (BGMAudioSource != null)
        {
            BGMAudioSource.Play();
        }
    }

    /// <summary>
    /// Returns null for an unknown name, and every caller treats null as "nothing to play".
    /// </summary>
    public AudioClip GetAudioClip(string soundName)
    {
        AudioClip clip = null;
        _audioClipDic.TryGetValue(soundName, out clip);
        return clip;
    }

    /// <summary>
    /// 播放BGM音频文件
    /// </summary>
    /// <param name="audioClip"></param>
    /// <param name="volume"></param>
    /// <param name="isloop"></param>
    /// <param name="name"></param>
    private void PlayBGMAudioClip(AudioClip audioClip, float volume, bool isloop, string name)
    {
        if (audioClip == null) { return; }
        // Each call creates a new child object and overwrites BGMAudioSource, so callers stop the
        // previous one first.
        GameObject go = new GameObject(name);
        go.transform.parent = transform;
        AudioSource source = go.AddComponent<AudioSource>();

        source.clip = audioClip;
        source.volume = volume;
        source.loop = isloop;
        source.pitch = 1;
        source.Play();
        BGMAudioSource = source;
    }
    /// <summary>
    /// 播放一次BGM音频文件
    /// </summary>
    /// <param name="audioClip"></param>
    /// <param name="volume"></param>
    private void PlayOnceBGMAudioClip(AudioClip audioClip, float volume = 1f, string name = "BGMSound")
    {
        PlayBGMAudioClip(audioClip, volume, false, name);
    }
    /// <summary>
    /// 循环播放BGM音频文件
    /// </summary>
    /// <param name="audioClip"></param>
    /// <param name="volume"></param>
    private void PlayLoopBGMAudioClip(AudioClip audioClip, float volume = 1f, string name = "LoopSound")
    {
        PlayBGMAudioClip(audioClip, volume, true, name);
    }

    /// <summary>
    /// 用音效源播放音效AudioSource
    /// </summary>
    /// <param name="audioClip"></param>
    /// <param name="volume"></param>
    public void PlayClipByShot(AudioClip audioClip, float volume, float delayTime = 0)
    {
        if (!isPlayClip || audioClip == null)
            return;

        if (ShotAudioSource2D == null)
        {
            GameObject go = new GameObject("SoundClip Shot");
            go.transform.parent = transform;
            ShotAudioSource2D = go.AddComponent<AudioSource>();
        }
        //如果直接使用PlayOneShot 会导致当多次点击时声音嘈杂, 所以先判断下 AudioSource类是否已有播放物体在进行播放
        if (ShotAudioSource2D.clip != null)
        {
            ShotAudioSource2D.Stop();
        }
        ShotAudioSource2D.pitch = 1;
        ShotAudioSource2D.volume = volume;
        ShotAudioSource2D.clip = audioClip;
        ShotAudioSource2D.PlayOneShot(audioClip);
    }

    /// <summary>
    /// 添加剪辑资源
    /// </summary>
    /// <param name="clip"></param>
    public void AddClip(AudioClip clip)
    {
        // The first clip cached under a name wins and later duplicates are ignored; the clip must
        // not be null, since its name is read.
        if (!_audioClipDic.ContainsKey(clip.name))
            _audioClipDic.Add(clip.name, clip);
    }

    public void StopVoiceForADS()
    {
        // A missing key counts as enabled, because the default is 1.
        if (PlayerPrefs.GetInt(IsPlayClipKey, 1) == 1)
        {
            SoundAllPause();
        }
        if (PlayerPrefs.GetInt(IsPlayBGMKey, 1) == 1)
        {
            BGMPause();
        }
    }

    public void ReplayForADS()
    {
        // Only the music is resumed here; sound effects paused by StopVoiceForADS are left paused.
        if (PlayerPrefs.GetInt(IsPlayBGMKey, 1) == 1)
        {
            BGMReplay();
        }
    }

    public void PauseClip(string name)
    {
        if (!isPlayClip)
            return;
        if (ShotAudioSource2D == null)
        {
            return;
        }

        AudioClip clip = null;
        _audioClipDic.TryGetValue(name, out clip);
        // Stops the shared source only if its current clip is the named one; an unknown name looks
        // up null and then usually matches nothing.
        if (ShotAudioSource2D.clip == clip)
        {
            ShotAudioSource2D.Stop();
        }
    }

    public void SoundStopClips(string name)
    {
        if (!isPlayClip)
            return;
        if (cacheClips == null)
        {
            return;
        }
        // Only stops the per-call objects from SoundPlayShot; they stay in the scene until their
        // scheduled Destroy.
        var clips = cacheClips.FindAll(i => i != null && i.name == name);
        foreach (var go in clips)
        {
            var src = go.GetComponent<AudioSource>();
            src.Stop();
        }
    }

    /// <summary>
    /// Holds objects created by the Single and Unique routes; entries for destroyed objects are
    /// pruned in SoundPlayShot.
    /// </summary>
    List<GameObject> cacheClips = new List<GameObject>();

    public enum PlayType
    {
        Normal, //正常播放, 中断上一个声音
        Single,//每次单独创建音源播放
        Unique, //唯一播放
    }
    public enum SoundType
    {
        Sound2D = 1,
        Sound3D = 2
    }
}
