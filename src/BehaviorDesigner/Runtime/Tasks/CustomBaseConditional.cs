namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Base of the project's conditional tasks; Ctrl is the fighter whose tree runs the task.
    /// </summary>
    public abstract class CustomBaseConditional : Conditional
    {
        protected PlayerCtrl Ctrl;

        public override void OnAwake()
        {
            Ctrl = gameObject.GetComponent<PlayerCtrl>();
        }
    }
}
