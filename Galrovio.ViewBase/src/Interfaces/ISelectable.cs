using System;

namespace Braletor.Galrovio.UI.Interfaces
{
    //
    // 摘要:
    //     Represents a selectable object.
    internal interface ISelectable
    {
        bool CanSelect { get; set; }

        //
        // 摘要:
        //     Gets a value indicating whether the object is not selected.
        //
        // 返回结果:
        //     True if the object is not selected; otherwise, false.
        bool IsNotSelected { get; }


        /// <summary>
        /// IsNotSelected must stay the negation of this value, and every change here must raise
        /// SelectionChanged.
        /// </summary>
        bool IsSelected { get; set; }

        //
        // 摘要:
        //     Occurs when the value of the IsSelected property changes.
        event EventHandler SelectionChanged;
    }
}
