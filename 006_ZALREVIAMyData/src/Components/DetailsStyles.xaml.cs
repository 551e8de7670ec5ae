/*
 * Loads the XAML resource dictionary of styles behind this class.
 */
namespace ZALREVIA.MyData.Src.Components;

public partial class DetailsStyles : ResourceDictionary
{
    public DetailsStyles()
    {
        InitializeComponent();
    }
}
