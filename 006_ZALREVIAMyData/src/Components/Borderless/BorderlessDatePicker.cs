/*
 * Subclasses DatePicker without adding any members, and its constructor is empty.
 */
using Microsoft.Maui.Controls;

namespace ZALREVIA.MyData.Src.Components.Borderless
{
    public class BorderlessDatePicker : DatePicker
    {
        #region Constructors

        public BorderlessDatePicker()
        {
        }

        #endregion
    }
}
