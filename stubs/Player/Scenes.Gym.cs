// The host's scene table, the gym GYM_n (loaded beside MainUI in idle mode): its equipment, queues and points.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void SetupGym()
        {
            FitnessManager gym = Root<FitnessManager>();
            Root<FitnessCamera>().OrthographicSize = 10;
            At(gym.BornTrans, 0, -8);
            gym.SaunterPoints = Children<Transform>(gym.transform, "Saunter1", "Saunter2", "Saunter3");
            At(gym.SaunterPoints[0], -6, -2); At(gym.SaunterPoints[1], 6, -2); At(gym.SaunterPoints[2], 0, 0);

            // The equipment, each on the slot (DecType) of its IdleDecorate rows; no model nor visitor until the game places one.
            var counter = Item<FitnessItem_Fixed>(gym, "Counter", "Counter", FitnessType.Fixed, -4, -6, "");
            var barbell = Item<FitnessItem_Barbell>(gym, "Barbell", "PC1", FitnessType.Barbell, 4, 2, "Lift");
            var sandBag = Item<FitnessItem>(gym, "SandBag", "Desk1", FitnessType.SandBag, -4, 2, "Punch|Kick");
            var treadmill = Item<FitnessItem>(gym, "Treadmill", "PC2", FitnessType.Treadmill, 8, 9, "Run");
            var vending = Item<FitnessItem>(gym, "VendingMachine", "Snacks", FitnessType.VendingMachine, -8, 9, "");
            var drinks = Item<FitnessItem_Other>(gym, "Drinks", "Drinks", FitnessType.Drink, 0, 6, "Drink");
            drinks.SeatBackup = Children<Transform>(drinks.transform, "Seat1", "Seat2");
            At(drinks.SeatBackup[0], -1, -1); At(drinks.SeatBackup[1], 1, -1);
            At(barbell.PutPoint, 0, 1);
            gym.FitnessList = new List<FitnessItemBase> { counter, barbell, sandBag, treadmill, vending, drinks };

            // The waiting lines, one per order type, each in front of its equipment.
            gym.SandBagOrderList = Line(gym, "SandBagOrderList", FitnessType.SandBag, -4, -1, sandBag);
            gym.DumbbellOrderList = Line(gym, "DumbbellOrderList", FitnessType.Barbell, 4, -1, barbell);
            gym.DrinkOrderList = Line(gym, "DrinkOrderList", FitnessType.Drink, 0, 3, drinks);
            gym.TreadmillOrderList = Line(gym, "TreadmillOrderList", FitnessType.Treadmill, 8, 6, treadmill);
            gym.LokerRoomOrderList = Line(gym, "LokerRoomOrderList", FitnessType.VendingMachine, -8, 6, vending);

            // The visitor model (loaded once a run): its path agent sits on the visitor's own object.
            var donkey = Resources.Load<GameObject>("Fit_Donkey");
            if (donkey.TryGetComponent(out FitnessPlayer _)) return;
            var agent = donkey.AddComponent<AINodePath>();
            var visitor = donkey.AddComponent<FitnessPlayer>();
            Object.DestroyImmediate(visitor.AIPath.gameObject);
            visitor.AIPath = agent;
        }

        static void At(Transform t, float x, float z) => t.localPosition = new Vector3(x, 0, z);

        static T Item<T>(FitnessManager gym, string name, string decType, FitnessType type, float x, float z, string anim) where T : FitnessItemBase
        {
            T item = Engine.AddPlaceholderChild<T>(gym.transform, name);
            item.DecType = decType;
            item.Type = type;
            item.PlayerAnimName = anim;
            At(item.transform, x, z);
            At(item.SeatTrans, 0, -1);
            Object.DestroyImmediate(item.Model);
            Object.DestroyImmediate(item.OrderPlayer.gameObject);
            item.Model = null;
            item.OrderPlayer = null;
            return item;
        }

        static WaitQueue Line(FitnessManager gym, string name, FitnessType type, float x, float z, params FitnessItem[] items)
        {
            WaitQueue line = Engine.AddPlaceholderChild<WaitQueue>(gym.transform, name);
            line.Type = type;
            At(line.transform, x, z);
            line.WaitList.AddRange(Children<Transform>(line.transform, "Wait1", "Wait2", "Wait3"));
            for (int i = 0; i < 3; i++) At(line.WaitList[i], 0, -i);
            line.FitnessList.AddRange(items);
            return line;
        }
    }
}
