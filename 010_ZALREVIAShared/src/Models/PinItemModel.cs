/*
 * One PIN position whose TextItem glyph follows its boolean state. Writes through StateValue set
 * both. The constructor uses StateValue, so TextItem is filled from the start.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Shared.Models
{
    public partial class PinItemModel : ObservableObject
    {
        [ObservableProperty] private bool state;
        [ObservableProperty] private string textItem;

        public PinItemModel(bool state)
        {
            StateValue = state;
        }

        public bool StateValue
        {
            get => State;
            set
            {
                State = value;
                TextItem = State == false ? "\uf401" : "\uf21b";
            }
        }
    }
}
