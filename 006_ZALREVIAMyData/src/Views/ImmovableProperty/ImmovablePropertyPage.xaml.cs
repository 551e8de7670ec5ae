namespace ZALREVIA.MyData.Src.Views.ImmovableProperty
{
    public partial class ImmovablePropertyPage : ContentPage
    {
        public ImmovablePropertyPage()
        {
            // Sets no BindingContext, so XAML bindings stay empty until one is assigned.
            InitializeComponent();
        }
    }
}
