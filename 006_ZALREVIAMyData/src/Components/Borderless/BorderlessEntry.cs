/*
 * Subclasses Entry without adding any members, and its constructor is empty.
 */
using Microsoft.Maui.Controls;

namespace ZALREVIA.MyData.Src.Components.Borderless
{
    public class BorderlessEntry : Entry
    {
        #region Constructors

        public BorderlessEntry()
        {
        }

        #endregion
    }
}
