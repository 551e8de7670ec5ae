/*
 * Renders a horizontal step indicator. Once the view gets a platform handler, it rebuilds the step
 * list from Steps and CurrentStep, gives the grid one equal-width column per item, and places a
 * StepView bound to each item. These calls run in that order because the columns and the views
 * both read the rebuilt list. A relay command forwards back taps to the bindable BackAction.
 */
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Components.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ZALREVIA.Shared.Components;

public partial class StepBar : ContentView
{
    public StepBar()
    {
        InitializeComponent();

        // Setup waits for a handler so that values set in XAML or by binding are already applied.
        // Each step clears before it rebuilds, so a repeated handler attach does not duplicate
        // items.
        this.HandlerChanged += (s, e) =>
        {
            if (Handler == null)
                return;

            InitStepList();
            InitGridSize();
            AddStepView();
        };
    }
    [RelayCommand]
    private void BackActionExecute()
    {
        // With no BackAction bound, the tap does nothing, and CanExecute is not consulted.
        BackAction?.Execute(null);
    }

    private static readonly BindableProperty ItemsProperty =
       BindableProperty.Create("Items", typeof(ObservableCollection<StepItem>), typeof(StepBar), new ObservableCollection<StepItem>(), BindingMode.TwoWay);
    ObservableCollection<StepItem> Items
    {
        get => (ObservableCollection<StepItem>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }


    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create("Title", typeof(string), typeof(StepBar), string.Empty, BindingMode.TwoWay);
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }


    public static readonly BindableProperty StepsProperty =
        BindableProperty.Create("Steps", typeof(int), typeof(StepBar), 1, BindingMode.TwoWay);
    public int Steps
    {
        get => (int)GetValue(StepsProperty);
        set => SetValue(StepsProperty, value);
    }


    public static readonly BindableProperty CurrentStepProperty =
        BindableProperty.Create("CurrentStep", typeof(int), typeof(StepBar), 1, BindingMode.TwoWay);
    public int CurrentStep
    {
        get => (int)GetValue(CurrentStepProperty);
        set => SetValue(CurrentStepProperty, value);
    }

    public static readonly BindableProperty BackActionProperty =
        BindableProperty.Create("BackAction", typeof(ICommand), typeof(StepBar), null, BindingMode.TwoWay);
    public ICommand BackAction
    {
        get => (ICommand)GetValue(BackActionProperty);
        set => SetValue(BackActionProperty, value);
    }

    private void InitStepList()
    {
        Items.Clear();

        // Steps are numbered from 1, and every step up to CurrentStep is selected. For example,
        // Steps 4 and CurrentStep 2 give items 1 to 4 with 1 and 2 selected. A Steps value of 0 or
        // less leaves the list empty.
        for (int i = 1; i <= Steps; i++)
        {
            Items.Add(new StepItem
            {
                StepNumber = i,
                IsSelected = i <= CurrentStep
            });
        }
    }
    private void InitGridSize()
    {
        var columnDef = new ColumnDefinitionCollection();
        GridSteps.ColumnDefinitions.Clear();
        for (int i = 0; i < Items.Count; i++)
        {
            columnDef.Add(new ColumnDefinition() { Width = GridLength.Star });
        }
        // Each star column takes an equal share of the width, with 8 units between columns.
        GridSteps.ColumnDefinitions = columnDef;
        GridSteps.ColumnSpacing = 8;
    }
    private void AddStepView()
    {
        GridSteps.Clear();
        for (int i = 0; i < Items.Count; i++)
        {
            // Item i goes into column i of row 0, matching the columns created above.
            GridSteps.Add(new StepView
            {
                Step = Items[i]
            }, i, 0);
        }
    }

    /// <summary>
    /// A step past the item count is rejected by writing the old value back. Otherwise only the
    /// matching item is marked selected. Earlier items keep their state, so moving backward
    /// deselects nothing.
    /// </summary>
    private static void PropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not StepBar stepBar ||
            newValue is not int newStep)
            return;

        if (newStep > stepBar.Items.Count)
        {
            stepBar.CurrentStep = (int)oldValue;
            return;
        }

        var step = stepBar.Items.FirstOrDefault(stp => stp.StepNumber == newStep);
        if (step != null)
        {
            step.IsSelected = true;
        }
    }
}
