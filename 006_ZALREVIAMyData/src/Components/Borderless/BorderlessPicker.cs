/*
 * Subclasses Picker without adding any members, and its constructor is empty.
 */
using Microsoft.Maui.Controls;

namespace ZALREVIA.MyData.Src.Components.Borderless
{
    public class BorderlessPicker : Picker
    {
        #region Constructors

        public BorderlessPicker()
        {
        }

        #endregion
    }
}
