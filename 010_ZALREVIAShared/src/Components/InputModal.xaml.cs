/*
 * Builds a popup that collects text input: it creates one TextInput for each dictionary in a list,
 * puts each in its own auto-height grid row, and returns a list of dictionaries when it closes.
 * The constructor sets up the grid rows before it adds any inputs. The positive button returns
 * each input's Tag and ValueText, followed by a Result true entry. The negative button returns
 * only Result false.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using ZALREVIA.Shared.Components.Enums;
using ZALREVIA.Shared.Utility;
using System.Windows.Input;

namespace ZALREVIA.Shared.Components;

public partial class InputModal : Popup
{
    public bool IsBackDirection { get; set; }
    public ModalVariation ModalVariation { get; set; }
    public ModalStyle ModalStyle { get; set; }
    public string Title { get; set; }
    public string PositiveButton { get; set; }
    public string NegativeButton { get; set; }

    /// <summary>
    /// Each dictionary in views configures one input, and any key it omits leaves that TextInput's
    /// default. The Currency and InputType values are cast directly, so they must hold a bool and a
    /// Keyboard.
    /// </summary>
    public InputModal(string title, List<Dictionary<InputModalVariation, object>> views, string positiveButton, string negativeButton, ModalVariation modalVariation, ModalStyle modalStyle, bool isBackDirection)
    {
        Title = title;
        PositiveButton = positiveButton;
        NegativeButton = negativeButton;
        ModalVariation = modalVariation;
        ModalStyle = modalStyle;
        IsBackDirection = isBackDirection;
        InitializeComponent();
        // Binding to itself gives the XAML access to Title, the button texts and the modal
        // settings.
        BindingContext = this;
        // The rows must exist before GridInputs.Add places input i in row i.
        InitGridSize(views.Count);

        for (var i = 0; i < views.Count; i++)
        {
            var view = views[i];
            var textInput = new TextInput();

            foreach (var viewData in view.Keys)
            {
                switch (viewData)
                {
                    case InputModalVariation.Tag:

                        textInput.Tag = view[viewData].ToString();
                        break;
                    case InputModalVariation.Title:

                        textInput.Label = view[viewData].ToString();
                        break;
                    case InputModalVariation.Value:

                        textInput.ValueText = view[viewData].ToString();
                        break;
                    case InputModalVariation.Currency:

                        textInput.ShowCurrency = (bool)view[viewData];
                        break;
                    case InputModalVariation.CurrencyValue:

                        textInput.CurrencyValue = view[viewData].ToString();
                        break;
                    case InputModalVariation.InputType:

                        textInput.InputType = (Keyboard)view[viewData];
                        break;
                    default:
                        // Result, or any key not handled above, throws here and stops
                        // construction.
                        throw new Exception($"Unknown InputModalVariation: {viewData}");
                }
            }

            GridInputs.Add(textInput, 0, i);
        }

    }

    void Negative_Clicked(object sender, EventArgs e)
    {
        // Callers get a single dictionary, so they can check Result without any input data.
        var result = new List<Dictionary<InputModalVariation, object>> { new Dictionary<InputModalVariation, object> { { InputModalVariation.Result, false } } };

        Close(result);
    }

    private void Positive_Clicked(object sender, EventArgs e)
    {
        var result = new List<Dictionary<InputModalVariation, object>>();
        foreach (var child in GridInputs.Children)
        {
            var viewResult = new Dictionary<InputModalVariation, object>();
            // Children come back in the order they were added, so result[i] matches views[i]. For
            // example, two inputs give three dictionaries, with Result last.
            var textInput = child as TextInput;
            viewResult.Add(InputModalVariation.Tag, textInput.Tag);
            viewResult.Add(InputModalVariation.Value, textInput.ValueText);
            result.Add(viewResult);
        }

        result.Add(new Dictionary<InputModalVariation, object> { { InputModalVariation.Result, true } });

        Close(result);
    }

    void InitGridSize(int viewCount)
    {
        // Clearing removes inputs from any earlier build, so the rows start empty.
        GridInputs.Clear();
        RowDefinitionCollection rows = new RowDefinitionCollection();
        GridInputs.RowDefinitions.Clear();

        for (var i = 0; i < viewCount; i++)
        {
            rows.Add(new RowDefinition { Height = GridLength.Auto });
        }

        GridInputs.RowDefinitions = rows;
        GridInputs.RowSpacing = 16;
    }
}
