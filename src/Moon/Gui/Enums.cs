/*
 * Declares GUI enums for rotation axis, aspect mode, and horizontal and vertical alignment, all
 * numbered explicitly from zero.
 */
using UnityEngine;

namespace Moon.Gui
{
    public enum AroundAxis
    {
        AxisX = 0,
        AxisY = 1,
        AxisZ = 2
    };

    public enum RegionMode
    {
        FreeAspect = 0,
        LockAspect = 1,
    }

    public enum HAlign
    {
        Left = 0,
        Center = 1,
        Right = 2,
        /// <summary>
        /// Both alignment enums give Relative the value 3, after their three fixed positions.
        /// </summary>
        Relative = 3,
    }

    public enum VAlign
    {
        Top = 0,
        Middle = 1,
        Bottom = 2,
        Relative = 3,
    }
}
