using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using System.Runtime.CompilerServices;

namespace ZALREVIA.Shared.Views.CustomCalendar
{
	public partial class Calendar : ContentView
	{

        /// <summary>
        /// Paired with Calendar.xaml, which binds the day grid's properties to this control.
        /// </summary>
        public Calendar()
        {
            // Must run before any access to named elements such as monthDaysView.
            this.InitializeComponent();
        }

        public bool ModelChanged { get; set; }
    }
}
