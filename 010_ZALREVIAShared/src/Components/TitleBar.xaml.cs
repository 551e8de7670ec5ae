/*
 * A reusable title bar view with bindable title, subtitle, separator and back-action settings,
 * plus a list of views for its right-hand section. A page supplies a command through BackAction,
 * and the generated relay command forwards each back tap to that command.
 */
using System.Collections.Generic;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace ZALREVIA.Shared.Components;

public partial class TitleBar : ContentView
{
    /// <summary>
    /// No default value is given, so BackAction stays null until a page binds or sets it.
    /// </summary>
    public static readonly BindableProperty BackActionProperty = BindableProperty.Create(nameof(BackAction), typeof(ICommand), typeof(TitleBar));
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleBar), string.Empty);
    public static readonly BindableProperty SubTitleProperty = BindableProperty.Create(nameof(SubTitle), typeof(string), typeof(TitleBar), string.Empty);
    public static readonly BindableProperty SeparatorProperty = BindableProperty.Create(nameof(Separator), typeof(bool), typeof(TitleBar), false);
    public static readonly BindableProperty IsBackActionProperty = BindableProperty.Create(nameof(IsBackAction), typeof(bool), typeof(TitleBar), false);

    /// <summary>
    /// Returns the XAML grid's own Children list, so views added here go straight into that grid.
    /// </summary>
    public IList<IView> RightSectionContent => RightGridSectionContent.Children;

    public ICommand BackAction
    {
        get => (ICommand)GetValue(BackActionProperty);
        set => SetValue(BackActionProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string SubTitle
    {
        get => (string)GetValue(SubTitleProperty);
        set => SetValue(SubTitleProperty, value);
    }

    public bool Separator
    {
        get => (bool)GetValue(SeparatorProperty);
        set => SetValue(SeparatorProperty, value);
    }

    public bool IsBackAction
    {
        get => (bool)GetValue(IsBackActionProperty);
        set => SetValue(IsBackActionProperty, value);
    }

    public TitleBar()
    {
        // This must run before RightSectionContent is read, since it creates
        // RightGridSectionContent.
        InitializeComponent();
    }

    /// <summary>
    /// The toolkit generates a BackActionExecuteCommand property that wraps this method.
    /// </summary>
    [RelayCommand]
    private void BackActionExecute()
    {
        // If BackAction is null this does nothing; CanExecute is not checked before Execute.
        BackAction?.Execute(null);
    }
}
