using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperScrollView
{
    /// <summary>
    /// Manage the corners position of List View.
    /// </summary>
    public enum ItemCornerEnum
    {
        /// <summary>
        /// Values 0 to 3 follow declaration order, so reordering changes the corner each stored
        /// value means.
        /// </summary>
        LeftBottom,
        LeftTop,
        RightTop,
        RightBottom,
    }
}
