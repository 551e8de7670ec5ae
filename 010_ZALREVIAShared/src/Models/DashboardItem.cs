/*
 * Holds one dashboard tile: its image, name translation, navigation command, active flag and
 * notification count, plus two values derived from them for display.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Shared.Models
{
    public class DashboardItem: ObservableObject
    {

        public string Image { get; set; }
        public string NameTranslation { get; set; }
        public ICommand GoToCommand { get; set; }


        public bool IsActive { get; set; }
        
        /// <summary>
        /// An inactive tile is shown at a quarter opacity. An active one is fully opaque.
        /// </summary>
        public double ItemOpacity => IsActive ? 1 : 0.25;

        
        public int NotificationCount { get; set; }
        /// <summary>
        /// The badge shows only for a count of 1 or more, so zero or a negative count hides it.
        /// </summary>
        public bool ShowNotifications => NotificationCount > 0;




    }
}
