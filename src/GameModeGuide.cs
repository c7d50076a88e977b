/*
 * Runs a scripted tutorial fight on the first player in PlayerManager's list. GameStart doubles
 * that player's throw forces, hooks its death and the first joystick move, and points the camera
 * at it. OnUpdate then advances the integer step. Moving 4 units sideways spawns a first enemy.
 * After that, deaths call PlayerOnDeath, which spawns a jump-kick enemy and sets step 4. Coming
 * within range locks movement until the kick button is pressed. The enemy lying down and then the
 * player catching opens the throw stage, after which isOver makes the next death end the tutorial.
 */
using UnityEngine;

public class GameModeGuide : GameModeBasic
{
    protected PlayerCtrl mainPlayer;
    protected PlayerCtrl enemy;
    protected Config_Guide config;
    /// <summary>
    /// OnUpdate has cases only for 1, 4, 5 and 6, so at 2 and 7 it does nothing; step 2 moves on
    /// only when PlayerOnDeath sets 4.
    /// </summary>
    protected int step = 1;
    /// <summary>
    /// Set when the throw stage opens; it switches PlayerOnDeath from respawning an enemy to ending
    /// the tutorial.
    /// </summary>
    protected bool isOver;
    protected Vector3 startPos;
    /// <summary>
    /// Spawn points: the hand-attack enemy at (0,3,0) and the jump-kick enemy at (6,3,10).
    /// </summary>
    protected Vector3 posHandAtkEnemy     = Vector3.up * 3;
    protected Vector3 posJumpKickEnemy    = new Vector3(6, 3, 10);
    public override void Init()
    {
        base.Init();

        MapConfig = GameModeManager.Instance.GetComponent<SceneConfigBase>();
        if (FightUIMgr.instance != null)
        {
            GameModeManager.Instance.GetComponent<SceneConfigBase>().enabled = false;
        }
        // Is null if the scene component is not a Config_Guide, and later steps read
        // config.tarArea.
        config = MapConfig as Config_Guide;
        GameStart();
    }
    protected override void GameStart(object[] data = null)
    {
        base.GameStart(data);

        MapConfig.enabled = true;

        // Enemies are appended to PlayerList after the main player, so index 0 stays the main
        // player.
        mainPlayer = PlayerManager.Instance.PlayerList[0];
        // Each GameStart call doubles both components again, so two calls give four times the
        // starting force.
        mainPlayer.JointComp.ThrowForcePowerXZ *= 2;
        mainPlayer.JointComp.ThrowForcePowerY  *= 2;
        mainPlayer.SetRoleMaterial(0);
        startPos = mainPlayer.Trans.position;

        if (HpUIRoot.Instance != null)
        {
            mainPlayer.Init();
            mainPlayer.WakeUp();
            mainPlayer.Notify.add<PlayerCtrl>((ushort)FightEvent.OnPlayerDeath, PlayerOnDeath);
        }

        FightUIMgr.instance?.toutorial.Open();
        FightUIMgr.instance?.console.Init(mainPlayer);

        // The handler removes itself, so only the first joystick move hides the opening hint.
        JoystickManager.Instance.MoveJoy.onMove += OnJoystickMove;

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
                // Only horizontal distance counts; from (0,1,0) to (3,1,4) gives 5, which passes
                // the 4 threshold.
                if (DistanceWithoutAxixY(startPos, mainPlayer.Trans.position) >= 4)
                {
                    step = 2;
                    CreateEmemy(1005, posHandAtkEnemy, _ctrl => {
                        // Each hit on the first enemy hides the current tutorial hint.
                        _ctrl.Notify.add((ushort)FightEvent.OnBeHurt, (PlayerCtrl c, int i, bool b) => { FightUIMgr.instance?.toutorial.HideStep(); });
                    });
                    JoystickManager.Instance.MoveJoy.ResetMoveStick();
                    mainPlayer.AnimatorComp.Move(false);
                    FightUIMgr.instance?.toutorial.ShowAttackStep();
                }
                break;
            case 4:
                // Player at (3,0,6) is at horizontal offset (3,4) from the spawn, distance 5,
                // which triggers; at (0,0,2) the offset (6,8) gives 10 and does not.
                if (DistanceWithoutAxixY(posJumpKickEnemy, mainPlayer.Trans.position) < 8)
                {
                    step = 5;
                    FightUIMgr.instance?.toutorial.ShowJumpKickStep();
                    JoystickManager.Instance.MoveJoy.gameObject.SetActive(false);
                    // The flattened direction to the enemy becomes a rotation; the root joint's
                    // current x component is kept and the inverse is assigned as the joint target.
                    var dir = (enemy.Trans.position - mainPlayer.Trans.position).normalized;
                    dir.y = 0;
                    var q = Quaternion.LookRotation(dir);
                    q.x = mainPlayer.JointComp.Root.Joint.targetRotation.x;
                    mainPlayer.JointComp.Root.Joint.targetRotation = Quaternion.Inverse(q);
                    mainPlayer.AnimatorComp.Move(false);
                    // The hidden joystick and UsingSkill stay in this state until KickAtk reverses
                    // both.
                    mainPlayer.UsingSkill = true;
                    JoystickManager.Instance.KickBtn.onTouchEnd += KickAtk;
                    config.tarArea.SetActive(false);
                }
                break;
            case 5:
                // enemy is assigned inside the pool callback, so it can still be null here.
                if (enemy != null && enemy.State == PlayerState.LieDown)
                {
                    step = 6;
                    FightUIMgr.instance?.toutorial.ShowCatchStep();
                }
                break;
            case 6:
                if (mainPlayer.State == PlayerState.Catching)
                {
                    step = 7;
                    isOver = true;
                    FightUIMgr.instance?.toutorial.ShowThrowStep();
                    JoystickManager.Instance.ThrowBtn.onTouchEnd += Throw;
                }
                break;
        }
    }
    /// <summary>
    /// Registered on the main player and on every enemy. Before isOver, any such death spawns the
    /// jump-kick enemy and resets step to 4.
    /// </summary>
    public override void PlayerOnDeath(PlayerCtrl ctrl)
    {
        if (isOver)
        {
            FightUIMgr.instance?.toutorial.PlayerOnDeath();
        }
        else
        {
            CreateEnemyForJumpKick();
        }
    }

    float DistanceWithoutAxixY(Vector3 pos1, Vector3 pos2)
    {
        // Vector3 is a struct, so zeroing y changes only these local copies.
        pos1.y = pos2.y = 0;
        return Vector3.Distance(pos1, pos2);
    }
    void CreateEnemyForJumpKick()
    {
        // step becomes 4 at once, while the enemy is created later in the pool callback.
        step = 4;
        CreateEmemy(1002, posJumpKickEnemy, _ctrl => {
            _ctrl.BalanceComp.TotalPower = 10;
            _ctrl.BalanceComp.Power = 10;

            var dir = posJumpKickEnemy - mainPlayer.Trans.position;
            dir.y = 0;
            // Puts the target area 0.2 above ground, 6 units from the player toward the spawn.
            // From (0,0,2), dir (6,0,8) normalizes to (0.6,0,0.8), giving (3.6,0.2,6.8).
            config.tarArea.transform.position = new Vector3(mainPlayer.Trans.position.x, 0.2f, mainPlayer.Trans.position.z) + dir.normalized * 6;
            config.tarArea.transform.rotation = Quaternion.LookRotation(dir);
            config.tarArea.SetActive(true);

        });

        FightUIMgr.instance?.toutorial.ShowAttackOverStep();
    }

    /// <summary>
    /// Looks up role data, takes its model from the pool and sets it up in the callback. The
    /// callback overwrites this.enemy, registers PlayerOnDeath, adds the enemy to PlayerList, then
    /// runs onCreated.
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
            // ObjId is the key for the HP bar lookup below, so it is set first.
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
        },GamePool.PoolType.Model);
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
        // The kick direction is flattened, normalized and passed as text joined by '|'.
        Vector3 dir = enemy.Trans.position - mainPlayer.Trans.position;
        dir.y = 0;
        dir    = dir.normalized;
        mainPlayer.SetBalanceState(PlayerState.JumpKick, ValueParseTool.Vector3ToStr(dir, '|'));
        mainPlayer.UsingSkill = false;
        JoystickManager.Instance.KickBtn.onTouchEnd -= KickAtk;
        mainPlayer.PointerComp.InitKickPointer(false);
        // Restores the joystick hidden when step 5 began.
        JoystickManager.Instance.MoveJoy.gameObject.SetActive(true);
        FightUIMgr.instance?.toutorial.HideStep();
        config.tarArea.SetActive(false);
    }

    public void Throw()
    {
        // Unsubscribes itself so the throw hint is hidden only once.
        JoystickManager.Instance.ThrowBtn.onTouchEnd -= Throw;
        FightUIMgr.instance?.toutorial.HideThrowStep();
    }
}
