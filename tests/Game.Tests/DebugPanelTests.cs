/*
 * Tests for the game's debug panels and tools, each built by the test itself, either through Place
 * from a blank prefab or by adding components to new GameObjects and setting their fields by hand.
 * Every test starts with TestGame.Boot and drives the game through Host, whose Step and Wait
 * advance frames and time, Click and Key feed input, and Find reads objects by path. The
 * assertions read back labels, audio sources, joint motion and object lifetimes.
 */
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The debug panels and tools: nothing in the game places them, so each test places one as its prefab would be.</summary>
public class DebugPanelTests
{
    /// <summary>An instance of the panel's prefab (its inspector fields filled as the missing file would hold them).</summary>
    static T Place<T>() where T : Component => Object.Instantiate((T)Resources.Blank(typeof(T), typeof(T).Name));

    /// <summary>A fighter set up as the fight does (Init); its own frame logic needs the fight scene, so it stays disabled.</summary>
    static PlayerCtrl Fighter()
    {
        var fighter = Place<PlayerCtrl>();
        fighter.enabled = false;
        fighter.Init();
        return fighter;
    }

    [Fact]
    public void SoundPanelPlaysEachClipAndTheMusic()
    {
        TestGame.Boot();
        var panel = Place<AudioConsole>();
        // Two frames let the panel lay out its clip buttons as copies of its goStopClip object,
        // hence the (Clone) names; the original, clicked by its bare path further down, stops the
        // clip.
        Host.Step(2);
        AudioSource shot = null;
        var buttons = panel.transform.Cast<Transform>().Where(t => t.name == "goStopClip(Clone)").ToList();
        var names = buttons.Select(b => b.GetComponentInChildren<Text>().text).ToList();
        Assert.Contains("Throw", names);
        Assert.DoesNotContain("Click", names);
        Assert.DoesNotContain("Main", names);
        // Two clicks show that a second clip takes over the same MgrMusic/SoundClip Shot source,
        // and that the panel's label names the clip as Clip_ plus the button's text.
        foreach (var button in buttons.Take(2))
        {
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            shot = Host.Find("MgrMusic/SoundClip Shot").GetComponent<AudioSource>();
            Assert.Equal("Clip_" + button.GetComponentInChildren<Text>().text, panel.txtPlaying.text);
            Assert.Equal(panel.txtPlaying.text, shot.clip.name);
            Assert.True(shot.isPlaying);
        }
        Host.Click("AudioConsole(Clone)/goStopClip");
        Assert.False(shot.isPlaying);
        foreach (var (button, clip) in new[] { ("goBGM1", "BGM_Main"), ("goBGM2", "BGM_Fight") })
        {
            Host.Click("AudioConsole(Clone)/" + button);
            Host.Step();
            Assert.Equal(clip, Host.Find("MgrMusic/LoopSound").GetComponent<AudioSource>().clip.name);
        }
        Host.Click("AudioConsole(Clone)/goStopBGM");
        Host.Step();
        Assert.Null(Host.Find("MgrMusic/LoopSound"));
        Host.Click("AudioConsole(Clone)/goClose");
        Assert.False(panel.gameObject.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void FpsDisplaysShowTheFrameRate()
    {
        TestGame.Boot();
        var counter = new GameObject("FPSCounter");
        var text = counter.AddComponent<TextMeshProUGUI>();
        counter.AddComponent<FPSCounter>();
        Place<ShowFPS>().isShow = true;
        // After 16 frames the TextMeshPro counter and the cursor lock are checked, while the
        // ShowFPS label read through GUILayout.Labels is checked only after a further 0.3 s.
        Host.Step(16);
        Assert.Equal("50 APR Players - FPS: 60", text.text);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Host.Wait(0.3f);
        Assert.Equal(new[] { "FPS:60.00" }, GUILayout.Labels);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TestPanelKeysPushTheTargetRagdoll()
    {
        TestGame.Boot();
        var target = Fighter();
        var panel = new GameObject("TestUI").AddComponent<TestUI>();
        // The button and its text are wired in before the first frame; after it the panel is
        // expected to be hidden while TestFeedBack is still false, so the test sets it and shows
        // the panel again.
        panel.Btn = new GameObject("Btn");
        panel.Btn.transform.SetParent(panel.transform);
        panel.BtnText = panel.Btn.AddComponent<Text>();
        panel.TestTarget = target;
        Host.Step();
        Assert.False(panel.gameObject.activeSelf);
        panel.TestFeedBack = true;
        panel.gameObject.SetActive(true);
        Host.Click("TestUI/Btn");
        Assert.Equal("拳头慢镜头", panel.BtnText.text);
        var joints = target.JointComp;
        // Each key gets a frame of its own before the next, and the pushes are then read from the
        // target's joint rigidbodies and its state.
        foreach (var key in new[] { "U", "I", "K", "M" })
        {
            Host.Key(key);
            Host.Step();
        }
        Assert.NotEqual(Vector3.zero, joints.Head.Rigid.velocity);
        Assert.NotEqual(Vector3.zero, joints.Hand_L.Rigid.velocity);
        Assert.True(joints.Hand_R.Rigid.angularVelocity.x < -80);
        Assert.True(joints.Root.Rigid.velocity.y > 0);
        Assert.Equal(PlayerState.HitFly, target.State);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ConsolesDoWhatTheirCodeDoes()
    {
        TestGame.Boot();
        var cheat = Place<CheatConsole>();
        var log = Place<LogUI>();
        var lobby = Host.Find("MgrMainUI");
        Host.Step();
        // Unity's == against null is true for a destroyed object, so this checks that the cheat
        // console removed itself within one frame. Below, loading scene 0 must likewise destroy
        // the booted MgrMainUI while the log panel stays alive and active.
        Assert.True(cheat == null);
        SceneManager.LoadScene(0);
        Host.Step();
        Assert.True(lobby == null);
        Assert.True(log != null && log.gameObject.activeInHierarchy);
    }

    [Fact]
    public void EventNotifyDeliversThroughThePlacedTable()
    {
        TestGame.Boot();
        int got = 0;
        // Without an EventNotify object in the scene the broadcast reaches no handler, so got
        // stays 0, and the handler is registered again once the table is placed.
        EventNotify.Add<int>(7, v => got = v);
        EventNotify.Broadcastmsg(7, 3);
        Assert.Equal(0, got);
        new GameObject("EventNotify").AddComponent<EventNotify>();
        EventNotify.Add<int>(7, v => got = v);
        EventNotify.AddFun(8, () => "eight");
        EventNotify.Broadcastmsg(7, 3);
        Assert.Equal(3, got);
        Assert.Equal("eight", EventNotify.BroadcastmsgFun<string>(8));
        EventNotify.Release(7);
        EventNotify.Broadcastmsg(7, 5);
        Assert.Equal(3, got);
    }

    [Fact]
    public void AnimationToolPlaysItsKeyframesInTime()
    {
        TestGame.Boot();
        var fighter = Fighter();
        var tool = new GameObject("AnimationTest").AddComponent<AnimationTest>();
        tool.Ctrl = fighter;
        var head = Quaternion.Euler(0, 30, 0);
        var hand = Quaternion.Euler(45, 0, 0);
        tool.AtkList.Add(new AnimationEntity { DelayTime = 0.5f, CheckAtk = true, PoseList = { new PoseEntity { JointName = JointName.Head, Qua = head } } });
        tool.AtkList.Add(new AnimationEntity { PoseList = { new PoseEntity { JointName = JointName.Hand_R, Qua = hand } } });
        bool done = false;
        // The first keyframe waits 0.5 s, so at 0.3 s the head target is still unset. By 0.6 s
        // both keyframes are applied and the callback has run, and WponCheckingDmg is expected off
        // even though the first keyframe set CheckAtk.
        tool.StartCoroutine(tool.PlayAtk(() => done = true));
        Host.Wait(0.3f);
        Assert.NotEqual(head, fighter.JointComp.Head.Joint.targetRotation);
        Host.Wait(0.3f);
        Assert.True(done);
        Assert.Equal(head, fighter.JointComp.Head.Joint.targetRotation);
        Assert.Equal(hand, fighter.JointComp.Hand_R.Joint.targetRotation);
        Assert.False(fighter.AnimatorComp.Params.WponCheckingDmg);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TextCacheMovesALegacyTextOntoTextMeshPro()
    {
        TestGame.Boot();
        var legacy = new GameObject("Legacy").AddComponent<Text>();
        legacy.text = "Hello";
        legacy.fontSize = 30;
        legacy.alignment = TextAnchor.MiddleRight;
        legacy.horizontalOverflow = HorizontalWrapMode.Wrap;
        legacy.verticalOverflow = VerticalWrapMode.Overflow;
        ((RectTransform)legacy.transform).sizeDelta = new Vector2(200, 50);
        var cache = legacy.gameObject.AddComponent<TextDataCache>();
        cache.SetData(legacy);
        var tmp = new GameObject("Tmp").AddComponent<TextMeshProUGUI>();
        cache.Restore(tmp);
        // The legacy settings are expected to carry over with MiddleRight becoming Right and Wrap
        // turning word wrapping on, while the text, the size 30 and the 200 by 50 sizeDelta stay
        // as they were.
        Assert.Equal(("Hello", 30f, TextAlignmentOptions.Right, true), (tmp.text, tmp.fontSize, tmp.alignment, tmp.enableWordWrapping));
        Assert.Equal(new Vector2(200, 50), ((RectTransform)tmp.transform).sizeDelta);
    }
}
