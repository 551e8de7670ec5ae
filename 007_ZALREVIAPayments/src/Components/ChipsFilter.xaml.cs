/*
 * Shows a set of chip items and turns the user's selection changes into command calls. Consumers
 * bind the chip list, the selection mode, preselected items and a count-title flag through
 * bindable properties, all created as two-way. They also supply one of two commands. When the
 * selection changes, the handler reads the current SelectionMode to choose which command runs, so
 * the mode must match the command that was bound.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using ZALREVIA.Shared.Views.ModelComponents;

namespace ZALREVIA.Payments.Components;

public partial class ChipsFilter : ContentView
{
    /// <summary>
    /// The default is null, so ChipsItems returns null until a source is bound; two-way mode lets a
    /// new collection set here flow back to the source.
    /// </summary>
    public static readonly BindableProperty ChipsItemsProperty =
        BindableProperty.Create(nameof(ChipsItems), typeof(ObservableCollection<IChipsItemModel>), typeof(ChipsFilter), null,
            BindingMode.TwoWay);

    public ObservableCollection<IChipsItemModel> ChipsItems
    {
        get => (ObservableCollection<IChipsItemModel>)GetValue(ChipsItemsProperty);
        set => SetValue(ChipsItemsProperty, value);
    }

    /// <summary>
    /// Command run only when SelectionMode is Single.
    /// </summary>
    public static readonly BindableProperty ItemSelectedProperty =
        BindableProperty.Create(nameof(ItemSelected), typeof(ICommand), typeof(ChipsFilter), null,
            BindingMode.TwoWay);

    public ICommand ItemSelected
    {
        get => (ICommand)GetValue(ItemSelectedProperty);
        set => SetValue(ItemSelectedProperty, value);
    }

    /// <summary>
    /// Command run for every SelectionMode other than Single.
    /// </summary>
    public static readonly BindableProperty ItemsSelectedProperty =
        BindableProperty.Create(nameof(ItemsSelected), typeof(ICommand), typeof(ChipsFilter), null,
            BindingMode.TwoWay);


    public ICommand ItemsSelected
    {
        get => (ICommand)GetValue(ItemsSelectedProperty);
        set => SetValue(ItemsSelectedProperty, value);
    }

    public static readonly BindableProperty SelectionModeProperty =
        BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(ChipsFilter), null,
            BindingMode.TwoWay);

    public SelectionMode SelectionMode

    {
        get => (SelectionMode)GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    public static readonly BindableProperty ShowCountTitleProperty =
        BindableProperty.Create(nameof(ShowCountTitle), typeof(bool), typeof(ChipsFilter), null,
            BindingMode.TwoWay);

    public bool ShowCountTitle

    {
        get => (bool)GetValue(ShowCountTitleProperty);
        set => SetValue(ShowCountTitleProperty, value);
    }

    public static readonly BindableProperty PreselectedItemProperty =
        BindableProperty.Create(nameof(PreselectedItem), typeof(IChipsItemModel), typeof(ChipsFilter), null,
            BindingMode.TwoWay);

    public IChipsItemModel PreselectedItem

    {
        get => (IChipsItemModel)GetValue(PreselectedItemProperty);
        set => SetValue(PreselectedItemProperty, value);
    }

    public static readonly BindableProperty PreselectedItemsProperty =
        BindableProperty.Create(nameof(PreselectedItems), typeof(ObservableCollection<IChipsItemModel>), typeof(ChipsFilter), null,
            BindingMode.TwoWay);

    public ObservableCollection<IChipsItemModel> PreselectedItems

    {
        get => (ObservableCollection<IChipsItemModel>)GetValue(PreselectedItemsProperty);
        set => SetValue(PreselectedItemsProperty, value);
    }

    public ChipsFilter()
    {
        InitializeComponent();
    }

    /// <summary>
    /// In both modes the command receives the whole CurrentSelection list, not a single item, so a
    /// single-mode command gets a list holding one item.
    /// </summary>
    private void CollectionViewSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        var selection = e.CurrentSelection;

        if (SelectionMode == SelectionMode.Single)
        {
            // An empty selection, such as after a clear, runs neither command, so deselecting is
            // never reported to consumers.
            if (selection.Count > 0)
            {
                ItemSelected?.Execute(selection);
            }
        }
        else
        {
            if (selection.Count > 0)
            {
                // If no command is bound, the null-conditional call skips it silently.
                ItemsSelected?.Execute(selection);
            }
        }
    }
}
