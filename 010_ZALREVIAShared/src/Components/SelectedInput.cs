/*
 * A reusable input view that shows a label, placeholder, selected text and required flag, all set
 * through bindable properties. Tapping it runs a generated relay command, which passes the tap on
 * to whatever command the host bound to ClickAction.
 */
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;

namespace ZALREVIA.Shared.Components;

public partial class SelectedInput : ContentView
{
	public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(SelectedInput), string.Empty);
	public string Label
	{
		get => (string)GetValue(LabelProperty);
		set => SetValue(LabelProperty, value);
	}

	public static readonly BindableProperty PlaceHolderProperty = BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(SelectedInput), string.Empty);
	public string PlaceHolder
	{
		get => (string)GetValue(PlaceHolderProperty);
		set => SetValue(PlaceHolderProperty, value);
	}

	public static readonly BindableProperty SelectedTextProperty = BindableProperty.Create(nameof(SelectedText), typeof(string), typeof(SelectedInput), string.Empty);
	public string SelectedText
	{
		get => (string)GetValue(SelectedTextProperty);
		set => SetValue(SelectedTextProperty, value);
	}

	/// <summary>
	/// Has no default value, so it stays null until a host binds a command.
	/// </summary>
	public static readonly BindableProperty ClickActionProperty = BindableProperty.Create(nameof(ClickAction), typeof(ICommand), typeof(TitleBar));
	public ICommand ClickAction
	{
		get => (ICommand)GetValue(ClickActionProperty);
		set => SetValue(ClickActionProperty, value);
	}

	/// <summary>
	/// Static, so one value is shared by every SelectedInput.
	/// </summary>
	public static bool HasError { get; set; } = false;

	public static readonly BindableProperty RequiredProperty = BindableProperty.Create(nameof(Required), typeof(bool), typeof(SelectedInput), false);
	public bool Required
	{
		get => (bool)GetValue(RequiredProperty);
		set => SetValue(RequiredProperty, value);
	}

	public SelectedInput()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The toolkit generates a TapActionCommand property from this method for the view's markup to
	/// bind to.
	/// </summary>
	[RelayCommand]
	void TapAction()
	{
		// If no command is bound, the tap does nothing. Otherwise the bound command runs with a
		// null parameter.
		ClickAction?.Execute(null);
	}
}
