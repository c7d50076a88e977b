using UnityEngine;

namespace SuperScrollView
{
    /// <summary>
    /// Define the positon and order of gird item arrrange.
    /// </summary>
    public enum GridItemArrangeType
    {
        /// <summary>
        /// The total layout looks like below:
        /// 1  3  5  7  9
        /// 2  4  6  8  10
        /// item 1 is the first item,it lies at the topleft position,and the order of item is horizontale from left to right
        /// </summary>
        TopLeftToBottomRight,

        /// <summary>
        /// The total layout looks like below:
        /// 2  4  6  8  10
        /// 1  3  5  7  9
        /// item 1 is the first item,it lies at the bottomleft position,and the order of item is horizontale from left to right
        /// </summary>
        BottomLeftToTopRight,


        /// <summary>
        /// The total layout looks like below:
        /// 5  3  1
        /// 10 8  6
        ///    7  6
        /// item 1 is the first item,it lies at the topright position,and the order of item is horizontale from right to left
        /// </summary>
        TopRightToBottomLeft,

        /// <summary>
        /// The total layout looks like below:
        /// 10  8  6  4  2
        ///    9  7  5  3  1
        /// item 1 is the first item,it lies at the bottomright position,and the order of item is horizontale from right to left
        /// </summary>
        BottomRightToTopLeft,

    }


    /// <summary>
    /// Define the type which grid view is fixed.
    /// </summary>
    public enum GridFixedType
    {
        /// <summary>
        /// The grid arranges item in a column and the count of column is SetFixedColumnOrRowCount
        /// </summary>
        ColumnCountFixed,
        /// <summary>
        /// The grid arranges item in a row and the count of row is SetFixedColumnOrRowCount
        /// </summary>
        RowCountFixed,
    }
}
