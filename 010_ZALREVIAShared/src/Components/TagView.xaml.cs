/*
 * Declares four bindable properties on a content view: an image, a text, a state and a type. Each
 * plain property reads and writes the bindable store through GetValue and SetValue, so values from
 * markup, code or bindings land in one place.
 */
using ZALREVIA.Shared.Components.Enums;

namespace ZALREVIA.Shared.Components;

public partial class TagView : ContentView
{
	public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

	public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

	public TagState State { get => (TagState)GetValue(StateProperty); set => SetValue(StateProperty, value); }

	public TagType Type { get => (TagType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }

	/// <summary>
	/// No default is passed, so Source starts null. All four properties bind two-way by default, so
	/// changes made on the view flow back to a bound source.
	/// </summary>
	public static readonly BindableProperty SourceProperty = BindableProperty.Create
		(
		"Source",
		typeof(ImageSource),
		typeof(TagView),
		defaultBindingMode: BindingMode.TwoWay
		);
	public static readonly BindableProperty TextProperty = BindableProperty.Create
		(
		"Text",
		typeof(string),
		typeof(TagView),
		string.Empty,
		defaultBindingMode: BindingMode.TwoWay
		);
	/// <summary>
	/// A tag that never sets State reads Accent, and Type reads Strong.
	/// </summary>
	public static readonly BindableProperty StateProperty = BindableProperty.Create
		(
		"State",
		typeof(TagState),
		typeof(TagView),
		TagState.Accent,
		defaultBindingMode: BindingMode.TwoWay
		);
	public static readonly BindableProperty TypeProperty = BindableProperty.Create
		(
		"Type",
		typeof(TagType),
		typeof(TagView),
		TagType.Strong,
		defaultBindingMode: BindingMode.TwoWay
		);
}
