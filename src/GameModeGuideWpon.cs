/*
 * Runs a weapon tutorial fight. GameStart gives the first listed player weapon 110002, doubles its
 * throw forces, and hooks its death and HP bar. The first OnUpdate spawns one enemy and shows the
 * weapon hint. Later frames wait for that enemy's HasDead, then end the tutorial one second later
 * through a coroutine. PlayerOnDeath here only stops movement and hides the hint; it spawns
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameModeGuideWpon : GameModeBasic
{
    protected PlayerCtrl mainPlayer;
    protected PlayerCtrl enemy;
    protected Config_Guide config;
    /// <summary>
    /// Only 1 has its own case; every other value falls to default, which watches for the enemy's
    /// death.
    /// </summary>
    protected int step = 1;
    protected bool isOver;
    protected Vector3 startPos;
    protected Vector3 posHandAtkEnemy = Vector3.up * 3;
    protected Vector3 posJumpKickEnemy = new Vector3(6, 3, 10);
    public override void Init()
    {
        base.Init();

        MapConfig = GameModeManager.Instance.GetComponent<SceneConfigBase>();
        if (FightUIMgr.instance != null)
        {
            GameModeManager.Instance.GetComponent<SceneConfigBase>().enabled = false;
        }
        config = MapConfig as Config_Guide;
        GameStart();
    }
    protected override void GameStart(object[] data = null)
    {
        base.GameStart(data);

        MapConfig.enabled = true;

        mainPlayer = PlayerManager.Instance.PlayerList[0];
        mainPlayer.JointComp.ThrowForcePowerXZ *= 2;
        mainPlayer.JointComp.ThrowForcePowerY *= 2;
        mainPlayer.SetRoleMaterial(0);
        // The weapon list is replaced with this single id before AttachWeapon is called.
        mainPlayer.Weapons = new List<int>() { 110002 };
        mainPlayer.AttachWeapon();
        startPos = mainPlayer.Trans.position;

        if (HpUIRoot.Instance != null)
        {
            mainPlayer.Init();
            mainPlayer.WakeUp();
            mainPlayer.Notify.add<PlayerCtrl>((ushort)FightEvent.OnPlayerDeath, PlayerOnDeath);
            // The main player's HP bar is found by ObjId and bound here.
            HpUIRoot.Instance.Get(mainPlayer.ObjId).Init(mainPlayer);
        }

        FightUIMgr.instance?.console.Init(mainPlayer);

        LoadingCanvas.Instance?.Close();

        if (GameCamera.instance)
        {
            GameCamera.instance.target = mainPlayer.JointComp.COMP;
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();

        switch (step)
        {
            case 1:
                // step advances before the spawn, so the enemy is requested only once even though
                // the pool callback runs later.
                step = 2;
                CreateEmemy(1005, posHandAtkEnemy, _ctrl => {
                    // Registers an empty handler for OnBeHurt.
                    _ctrl.Notify.add((ushort)FightEvent.OnBeHurt, (PlayerCtrl c, int i, bool b) => { });
                });
                JoystickManager.Instance.MoveJoy.ResetMoveStick();
                mainPlayer.AnimatorComp.Move(false);
                FightUIMgr.instance?.toutorial.ShowWponStep1();
                break;
            default:
                // enemy stays null until the pool callback runs; isOver makes the ending coroutine
                // start only once.
                if (enemy != null && enemy.HasDead && !isOver)
                {
                    isOver = true;
                    // The coroutine runs on the GameModeManager instance.
                    GameModeManager.Instance.StartCoroutine(DelayOver());
                }
                break;
        }
    }
    IEnumerator DelayOver()
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(1);
        FightUIMgr.instance?.toutorial.PlayerOnDeath();
    }
    /// <summary>
    /// Registered on both the main player and the enemy, so any death stops the movement animation
    /// and switches the move joystick off.
    /// </summary>
    public override void PlayerOnDeath(PlayerCtrl ctrl)
    {
        FightUIMgr.instance?.toutorial.HideStep();
        mainPlayer.AnimatorComp.Move(false);
        JoystickManager.Instance.MoveJoy.OnDisable();
    }

    /// <summary>
    /// Same setup as the other guide: it overwrites this.enemy, registers PlayerOnDeath, appends to
    /// PlayerList, then calls onCreated.
    /// </summary>
    void CreateEmemy(int roleId, Vector3 pos, System.Action<PlayerCtrl> onCreated = null)
    {
        RoleData enemyData = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(roleId);

        GamePool.Ins.GetGO(enemyData.Model, model =>
        {
            model.transform.position = pos;

            PlayerCtrl enemy = model.GetComponent<PlayerCtrl>();
            this.enemy = enemy;
            enemy.IsRole = false;
            enemy.Init();
            enemy.WakeUp();
            // Set before the HP bar lookup, which uses it as the key.
            enemy.ObjId = GetPlayerIndex().ToString();
            enemy.SetRoleMaterial(0);
            enemy.Name = enemyData.Name_Local;

            if (HpUIRoot.Instance != null)
            {
                var hp = HpUIRoot.Instance.Get(enemy.ObjId);
                hp.Init(enemy);
                hp.transform.SetAsFirstSibling();
            }

            enemy.Notify.add<PlayerCtrl>((ushort)FightEvent.OnPlayerDeath, PlayerOnDeath);

            PlayerManager.Instance.PlayerList.Add(enemy);

            onCreated?.Invoke(enemy);
        }, GamePool.PoolType.Model);
    }
    void OnJoystickMove(Vector2 dir)
    {
        FightUIMgr.instance?.toutorial.HideStep();
        JoystickManager.Instance.MoveJoy.onMove -= OnJoystickMove;
    }
    void onTouchEnd()
    {
        JoystickManager.Instance.FightCommonBtn.onTouchEnd -= onTouchEnd;
        FightUIMgr.instance?.toutorial.HideStep();
    }

    public void KickAtk()
    {
        // Sends a flattened, normalized direction to the enemy as '|'-joined text with the
        // JumpKick state, then hides config.tarArea.
        Vector3 dir = enemy.Trans.position - mainPlayer.Trans.position;
        dir.y = 0;
        dir = dir.normalized;
        mainPlayer.SetBalanceState(PlayerState.JumpKick, ValueParseTool.Vector3ToStr(dir, '|'));
        mainPlayer.UsingSkill = false;
        JoystickManager.Instance.KickBtn.onTouchEnd -= KickAtk;
        mainPlayer.PointerComp.InitKickPointer(false);
        JoystickManager.Instance.MoveJoy.gameObject.SetActive(true);
        FightUIMgr.instance?.toutorial.HideStep();
        config.tarArea.SetActive(false);
    }

    public void Throw()
    {
        JoystickManager.Instance.ThrowBtn.onTouchEnd -= Throw;
        FightUIMgr.instance?.toutorial.HideThrowStep();
    }
}
