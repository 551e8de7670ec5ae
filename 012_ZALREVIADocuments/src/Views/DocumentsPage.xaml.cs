/*
 * Code-behind for the Documents page: the constructor only loads its XAML.
 */
namespace ZALREVIA.Documents.Views;

public partial class DocumentsPage : ContentPage
{
    public DocumentsPage()
    {
        InitializeComponent();
    }
}
