/*
 * Behavior tree condition that succeeds while Ctrl.IsSafe is false and fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("Custom"), TaskDescription("在不安全区域")]
    public class InUnSafeArea : CustomBaseConditional
    {
        public override TaskStatus OnUpdate()
        {
            // Checked on each update, so the result follows the flag's current value.
            if (!Ctrl.IsSafe)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
