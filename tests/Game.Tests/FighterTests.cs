using System.Linq;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// The fighters' own jobs in a lobby battle. The physics stand-in moves no body and raises no contact: where the game
/// waits for a contact, the test raises the game's own collision message as the touching bodies would, and it carries
/// a body where its walking would take it.
/// </summary>
public class FighterTests
{
    const string Joy = "JoystickManager/";
    static PlayerCtrl Player => PlayerManager.Instance.PlayerList[0];
    static PlayerCtrl Enemy(int i = 1) => PlayerManager.Instance.PlayerList[i];
    static ItemData Sword => BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(110002);

    /// <summary>
    /// A lobby battle (L_Bridge, the first rank's one map) of a player past three games, once it has started; sword: a
    /// wooden sword equipped; buffs: picked before the fight.
    /// </summary>
    static void Fight(bool sword = false, params PlayerBag.Attr[] buffs)
    {
        TestGame.Boot(13, () =>
        {
            BasePrefData<PlayerData>.Instance.GameCount = 3;
            BaseWndSingleton<WndAdBuffConfirmation, WndAdConfirmationMono>.Instance.Data.AddRange(buffs);
            if (!sword) return;
            BasePrefData<PlayerBag>.Instance.Data.Add(new PlayerBag.Item { Uid = "sword", Id = 110002, Num = 1 });
            BasePrefData<PlayerEquip>.Instance.Weapons[0] = "sword";
        });
        SingletonManager.Ins.LoadGameScene();
        FightTests.UntilFight(GameModeType.Score);
        FightTests.Until(() => GameModeManager.Instance.GameMode.ModeState1 == GameModeBase.ModeState.Start, 10);
        Host.Step(20);
    }

    /// <summary>Puts the enemy's body at the distance in front of the player (as walking would), for a frame.</summary>
    static void Close(PlayerCtrl enemy, float distance = 1)
    {
        enemy.Trans.position = Player.Trans.position + new Vector3(0, 0, distance);
        // The fighters see each other by their centres of mass, which follow the bodies a frame later.
        Host.Step(2);
    }

    /// <summary>The part touches the other fighter's bone: the collision message as the touching body gets it.</summary>
    static void Touch(Component part, PlayerCtrl other, JointName bone = JointName.Body)
    {
        var col = ((JointEntity)typeof(JointsComponent).GetField(bone.ToString()).GetValue(other.JointComp)).Col;
        part.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = col });
        part.gameObject.SendMessage("OnTriggerEnter", col);
    }

    [Fact]
    public void FightersWakeWithTheirItemWeaponsTreesAndNamedHpBars()
    {
        Fight(sword: true);
        Assert.Equal(PlayerState.Equip, Player.State);
        Assert.Equal("Weapon_Sword", Player.CurWpon.name);
        Assert.Equal((Sword.Attrs[0].Val, Sword.FixedAttr, Sword.FixedAttr), (Player.CurWpon.Damage, Player.CurWpon.HitCount, Player.CurWpon.RemainHitCount));
        Assert.Equal("UpperIdle", Unarmed().AnimatorComp.CurState);
        JointConfig cfg = GameModeManager.JointCfg;
        foreach (PlayerCtrl ai in PlayerManager.Instance.PlayerList.Skip(1))
        {
            Assert.Contains(ai.State, new[] { PlayerState.Balance, PlayerState.Equip });
            Assert.Same(cfg.Behaviors[ai.AILevel - 1], ai.BehaviorTree.ExternalBehavior);
            Assert.True(ai.AIPath.enabled);
        }
        // The enemies of the roles rolled first carry a weapon of the rank's quality (a sword).
        Assert.Contains(PlayerManager.Instance.PlayerList.Skip(1), ai => ai.CurWpon != null && ai.CurWpon.HitCount == Sword.FixedAttr);
        const string Bars = "HpUIRoot/SpriteRoot/ItemPrefab(Clone)";
        Assert.Equal("You", TestGame.Text(Bars + "[0]/goSelf/txtSelf"));
        Assert.Equal(Enemy(3).Name, TestGame.Text(Bars + "[3]/goEnemy/txtEnemy"));
        Assert.NotEmpty(Enemy(3).Name);

        // The debug keys hide and show the weapon.
        Host.Key("B");
        Host.Step();
        Assert.False(Player.CurWpon.gameObject.activeSelf);
        Host.Key("N");
        Host.Step();
        Assert.True(Player.CurWpon.gameObject.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheStickRunsThePlayerIntoASprintThatHeadbuttsOrKicks()
    {
        Fight();
        Host.Drag(Joy + "MoveJoy", 0, 100, hold: true);
        Host.Step(2);
        Assert.True(Player.AnimatorComp.Params.Move);
        Assert.Equal("LowerRun", Player.AnimatorComp.LowerState);
        Vector3 v = Player.JointComp.Root.Rigid.velocity;
        Assert.True(v.z > 7 && Mathf.Abs(v.x) < 0.01f, v.ToString());
        Host.Wait(3);
        Assert.Equal(PlayerState.FastRun, Player.State);
        Host.Click(Joy + "FightCommonBtn");
        Host.Step(2);
        Assert.Equal("HeadAtk", Player.AnimatorComp.CurState);
        FightTests.Until(() => Player.AnimatorComp.Params.HeadCheckingDmg, 1);
        PlayerCtrl enemy = Unarmed();
        int hp = enemy.HP;
        Touch(Player.JointComp.Head.trans.GetComponent<PlayerHead>(), enemy);
        Assert.Equal(Mathf.Max(0, hp - Player.DamageHand - Player.DamageHead), enemy.HP);
        Host.Wait(0.5f);
        Assert.Equal(PlayerState.Balance, Player.State);
        Host.Wait(3.1f);
        Assert.Equal(PlayerState.FastRun, Player.State);
        Host.Click(Joy + "KickBtn");
        Assert.Equal(PlayerState.JumpKick, Player.State);
        Host.Release(Joy + "MoveJoy");

        // The camera follows the player's body (carried here as the run would carry it).
        Transform cam = GameCamera.instance.transform;
        float x = cam.position.x;
        Player.Trans.position += new Vector3(10, 0, 0);
        Host.Wait(1);
        Assert.InRange(cam.position.x - x, 0.3f, 10);
        TestGame.AssertNoErrors();
    }

    /// <summary>An enemy still in with no weapon (only the roles rolled first carry one).</summary>
    static PlayerCtrl Unarmed() => PlayerManager.Instance.PlayerList.Skip(1).First(p => p.CurWpon == null && !p.HasDead);

    /// <summary>An enemy on its feet (a weapon's victim is down for a while).</summary>
    static PlayerCtrl Standing() => PlayerManager.Instance.PlayerList.Skip(1).First(p => p.State == PlayerState.Balance || p.State == PlayerState.Equip);

    /// <summary>The damage figure shown last.</summary>
    static string Figure() => Host.Find("HpUIRoot/SpriteRoot").GetComponentsInChildren<DamageTxt>().Last().txtMesh.text;

    [Fact]
    public void HeavyPunchKnocksANearEnemyDownWithHitFeedbackAndItGetsUp()
    {
        Fight();
        PlayerCtrl enemy = Unarmed();
        Close(enemy, 1.5f);
        Assert.Same(enemy, Player.Target);
        enemy.OnDamage(null, enemy.BalanceComp.Power - 1);
        int hp = enemy.HP;
        Host.Click(Joy + "FightCommonBtn");
        Assert.Equal(PlayerState.HeavyPunch, Player.State);
        Host.Step(8);
        Assert.Equal("HeavyPunch", Player.AnimatorComp.CurState);
        Assert.True(Player.AnimatorComp.Params.HeavyLeftCheckingDmg);
        Touch(Player.JointComp.Hand_L_Contact, enemy);
        Assert.Equal(hp - Player.DamageHand, enemy.HP);
        Assert.Equal(PlayerState.Weak, enemy.State);
        Assert.Equal(Player.DamageHand.ToString(), Figure());
        Host.Step();
        // The splash in the enemy's mouth and the camera's shake.
        Assert.Equal("Prefab_Splash", enemy.JointComp.MouthTrans.GetChild(0).name);
        Assert.NotEqual(Vector3.zero, GameCamera.instance.shake_T.localPosition);

        Host.Wait(0.5f);
        Assert.Equal(PlayerState.LieDown, enemy.State);
        Assert.Equal(PlayerState.Balance, Player.State);
        Host.Wait(3);
        Assert.Equal(PlayerState.Balance, enemy.State);
        Assert.Equal(enemy.BalanceComp.TotalPower, enemy.BalanceComp.Power);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AnEnemyPunchesThePlayerNearIt()
    {
        Fight();
        PlayerCtrl enemy = Unarmed();
        int hp = Player.HP;
        Close(enemy, 1.5f);
        Host.Step();
        Assert.True(enemy.AnimatorComp.Params.Punch);
        Host.Step(12);
        Assert.Equal("Punch", enemy.AnimatorComp.CurState);
        Assert.True(enemy.AnimatorComp.Params.LeftHandCheckingDmg);
        Touch(enemy.JointComp.Hand_L_Contact, Player);
        Assert.Equal(hp - Mathf.RoundToInt(enemy.DamageHand * .5f), Player.HP);
        Assert.Equal("-" + Mathf.RoundToInt(enemy.DamageHand * .5f), Figure());
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheKickButtonAimsAJumpKickThatHitsWithTheFeet()
    {
        Fight();
        PlayerCtrl enemy = Unarmed();
        Close(enemy, 3);
        Host.Drag(Joy + "KickBtn", 100, 0);
        Assert.Equal(PlayerState.JumpKick, Player.State);
        Host.Step(12);
        Assert.Equal("KickAtk", Player.AnimatorComp.CurState);
        Assert.True(Player.JointComp.Root.Rigid.velocity.x > 10);
        Assert.True(Player.AnimatorComp.Params.KickCheckingDmg);
        int hp = enemy.HP;
        Touch(Player.JointComp.FeetContact, enemy);
        Assert.Equal(Mathf.Max(0, hp - Player.DamageHand - Player.DamageKick), enemy.HP);
        Host.Wait(1.2f);
        Assert.Equal(PlayerState.Balance, Player.State);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ThePlayerGrabsAFallenEnemyAndThrowsIt()
    {
        Fight();
        PlayerCtrl enemy = Unarmed();
        enemy.OnDamage(null, enemy.BalanceComp.Power);
        Host.Wait(0.6f);
        Assert.Equal(PlayerState.LieDown, enemy.State);
        Close(enemy, 1.5f);
        Host.Step();
        Assert.Equal("Catch", Player.AnimatorComp.CurState);
        Touch(Player.JointComp.Hand_L_Contact, enemy);
        Assert.Equal((PlayerState.Catching, PlayerState.BeCatching), (Player.State, enemy.State));
        Host.Step(2);
        Host.Click(Joy + "ThrowBtn");
        Assert.Equal(PlayerState.ThrowEnemy, Player.State);
        Host.Step(3);
        Assert.Equal(PlayerState.ThrowInAir, enemy.State);
        Assert.Same(Player, enemy.LastAtker);
        Assert.Equal(PlayerState.Balance, Player.State);
        Host.Wait(0.6f);
        Assert.Equal(PlayerState.LieDown, enemy.State);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TappingTheBreakButtonFreesAHeldPlayer()
    {
        Fight();
        PlayerCtrl enemy = Unarmed();
        const string Break = "FightUIMgr/console/goBreak/";
        Player.OnDamage(enemy, Player.BalanceComp.Power);
        Host.Wait(0.6f);
        Assert.Equal(PlayerState.LieDown, Player.State);
        Assert.True(Host.Find(Break + "btnBreak").activeInHierarchy);
        Assert.False(Host.Find("JoystickManager").activeSelf);
        // The enemy's grab, as its tree would start it.
        Close(enemy, 1);
        enemy.AnimatorComp.Catch(true);
        Touch(enemy.JointComp.Hand_R_Contact, Player);
        Assert.Equal((PlayerState.BeCatching, PlayerState.Catching), (Player.State, enemy.State));
        float fill = Host.Find(Break + "imgBreak").GetComponent<UnityEngine.UI.Image>().fillAmount;
        Host.Click(Break + "btnBreak");
        Assert.True(Host.Find(Break + "imgBreak").GetComponent<UnityEngine.UI.Image>().fillAmount > fill);
        for (int i = 0; i < 5 && Player.State == PlayerState.BeCatching; i++) Host.Click(Break + "btnBreak");
        Host.Step(2);
        Assert.Equal((PlayerState.Balance, PlayerState.Balance), (Player.State, enemy.State));
        Assert.False(Host.Find(Break + "btnBreak").activeInHierarchy);
        Assert.True(Host.Find("JoystickManager").activeSelf);
        TestGame.AssertNoErrors();
    }

    /// <summary>The weapon of the name lying on the map.</summary>
    static WponLogicBase MapWeapon(string model) => UnityEngine.Object.FindObjectsOfType<WponLogicBase>().Single(w => w.name == model + "(Clone)");

    /// <summary>Presses the common button with the enemy close, and the weapon touches it once its swing deals damage.</summary>
    static void Swing(PlayerCtrl enemy, Component part)
    {
        Close(enemy, 1.5f);
        Host.Click(Joy + "FightCommonBtn");
        FightTests.Until(() => Player.AnimatorComp.Params.WponCheckingDmg, 1);
        Touch(part, enemy);
        // The blow sends the enemy off.
        enemy.Trans.position += new Vector3(0, 0, 8);
    }

    [Fact]
    public void WeaponsArePickedUpByTouchSwungOrFiredAndBreakAfterTheirHits()
    {
        Fight();
        const string Bar = "HpUIRoot/SpriteRoot/ItemPrefab(Clone)[0]/goSelf/BulletObj/BulletBar";
        // A one-hand weapon: picked up by touching it, one swing.
        WponLogicBase pan = MapWeapon("Wpon_Pan");
        Touch(pan, Player);
        Assert.Same(pan, Player.CurWpon);
        Assert.Equal(PlayerState.Equip, Player.State);
        Assert.True(Host.Find("HpUIRoot/SpriteRoot/ItemPrefab(Clone)[0]/goSelf/BulletObj").activeSelf);
        Host.Wait(0.3f);
        Assert.Equal("SHWponIdle", Player.AnimatorComp.CurState);
        PlayerCtrl enemy = Standing();
        int hp = enemy.HP;
        Swing(enemy, pan);
        Assert.Equal("SHWponAtk", Player.AnimatorComp.CurState);
        Assert.Equal(Mathf.Max(0, hp - Player.DamageHand - Player.DamageWeapon), enemy.HP);
        Assert.Equal(pan.HitCount - 1, pan.RemainHitCount);
        Assert.Equal((pan.HitCount - 1f) / pan.HitCount, Host.Find(Bar).GetComponent<UnityEngine.UI.Image>().fillAmount, 3);

        // A two-hand weapon taken over the held one: three hits break it, and it drops.
        Host.Wait(2);
        WponLogicBase hammer = MapWeapon("Wpon_Hammer");
        Touch(hammer, Player);
        Assert.Same(hammer, Player.CurWpon);
        Assert.False(pan.gameObject.activeSelf);
        Host.Wait(0.5f);
        for (int i = 0; i < hammer.HitCount; i++)
        {
            Swing(Standing(), hammer);
            Assert.Equal("THWponAtk", Player.AnimatorComp.CurState);
            Assert.Equal(hammer.HitCount - 1 - i, hammer.RemainHitCount);
            Host.Wait(2.1f);
        }
        Assert.Null(Player.CurWpon);
        Assert.Equal(PlayerState.Balance, Player.State);
        Assert.False(hammer.gameObject.activeSelf);
        Assert.False(Host.Find("HpUIRoot/SpriteRoot/ItemPrefab(Clone)[0]/goSelf/BulletObj").activeSelf);

        // A ranged weapon fires a bullet that hurts whom it meets.
        WponLogicBase gun = MapWeapon("Wpon_Gun");
        Touch(gun, Player);
        Host.Wait(0.3f);
        enemy = Standing();
        hp = enemy.HP;
        Close(enemy, 4);
        Host.Click(Joy + "FightCommonBtn");
        Host.Step(2);
        Assert.Equal("RangedWponAtk", Player.AnimatorComp.CurState);
        Assert.Equal(gun.HitCount - 1, gun.RemainHitCount);
        BulletBase bullet = UnityEngine.Object.FindObjectsOfType<BulletBase>().Single(b => b.name == "Bullet(Clone)");
        Touch(bullet, enemy);
        Assert.Equal(Mathf.Max(0, hp - Player.DamageHand - Player.DamageWeapon), enemy.HP);

        // The finger weapon swings through its own attack states.
        Host.Wait(2);
        WponLogicBase finger = MapWeapon("Wpon_Finger");
        Touch(finger, Player);
        Assert.Same(finger, Player.CurWpon);
        Host.Wait(0.3f);
        Assert.Equal("SHWponIdle_Finger", Player.AnimatorComp.CurState);
        enemy = Standing();
        hp = enemy.HP;
        Swing(enemy, finger);
        Assert.Equal("SHWponAtk_Finger", Player.AnimatorComp.CurState);
        Assert.Equal(Mathf.Max(0, hp - Player.DamageHand - Player.DamageWeapon), enemy.HP);
        Assert.Equal(finger.HitCount - 1, finger.RemainHitCount);

        // The spring gun punches its bullet out, the bullet turns back at whom it meets, and the use counts once it is back.
        Host.Wait(2);
        var spring = (RangedWpon_SpringGun)MapWeapon("Wpon_SpringGun");
        Touch(spring, Player);
        Host.Wait(0.3f);
        enemy = Standing();
        hp = enemy.HP;
        Close(enemy, 4);
        spring.PlayFx = true;
        Host.Click(Joy + "FightCommonBtn");
        Host.Step(10);
        Assert.True(spring.Bullet.transform.localPosition.z > 0.5f);
        // Its effect fires no second bullet.
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Bullet_SpringGun>(), b => b != spring.Bullet);
        Assert.False(spring.CanMove);
        Touch(spring.Bullet, enemy);
        Assert.Equal(Mathf.Max(0, hp - Player.DamageHand - Player.DamageWeapon), enemy.HP);
        Assert.Equal(spring.HitCount, spring.RemainHitCount);
        FightTests.Until(() => spring.CanMove, 3);
        Assert.True(spring.Bullet.transform.localPosition.magnitude < 0.01f);
        Assert.Equal(spring.HitCount - 1, spring.RemainHitCount);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AnEnemyWalksWhereItsTreeSendsIt()
    {
        Fight();
        PlayerCtrl enemy = Unarmed();
        // The destination a move task of its tree would give (the trees are assets; no task runs here).
        Vector3 to = enemy.Trans.position + new Vector3(5, 0, 0);
        bool reached = false;
        enemy.AIPath.SetDestination(true, to, 0.5f, () => reached = true);
        for (int i = 0; i < 300 && !reached; i++)
        {
            Host.Step();
            Assert.True(enemy.AnimatorComp.Params.Move);
            // The body goes at the velocity the steering gives it, as the physics would carry it.
            enemy.Trans.position += enemy.JointComp.Root.Rigid.velocity * Time.deltaTime;
        }
        Assert.True(reached);
        Assert.InRange((enemy.Trans.position - to).magnitude, 0, 0.6f);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ControlsTutorialEndsWithTheJumpKickTheGrabAndTheThrow()
    {
        TestGame.Boot(0);
        FightTests.UntilFight(GameModeType.Guide);
        string Step() => TestGame.Text("FightUIMgr/toutorial/goTip/txtStep");
        string Lang(int id) => BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(id);
        // The first steps as FightTests takes them: the run (carried), the first enemy down, the walk to the mark.
        Player.Trans.position += new Vector3(0, 0, 5);
        FightTests.Until(() => PlayerManager.Instance.PlayerList.Count == 2, 1);
        Enemy().OnDamage(Player, 0, Enemy().HP);
        FightTests.Until(() => PlayerManager.Instance.PlayerList.Count == 3, 1);
        Player.Trans.position = new Vector3(6, 1, 4);
        Host.Step();
        Assert.Equal(Lang(2293), Step());

        PlayerCtrl enemy = Enemy(2);
        Host.Click(Joy + "KickBtn");
        Assert.Equal(PlayerState.JumpKick, Player.State);
        FightTests.Until(() => Player.AnimatorComp.Params.KickCheckingDmg, 1);
        Touch(Player.JointComp.FeetContact, enemy);
        FightTests.Until(() => enemy.State == PlayerState.LieDown, 1);
        Host.Step();
        Assert.Equal(Lang(2294), Step());
        FightTests.Until(() => Player.State == PlayerState.Balance, 2);
        Close(enemy, 1.5f);
        Host.Step();
        Touch(Player.JointComp.Hand_R_Contact, enemy);
        Host.Step();
        Assert.Equal(Lang(2295), Step());
        Host.Step(2);
        Host.Click(Joy + "ThrowBtn");
        Host.Step(3);
        Assert.Equal(PlayerState.ThrowInAir, enemy.State);
        // The throw lands it in the sea (carried there), where it drowns, and the tutorial ends.
        enemy.Trans.position = new Vector3(0, GameModeManager.Instance.SurfaceY - 2, 30);
        FightTests.Until(() => enemy.HasDead, 6);
        Host.Step(2);
        Assert.Equal(Lang(2297), TestGame.Text("FightUIMgr/wndNewConfirmationMono/txtMessage"));
        TestGame.AssertNoErrors();
    }

    static int Attr(AttrType type) => SingletonManager.Ins.GetPlayerAttrs().Find(a => a.Id == (int)type).Val;

    [Fact]
    public void DamageAndCritsFollowTheAttributesBalanceFallsAtZeroAndZeroHpKills()
    {
        Fight(false, new PlayerBag.Attr { Id = (int)AttrType.Critical, Val = 1000 }, new PlayerBag.Attr { Id = (int)AttrType.CritDamage, Val = 25 });
        Assert.Equal((Attr(AttrType.Attack), Attr(AttrType.Health), Attr(AttrType.Vitality)), (Player.DamageHand, Player.TotalHP, Player.BalanceComp.TotalPower));
        Assert.Equal((1000, 25), (Player.Critical, Player.CritDamage));
        // Critical is out of 1000: the player's hits are all critical, the enemy's (0 here) never.
        PlayerCtrl enemy = Unarmed();
        int hp = enemy.HP;
        enemy.OnDamage(Player, 0, 10);
        Assert.Equal(hp - 35, enemy.HP);
        Assert.Equal(("35", 56f), (Figure(), Host.Find("HpUIRoot/SpriteRoot").GetComponentsInChildren<DamageTxt>().Last().txtMesh.fontSizeMax));
        enemy.Critical = 0;
        hp = Player.HP;
        Player.OnDamage(enemy, 0, 10);
        Assert.Equal(hp - 10, Player.HP);

        // Balance: only the hit that brings the power to zero makes the fighter weak; the power comes back a second after the last drain.
        float total = enemy.BalanceComp.TotalPower;
        enemy.OnDamage(null, total / 2);
        Host.Wait(0.5f);
        Assert.Equal(total / 2, enemy.BalanceComp.Power);
        Host.Wait(1.2f);
        Assert.Equal(total, enemy.BalanceComp.Power);
        enemy.OnDamage(null, total - 1);
        Assert.Equal(PlayerState.Balance, enemy.State);
        enemy.OnDamage(null, 5);
        Assert.Equal((0f, PlayerState.Weak), (enemy.BalanceComp.Power, enemy.State));

        // An armed enemy swings when its tree signals the attack; a blow that leaves the player's balance sends him flying, and he gets up.
        PlayerCtrl armed = PlayerManager.Instance.PlayerList.Skip(1).First(p => p.CurWpon != null);
        armed.Critical = 0;
        Close(armed, 1.5f);
        armed.Notify.broadcast(NotifyType.EquipCheck);
        FightTests.Until(() => armed.AnimatorComp.Params.WponCheckingDmg, 1);
        hp = Player.HP;
        Touch(armed.CurWpon, Player);
        Assert.Equal(hp - armed.DamageHand - armed.DamageWeapon - armed.CurWpon.Damage, Player.HP);
        Assert.Equal(PlayerState.HitFly, Player.State);
        Host.Wait(0.6f);
        Assert.Equal(PlayerState.StandUp, Player.State);
        Host.Wait(0.6f);
        Assert.Equal(PlayerState.Balance, Player.State);
        float power = Player.BalanceComp.Power;
        Player.SetInvinsible(true);
        Player.OnDamage(enemy, 1000);
        Assert.Equal(power, Player.BalanceComp.Power);

        // A fighter that holds a weapon stands in Equip, not Balance.
        armed.SetBalanceState(PlayerState.Weak);
        armed.SetBalanceState(PlayerState.Balance);
        Assert.Equal(PlayerState.Equip, armed.State);

        // No HP left: the fighter dies, the killer scores, and two seconds on the body is gone.
        armed.OnDamage(Player, 0, armed.HP);
        Assert.Equal(PlayerState.Die, armed.State);
        Assert.Equal("1", TestGame.Text("FightUIMgr/console/goScored/Score1/txtScore"));
        Host.Wait(2.1f);
        Assert.False(armed.gameObject.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AClimbEndsStraightInTheUpperBodyIdle()
    {
        Fight();
        // A grabbable wall a metre in front of the player, then gone, as when it climbs over the top.
        var wall = new GameObject("Wall") { layer = LayerManager.Ground, tag = PlayerStateCheck.CanBeGrabbed };
        wall.transform.position = Player.JointComp.Body.trans.position + Player.JointComp.Root.trans.forward;
        wall.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(4, 4, 0.5f)) };
        Player.SetBalanceState(PlayerState.Climb);
        Host.Step(2);
        Assert.Equal("Climb", Player.AnimatorComp.Upper.CurState.Name);
        UnityEngine.Object.Destroy(wall);
        Host.Step(2);
        Assert.Equal(PlayerState.Balance, Player.State);
        Assert.Equal("UpperIdle", Player.AnimatorComp.Upper.CurState.Name);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AnimatorLayersMoveOnlyWhenTheirFlagsAllowIt()
    {
        var p = new AnimatorStateComponent.AnimatorParam();
        TransitionBase punch = new Transition_UpperIdle2Punch(null, null, p), grab = new Transition_UpperIdle2Catch(null, null, p),
            head = new Transition_UpperIdle2HeadAtk(null, null, p), kick = new Transition_UpperIdle2JumpKickAtk(null, null, p),
            sprint = new Transition_Run2FastRun(null, null, p), stop = new Transition_FastRun2Idle(null, null, p),
            toss = new Transition_Catching2Throw(null, null, p);
        bool[] Check() => new[] { punch, grab, head, kick, sprint, stop, toss }.Select(t => t.CheckCondition()).ToArray();
        Assert.Equal(new[] { false, false, false, false, false, true, false }, Check());
        p.HeadAtk = p.KickAtk = true;
        Assert.Equal(new[] { false, false, false, false, false, true, false }, Check());
        p.KickAtk = false;
        p.Catch = true;
        Assert.Equal(new[] { false, true, false, false, false, true, false }, Check());
        p.Punch = true;
        Assert.Equal(new[] { true, false, false, false, false, true, false }, Check());
        p.Move = true;
        Assert.Equal(new[] { true, false, false, false, false, true, false }, Check());
        p.FastMove = p.Catching = p.Throw = true;
        Assert.Equal(new[] { true, false, false, false, true, false, true }, Check());
    }
}
