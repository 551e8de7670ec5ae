using System.Windows.Input;
using ZALREVIA.EAppointments.Model;

namespace ZALREVIA.EAppointments.Views.CustomViews;

/// <summary>
/// One service of the booking on the date step: its day (a tap opens the calendar), the day's
/// free slots and the slot chosen, which can be dropped again.
/// </summary>
public partial class ServiceAppointment : ContentView
{
    private ICommand _selectSlot;

    public ServiceAppointment()
    {
        InitializeComponent();
    }

    public ServiceModel Model
    {
        get => (ServiceModel)BindingContext;
        set => BindingContext = value;
    }

    /// <summary>
    /// Run with the tapped SlotsModel.
    /// </summary>
    public ICommand SelectSlot
    {
        get => _selectSlot;
        set
        {
            _selectSlot = value;
            OnPropertyChanged();
        }
    }
}
