using UnityEngine;

namespace SuperScrollView
{
    /// <summary>
    /// Define the arranging type of list item
    /// </summary>
    public enum ListItemArrangeType
    {
        /// <summary>
        /// Members carry implicit values 0 to 3 by order; Unity stores enum fields as integers, so
        /// reordering changes saved settings.
        /// </summary>
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft,
    }

    /// <summary>
    /// Define the snap status.
    /// </summary>
    public enum SnapStatus
    {
        /// <summary>
        /// There is no snap target been setted
        /// </summary>
        NoTargetSet = 0,
        /// <summary>
        /// The snap target has been setted,but not start moving yet.
        /// </summary>
        TargetHasSet = 1,
        /// <summary>
        /// The list view is moving to the target
        /// </summary>
        SnapMoving = 2,
        /// <summary>
        /// The list view has finished moving to the target
        /// </summary>
        SnapMoveFinish = 3,
    }
}
