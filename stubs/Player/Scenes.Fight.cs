// The host's scene table, the fight: the match screen of the boot scene's LoadingCanvas, the Fight scene
// (build index 1) with its UI, and the map scenes that SingletonManager adds to it, with their fighters.
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The maps under the Addressables label "Scene" (their names as the RankToUnLock table and the Dynamic atlas give them).</summary>
        public static readonly string[] ScoreMaps = { "L_Bridge", "L_Cannon", "L_Fan" };

        /// <summary>MainUI's part of the fight: the match screen's layout (Close hides Panel; the map wall wakes when goMatch first shows), the pre-fight pick window, the map thumbnails and the maps' label.</summary>
        static void SetupMatchScreen()
        {
            // This scene's own canvas (the one kept from the first load is found first).
            LoadingCanvas lc = System.Array.Find(Object.FindObjectsOfType<LoadingCanvas>(), c => c.gameObject.scene == SceneManager.GetActiveScene());
            Nest(lc.Panel.transform, lc.goWait, lc.txtGameTip, lc.goMatch);
            Nest(lc.goMatch.transform, lc.Waterfall, lc.goMatchStatus, lc.text, lc.txtPlayer, lc.txtCount);
            // The canvas starts hidden (SingletonManager shows its wait at boot; the copy a return to the lobby loads stays hidden).
            lc.Panel.SetActive(false);
            lc.adWait.SetActive(false);
            Nest(lc.adWait.transform, lc.txtAdWait);
            lc.goMatch.SetActive(false);
            lc.Guide.gameObject.SetActive(false);
            Engine.AddPlaceholderChild<WaterfallItem>(lc.Waterfall.scrollView.content, "WaterfallItem");
            lc.Waterfall.scrollView.itemTemplate = lc.Waterfall.scrollView.content.GetChild(0).gameObject;
            // The pre-fight pick window (buffs, weapons, the trial role): the item templates in the grid, each text on its part; it starts closed.
            WndAdConfirmationMono pick = Root<MgrMainUI>().wndAdConfirmationMono;
            Nest(pick.transGrid, pick.wndItemBuff, pick.wndItemWeapon);
            Nest(pick.goTitle.transform, pick.txtTitle);
            Nest(pick.btnClose.transform, pick.txtClose);
            Nest(pick.btnRandom.transform, pick.txtRandom);
            Nest(pick.goDesc.transform, pick.txtDesc);
            Nest(pick.goRole.transform, pick.txtRoleName, pick.txtRoleAttr);
            pick.gameObject.SetActive(false);
            // The chest window's buttons and countdown hold their texts (the tutorial writes the unlock time into the countdown button's second).
            WndGameChestMono chest = Root<MgrMainUI>().WndGameChestMono;
            Nest(chest.btnCountdown.transform, chest.txtCountdown, chest.txtCountdown2);
            Nest(chest.btnAdOpen.transform, chest.txtAdOpen);
            Nest(chest.goCountdowning.transform, chest.txtCountdowning);
            Nest(chest.btnLock.transform, chest.txtLock);
            Nest(chest.btnOpen.transform, chest.txtOpen);
            Nest(chest.btnShopOpen1.transform, chest.txtShopOpen1);
            Nest(chest.btnShopOpen2.transform, chest.txtShopOpen2);

            // The equip slots are images (the weapon-upgrade tutorial makes its copy of a slot catch the tap).
            foreach (Transform grid in new[] { Root<MgrMainUI>().WndEquipMono.gridEquips, Root<MgrMainUI>().WndEquipMono.gridWeapons })
                foreach (Transform slot in grid)
                    if (slot.GetComponents<Image>().Length == 0) slot.gameObject.AddComponent<Image>();

            Addressables.Labels["Scene"] = new List<string>(ScoreMaps);
            foreach (string map in ScoreMaps) SpriteLoader.Load("Dynamic", map);
        }

        /// <summary>The Fight scene: the panels' inner layout, the lists the code indexes, the camera's tag.</summary>
        static void SetupFight()
        {
            FightUIMgr ui = Root<FightUIMgr>();
            Panel_Console console = ui.console;
            console.scoreItems = Children<ScoreItem>(console.goScored.transform, "Score1", "Score2", "Score3", "Score4", "Score5", "Score6", "Score7", "Score8");
            Nest(console.goScored.transform, console.txtCountdown);
            Nest(console.goBreak.transform, console.imgBreak, console.btnBreak, console.maskBreak, console.txtBreak);

            Panel_Toutorial tutorial = ui.toutorial;
            tutorial.goSteps = Array(Children<Transform>(tutorial.transform, "StepMove", "StepAttack", "StepJumpKick", "StepThrow"), t => t.gameObject);
            Nest(tutorial.goTip.transform, tutorial.txtName, tutorial.txtStep);
            Nest(tutorial.btnSkip.transform, tutorial.txtSkip);

            ui.countDown.imgTime = Children<Image>(ui.countDown.transform, "Time1", "Time2", "Time3");
            foreach (Image img in ui.countDown.imgTime) img.gameObject.SetActive(false);

            Panel_Revive revive = ui.revive;
            Engine.AddPlaceholderChild<Image>(revive.btnRevive.transform, "imgAd");
            Nest(revive.btnRevive.transform, revive.txtRevive);
            Nest(revive.btnCancel.transform, revive.txtCancel);

            Panel_Result result = ui.result;
            Nest(result.goResult.transform, result.txtTitle, result.btnClose, result.btnAdsClose, result.txtResult, result.imgRank,
                result.tranStars, result.txtRank, result.txtReward, result.tranRewards, result.goRanking);
            Nest(result.goSimple.transform, result.txtSimpleResult);
            Nest(result.btnClose.transform, result.txtClose);
            Nest(result.btnAdsClose.transform, result.txtAdsClose);
            Nest(result.goRanking.transform, result.txtRanking1, result.txtRanking2, result.imgRanking);
            foreach (Transform star in Children<Transform>(result.tranStars, "Star1", "Star2", "Star3", "Star4", "Star5"))
                Engine.AddPlaceholderChild<Image>(star, "On");
            Unclaimed(Engine.AddPlaceholderChild<WndItemRewardMono>(result.tranRewards, "WndItemRewardMono"));

            ui.wndNewConfirmationMono.gameObject.SetActive(false);
            ui.wndNewHintMono.gameObject.SetActive(false);
            Root<GameCamera>().tag = "MainCamera";

            // An HP bar: the enemy's name bar, and the player's own bar with its power and weapon hits; a damage figure shows for a second.
            HpItem bar = Root<HpUIRoot>().ItemPrefab;
            Nest(bar.goEnemy.transform, bar.txtEnemy, bar.txtEnemy2, bar.imgHpEnemy);
            Nest(bar.goSelf.transform, bar.txtSelf, bar.imgHpSelf, bar.imgPower, bar.BulletObj);
            Nest(bar.BulletObj.transform, bar.BulletBar, bar.CellParent);
            Root<HpUIRoot>().ItemDamage.AnimTime = 1;

            // The stick and the buttons: a 200-wide base (the radii are shares of it), the thumb's image as fgImage (the kick
            // aims by it); the buttons' bases stay put and a button reports its release after a drag (skill buttons).
            JoystickManager joy = Root<JoystickManager>();
            foreach (Joystick j in new[] { joy.MoveJoy, joy.FightCommonBtn, joy.KickBtn, joy.CatchBtn, joy.ThrowBtn, joy.Atk2Btn })
            {
                j.bgImage.rectTransform.sizeDelta = new Vector2(200, 200);
                j.fgImage = j.thumbTransform.gameObject.AddComponent<Image>();
                if (j == joy.MoveJoy) continue;
                j.IsSkillBtn = true;
                j.ResetPos = Vector3.zero;
            }
        }

        /// <summary>A map: the config's values the code reads, and its fighters (8 on a score map, the player alone on a tutorial map).</summary>
        static void SetupMap()
        {
            SceneConfigBase config = Root<SceneConfigBase>();
            switch (config)
            {
                case Config_Guide guide:
                    guide.tarArea.SetActive(false);
                    Floor(guide.transform, 100);
                    break;
                case Config_Bridge bridge:
                    bridge.SafeAreaCenter_Ground = Children<Transform>(bridge.Ground, "SafeCenter1", "SafeCenter2");
                    bridge.SafeAreaCenter_Bridge = Children<Transform>(bridge.Drawbridge, "SafeCenter");
                    Floor(bridge.Ground, 60);
                    Floor(bridge.Drawbridge, 8);
                    break;
                case Config_Cannon cannon:
                    Floor(cannon.Ground, 60);
                    cannon.GameTime = 90;
                    cannon.PointCount = 4;
                    cannon.GetPathPoints();
                    // The cannon's values (invented: no scene file gives them): it turns, fires every 2 to 4 s and reloads in 1 s.
                    cannon.Cannon.RotationSpeed = 60;
                    cannon.Cannon.BulletSpeed = 10;
                    cannon.Cannon.FiringIntervalMin = 2;
                    cannon.Cannon.FiringIntervalMax = 4;
                    cannon.Cannon.ReloadTime = 1;
                    break;
                case Config_Fan fan:
                    fan.FanInterval = 10;
                    fan.DropTime = 20;
                    for (int i = 0; i < 5; i++)
                    {
                        Transform ground = Engine.AddPlaceholderChild<Transform>(fan.transform, "Ground" + (i + 1));
                        fan.Grounds.Add(new FanGround
                        {
                            Ground = ground, Fan = Engine.AddPlaceholderChild<Fan>(ground, "Fan"),
                            ClimbPoints = new List<ClimbPointConfig> { Engine.AddPlaceholderChild<ClimbPointConfig>(ground, "ClimbPoints") },
                            ThrowPoints = new List<ThrowPointConfig> { Engine.AddPlaceholderChild<ThrowPointConfig>(ground, "ThrowPoints") },
                            SafePoints = new List<Transform>(Children<Transform>(ground, "SafePoint")),
                        });
                        Floor(ground, 60);
                        fan.Grounds[i].Fan.Wind.SetActive(false);
                    }
                    break;
            }

            // The roles' models (the tutorials spawn their enemies from them through GamePool), and the map's fighters.
            GameObject[] models = Array(BaseRefDataSingleton<RefRoleList, RoleData>.Instance.refList.ToArray(), r => FighterPrefab(r.Model));
            int count = config is Config_Guide ? 1 : 8;
            List<PlayerCtrl> fighters = Root<PlayerManager>().PlayerList;
            for (int i = 0; i < count; i++)
            {
                GameObject go = Object.Instantiate(models[i % models.Length]);
                go.transform.position = Quaternion.Euler(0, 360f * i / count, 0) * new Vector3(0, 1, -6);
                fighters.Add(go.GetComponent<PlayerCtrl>());
            }
            fighters[0].IsRole = true;

            // The weapons the code loads by model (the items' and the trial weapons'), and a score map's weapons lying about.
            var rows = BaseRefDataSingleton<RefItemList, ItemData>.Instance.refList.FindAll(i => i.Type == ItemType.Weapon);
            foreach (string model in rows.ConvertAll(i => i.Model).Concat(BaseRefDataSingleton<RefAdsWeaponList, AdsWeaponData>.Instance.refList.ConvertAll(w => w.Model)).Distinct())
                WeaponPrefab(model);
            if (count > 1)
                for (int i = 0; i < MapWeapons.Length; i++)
                    Object.Instantiate(WeaponPrefab(MapWeapons[i]), new Vector3(2 * i - 2, 0.5f, 0), Quaternion.identity);

            // The fighters' config asset holds one AI tree per level.
            JointConfig cfg = Resources.Load<JointConfig>("ScriptableObjectData/JointConfig");
            if (cfg.Behaviors.Length == 0)
                cfg.Behaviors = Enumerable.Range(1, cfg.MaxAILevel).Select(i => (ExternalBehavior)Resources.Blank(typeof(ExternalBehavior), "AI_" + i)).ToArray();
        }

        /// <summary>The weapons that lie about on a score map: a one-hand, a two-hand and a ranged one, the finger and the spring gun.</summary>
        static readonly string[] MapWeapons = { "Wpon_Pan", "Wpon_Hammer", "Wpon_Gun", "Wpon_Finger", "Wpon_SpringGun" };

        /// <summary>The map's ground: a collider on the Ground layer, its top at the object's height.</summary>
        static void Floor(Transform ground, float size)
        {
            ground.gameObject.layer = LayerManager.Ground;
            ground.gameObject.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = new Bounds(new Vector3(0, -0.5f, 0), new Vector3(size, 1, size)) };
        }

        /// <summary>
        /// A weapon's prefab as its file holds it (built once into the blank asset): the weapon script with its hold (by the
        /// model: the long ones in two hands, the finger in a finger hold, the gun ranged with a bullet, the spring gun ranged with
        /// its bullet a part on a link), a body, the joint to the hand, the ground and hit colliders on the Weapon layer, and its
        /// hits (the trial-weapon table's count).
        /// </summary>
        static GameObject WeaponPrefab(string model)
        {
            GameObject prefab = Resources.Load<GameObject>(model);
            if (prefab.GetComponents<WponLogicBase>().Length > 0) return prefab;
            prefab.placeholder = false;
            prefab.layer = LayerManager.Weapon;
            prefab.AddComponent<Rigidbody>();
            ConfigurableJoint joint = prefab.AddComponent<ConfigurableJoint>();
            bool spring = model == "Wpon_SpringGun", ranged = spring || model == "Wpon_Gun", finger = model == "Wpon_Finger";
            bool twoHands = model == "Wpon_Hammer" || model == "Wpon_Bat" || model == "Wpon_Broom";
            WponLogicBase wpon;
            if (spring)
            {
                var gun = prefab.AddComponent<RangedWpon_SpringGun>();
                GameObject bullet = new GameObject("Bullet") { isAsset = true, layer = LayerManager.Weapon };
                GameObject link = new GameObject("Link") { isAsset = true, layer = LayerManager.Weapon };
                bullet.transform.SetParent(prefab.transform, false);
                link.transform.SetParent(prefab.transform, false);
                gun.Bullet = bullet.AddComponent<Bullet_SpringGun>();
                gun.Bullet.Weapon = gun;
                gun.ColliderBullet = bullet.AddComponent<MeshCollider>();
                gun.ColliderLink = link.AddComponent<MeshCollider>();
                gun.Joint = joint;
                wpon = gun;
            }
            else if (ranged)
            {
                var gun = prefab.AddComponent<RangedWponLogic>();
                GameObject bullet = new GameObject("Bullet") { isAsset = true, layer = LayerManager.Weapon };
                bullet.transform.SetParent(prefab.transform, false);
                bullet.SetActive(false);
                var shot = bullet.AddComponent<Bullet_Normal>();
                shot.Rigidbody = bullet.AddComponent<Rigidbody>();
                bullet.AddComponent<MeshCollider>();
                shot.Weapon = gun;
                shot.ShotForce = 30;
                shot.MaxDuration = 2;
                gun.Bullet = shot;
                gun.Joint = joint;
                wpon = gun;
            }
            else if (twoHands) wpon = prefab.AddComponent<WponLogic>();
            else if (finger) wpon = prefab.AddComponent<SHWponLogic_Finger>();
            else wpon = prefab.AddComponent<SHWponLogic>();
            if (wpon is WponLogic logic) logic.Joint = joint;
            wpon.EquipAnimType = ranged ? EquipAnim.Ranged : twoHands ? EquipAnim.TwoHands : finger ? EquipAnim.SingleHand_Finger : EquipAnim.SingleHand_Pan;
            GameObject hit = new GameObject("Hit") { isAsset = true, layer = LayerManager.Weapon };
            hit.transform.SetParent(prefab.transform, false);
            wpon.Colliders = new Collider[] { prefab.AddComponent<MeshCollider>(), hit.AddComponent<MeshCollider>() };
            if (wpon is RangedWpon_SpringGun springGun) springGun.ColliderBody = wpon.Colliders[1];
            AdsWeaponData row = BaseRefDataSingleton<RefAdsWeaponList, AdsWeaponData>.Instance.refList.Find(w => w.Model == model);
            wpon.HitCount = row != null ? row.HitCount : 5;
            return prefab;
        }

        static readonly int[] boneParents = { -1, 0, 1, 1, 3, 1, 5, 0, 7, 0, 9, 8, 10, 4, 6 };

        /// <summary>
        /// A role's model prefab as its file holds it (built once into the blank asset): PlayerCtrl and the behaviour tree on
        /// the top object, a ragdoll bone per JointName (ConfigurableJoint, Rigidbody, collider; on the Player layer, grabbable) nested as a skeleton, the
        /// pathing agent on Root, the hand, feet and head contacts, the centre-of-mass and mouth markers.
        /// </summary>
        static GameObject FighterPrefab(string model)
        {
            GameObject prefab = Resources.Load<GameObject>(model);
            if (prefab.GetComponents<PlayerCtrl>().Length > 0) return prefab;
            prefab.placeholder = false;
            PlayerCtrl ctrl = prefab.AddComponent<PlayerCtrl>();
            prefab.AddComponent<BehaviorDesigner.Runtime.BehaviorTree>();
            JointsComponent joints = ctrl.JointComp = new JointsComponent();
            ctrl.BalanceComp = new BalanceComponent();
            ctrl.PointerComp = new PointerComponent { KickP = new KickPointer() };
            ctrl.Renderers = new Renderer[0];
            var bones = new JointEntity[boneParents.Length];
            for (int i = 0; i < bones.Length; i++)
            {
                Transform bone = Part(i == 0 ? prefab.transform : bones[boneParents[i]].trans, ((JointName)i).ToString());
                bones[i] = new JointEntity { trans = bone, Joint = bone.gameObject.AddComponent<ConfigurableJoint>(), Rigid = bone.gameObject.AddComponent<Rigidbody>(), Col = bone.gameObject.AddComponent<MeshCollider>() };
                bone.gameObject.layer = LayerManager.Player;
                bone.tag = PlayerStateCheck.CanBeGrabbed;
                typeof(JointsComponent).GetField(((JointName)i).ToString()).SetValue(joints, bones[i]);
            }
            ctrl.AIPath = joints.Root.trans.gameObject.AddComponent<AIPathComponent>();
            joints.Hand_R_Contact = joints.Hand_R.trans.gameObject.AddComponent<PlayerHand>();
            joints.Hand_L_Contact = joints.Hand_L.trans.gameObject.AddComponent<PlayerHand>();
            joints.Hand_L_Contact.Left = true;
            joints.FeetContact = joints.Foot_R.trans.gameObject.AddComponent<PlayerFeet>();
            joints.Hand_R_Contact.Ctrl = joints.Hand_L_Contact.Ctrl = joints.FeetContact.Ctrl = joints.Head.trans.gameObject.AddComponent<PlayerHead>().Ctrl = ctrl;
            joints.COMP = Part(prefab.transform, "COMP");
            joints.MouthTrans = Part(joints.Head.trans, "Mouth");
            ctrl.PointerComp.KickP.Bow = Part(prefab.transform, "Bow").gameObject;
            ctrl.PointerComp.KickP.Bow.SetActive(false);
            return prefab;

            Transform Part(Transform parent, string name)
            {
                var go = new GameObject(name) { isAsset = true };
                go.transform.SetParent(parent, false);
                return go.transform;
            }
        }
    }
}
