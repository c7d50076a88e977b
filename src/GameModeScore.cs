using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 积分赛: the map's fighters (PlayerManager.PlayerList, the player's own first) join on the loading
/// screen, count down from 3 and fight for TotalTime seconds. A fighter who falls scores one for the
/// last fighter who hit him. The match ends when time runs out, when the player falls with the one
/// revive used or declines it, or when no other fighter is left; the rank is the player's place on
/// the score list (higher score first, then who stayed in longer).
/// </summary>
public class GameModeScore : GameModeBasic
{
    public class ScoreData
    {
        public PlayerCtrl Ctrl;
        public string PlayerName;
        public int Score;
        /// <summary>
        /// GameTime of the fall; float.MaxValue while the fighter is in.
        /// </summary>
        public float DeathTime = float.MaxValue;
    }

    public int TotalTime = 180;
    public float ReviveTime = 5f;
    protected PlayerCtrl mainPlayer;
    protected List<ScoreData> scores = new List<ScoreData>();
    protected int leftTime;
    protected bool revived;
    protected List<RefRoleList.RoleModel> enemies;

    public override void Init()
    {
        base.Init();

        MapConfig = GameModeManager.Instance.GetComponent<SceneConfigBase>();
        mainPlayer = PlayerManager.Instance.PlayerList[0];
        EnemiesData info = BaseRefDataSingleton<RefEnemiesList, EnemiesData>.Instance.Get(BasePrefData<PlayerRank>.Instance.RankIndex + 1);
        enemies = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.RandomEnemies(PlayerManager.Instance.PlayerList.Count - 1, info.EquipQuality);
        foreach (PlayerCtrl ctrl in PlayerManager.Instance.PlayerList)
        {
            InitPlayer(ctrl);
        }

        FightUIMgr.instance.console.Init(mainPlayer);
        FightUIMgr.instance.console.EnableScorePanel(true);
        FightUIMgr.instance.console.SetGameTime(TotalTime);
        RefreshScore();

        if (GameCamera.instance)
        {
            GameCamera.instance.target = mainPlayer.JointComp.COMP;
        }
        GameModeManager.Instance.StartCoroutine(Match());
    }

    void InitPlayer(PlayerCtrl ctrl)
    {
        List<PlayerBag.Attr> attrs;
        if (ctrl == mainPlayer)
        {
            ctrl.Name = BasePrefData<PlayerRank>.Instance.Name;
            // A trial role picked before the match stands in for the player's role in this match only.
            attrs = SingletonManager.Ins.GetPlayerAttrs(SingletonManager.Ins.MainPlayerRole);
            SingletonManager.Ins.MainPlayerRole = 0;
            GameModeManager.Instance.GoldMultiple = GetAttr(attrs, AttrType.GoldPer, 0);
            // The equipped weapons, in slot order.
            ctrl.Weapons = BasePrefData<PlayerEquip>.Instance.Weapons.Where(uid => !string.IsNullOrEmpty(uid))
                .Select(uid => BasePrefData<PlayerBag>.Instance.Get(uid)).Where(item => item != null).Select(item => item.Id).ToList();
        }
        else
        {
            ctrl.Name = BaseRefDataSingleton<RefRandomNameList, RandomNameData>.Instance.GetName();
            RefRoleList.RoleModel enemy = enemies[scores.Count - 1];
            attrs = SingletonManager.Ins.GetEnemyAttrs(enemy.Data);
            ctrl.Weapons = enemy.Weapons;
            ctrl.AILevel = Mathf.Clamp(BasePrefData<PlayerRank>.Instance.RankIndex + 1, 1, GameModeManager.JointCfg.MaxAILevel);
        }

        // The stats are set before Init, which fills HP and balance power from them.
        int attack = GetAttr(attrs, AttrType.Attack, AttrType.AttackPer, ctrl.DamageHand);
        ctrl.DamageHand = ctrl.DamageWeapon = attack;
        ctrl.DamageHead = attack + GetAttr(attrs, AttrType.Headbutt, AttrType.HeadbuttPer, 0);
        ctrl.DamageKick = attack + GetAttr(attrs, AttrType.JumpKick, AttrType.JumpKickPer, 0);
        ctrl.TotalHP = GetAttr(attrs, AttrType.Health, AttrType.HealthPer, ctrl.TotalHP);
        ctrl.BalanceComp.Init(GetAttr(attrs, AttrType.Vitality, AttrType.VitalityPer, ctrl.BalanceComp.TotalPower));
        ctrl.Critical = GetAttr(attrs, AttrType.Critical, ctrl.Critical);
        ctrl.CritDamage = GetAttr(attrs, AttrType.CritDamage, ctrl.CritDamage);

        ctrl.SetRoleMaterial(0);
        ctrl.Init();
        ctrl.ObjId = GetPlayerIndex().ToString();
        HpUIRoot.Instance.Get(ctrl.ObjId).Init(ctrl);
        ctrl.Notify.add<PlayerCtrl>((ushort)FightEvent.OnPlayerDeath, PlayerOnDeath);
        scores.Add(new ScoreData { Ctrl = ctrl, PlayerName = ctrl.Name });
    }

    static int GetAttr(List<PlayerBag.Attr> attrs, AttrType type, int defaultValue)
    {
        PlayerBag.Attr attr = attrs.Find(a => a.Id == (int)type);
        return attr != null ? attr.Val : defaultValue;
    }

    /// <summary>
    /// The value raised by its percent attribute, e.g. Health 200 with HealthPer 10 gives 220.
    /// </summary>
    static int GetAttr(List<PlayerBag.Attr> attrs, AttrType type, AttrType percent, int defaultValue)
    {
        return GetAttr(attrs, type, defaultValue) * (100 + GetAttr(attrs, percent, 0)) / 100;
    }

    /// <summary>
    /// The loading screen shows the others joining while its map wall turns, then the fight
    /// counts down.
    /// </summary>
    IEnumerator Match()
    {
        for (int i = 1; i < scores.Count; i++)
        {
            yield return new WaitForSeconds(0.4f);
            LoadingCanvas.Instance.AddPlayer(scores[i].PlayerName);
        }
        yield return new WaitForSeconds(0.6f);
        LoadingCanvas.Instance.Close();
        FightUIMgr.instance.countDown.Open(3, () => _notify.broadcast<object[]>(0, null));
    }

    protected override void GameStart(object[] data)
    {
        base.GameStart(data);

        foreach (ScoreData score in scores)
        {
            score.Ctrl.WakeUp();
            // A trial weapon picked before the match takes the player's hand instead of the equipped ones.
            if (score.Ctrl != mainPlayer || string.IsNullOrEmpty(SingletonManager.Ins.MainPlayerWeapon))
            {
                score.Ctrl.AttachWeapon();
            }
            // GetAI needs a behaviour for the level in JointConfig.
            if (!score.Ctrl.IsRole && score.Ctrl.AILevel <= GameModeManager.JointCfg.Behaviors.Length)
            {
                score.Ctrl.GetAI();
            }
        }

        // The trial weapon picked before the match is held for this match only.
        string weapon = SingletonManager.Ins.MainPlayerWeapon;
        if (!string.IsNullOrEmpty(weapon))
        {
            SingletonManager.Ins.MainPlayerWeapon = null;
            GamePool.Ins.GetGO(weapon, go => go.GetComponent<WponLogicBase>().Equip(mainPlayer), GamePool.PoolType.Weapon);
        }

        leftTime = TotalTime;
        _gameTime = new TimerSystem.Timer { lifeTime = 1000, callback = OnSecond };
        TimerSystem.Inst.AddModeTimer(_gameTime);
    }

    void OnSecond()
    {
        leftTime--;
        GameCountDownEverySec(leftTime);
        if (_modeState == ModeState.Start)
        {
            _gameTime.Reset();
            TimerSystem.Inst.AddModeTimer(_gameTime);
        }
    }

    public override void GameCountDownEverySec(int nowTime)
    {
        FightUIMgr.instance.console.SetGameTime(nowTime);
        if (nowTime <= 0)
        {
            GameOver();
        }
    }

    public override void PlayerOnDeath(PlayerCtrl ctrl)
    {
        if (_modeState != ModeState.Start)
        {
            return;
        }
        ScoreData dead = scores.Find(s => s.Ctrl == ctrl);
        dead.DeathTime = GameTime;
        ScoreData killer = scores.Find(s => s.Ctrl == ctrl.LastAtker);
        if (killer != null && killer != dead)
        {
            killer.Score++;
        }
        RefreshScore();

        if (ctrl == mainPlayer)
        {
            if (revived)
            {
                GameOver();
            }
            else
            {
                revived = true;
                FightUIMgr.instance.revive.Open(ReviveTime, Revive);
            }
        }
        else if (!scores.Exists(s => s.Ctrl != mainPlayer && s.DeathTime == float.MaxValue))
        {
            GameOver();
        }
    }

    void Revive()
    {
        scores.Find(s => s.Ctrl == mainPlayer).DeathTime = float.MaxValue;
        mainPlayer.Revive(MapConfig.GetSafePoint(mainPlayer.Trans.position));
        RefreshScore();
    }

    void RefreshScore()
    {
        // A stable sort, so equal places keep the join order (the player first).
        scores = scores.OrderByDescending(s => s.Score).ThenByDescending(s => s.DeathTime).ToList();
        FightUIMgr.instance.console.RefreshScoreList(scores);
    }

    public override void GameOver()
    {
        if (_modeState == ModeState.End)
        {
            return;
        }
        base.GameOver();
        RefreshScore();
        FightUIMgr.instance.result.Open(scores.FindIndex(s => s.Ctrl == mainPlayer) + 1);
    }

    public override void Clear()
    {
        base.Clear();
        TimerSystem.Inst.Remove(_gameTime);
    }
}
