/*
 * Drives an on-screen PIN pad: a grid of digit buttons fills a row of dots, and once PinLength
 * digits are entered the PIN is checked by a synchronous or asynchronous validator. A valid PIN
 * raises the Success event and the SuccessEntered command with the PIN. An invalid one shakes the
 * view and raises Error and ErrorCommand. Either way, the entered digits and dots are then reset.
 * Delete and biometric handlers edit the PIN or hand off to the FingerAuthenticate command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.Views.CustomControls.Buttons;

namespace ZALREVIA.Shared.Views.CustomControls;

public partial class PinView : ContentView
{
    private const string EmptyCircleChar = "\uF401";
    private const string FilledCircleChar = "\uF21B";

    /// <summary>
    /// Digits entered so far; its length equals the number of filled dots.
    /// </summary>
    private string _pin = string.Empty;

    /// <summary>
    /// Entry i is on once the (i+1)th digit has been entered.
    /// </summary>
    public ObservableCollection<PinItemModel> PinDots { get; set; } = new ObservableCollection<PinItemModel>();

    public static readonly BindableProperty PinLengthProperty =
        BindableProperty.Create("PinLength", typeof(int), typeof(PinView), null, BindingMode.TwoWay);

    public static readonly BindableProperty SuccessEnteredProperty =
        BindableProperty.Create("SuccessEntered", typeof(ICommand), typeof(PinView), null, BindingMode.TwoWay);

    public static readonly BindableProperty FingerAuthenticateProperty =
        BindableProperty.Create("FingerAuthenticate", typeof(ICommand), typeof(PinView), null, BindingMode.TwoWay);

    public static readonly BindableProperty BiometricsAvailableProperty =
        BindableProperty.Create("BiometricsAvailable", typeof(bool), typeof(PinView), false, BindingMode.TwoWay);

    public static readonly BindableProperty ErrorCommandProperty =
        BindableProperty.Create("ErrorCommand", typeof(ICommand), typeof(PinView), null, BindingMode.TwoWay);

    public static readonly BindableProperty ValidatorProperty =
        BindableProperty.Create(
            nameof(Validator),
            typeof(Func<string, bool>),
            typeof(PinView),
            default(Func<string, bool>),
            BindingMode.TwoWay);

    public static readonly BindableProperty AsyncValidatorProperty =
        BindableProperty.Create(
            nameof(AsyncValidator),
            typeof(Func<string, Task<bool>>),
            typeof(PinView),
            default(Func<string, Task<bool>>),
            BindingMode.TwoWay);
    
    public event EventHandler<EventArgs> Success;
    public event EventHandler<EventArgs> Error;

    public int PinLength
    {
        get => (int)GetValue(PinLengthProperty);
        set => SetValue(PinLengthProperty, value);
    }

    public ICommand SuccessEntered
    {
        get => (ICommand)GetValue(SuccessEnteredProperty);
        set => SetValue(SuccessEnteredProperty, value);
    }

    public ICommand FingerAuthenticate
    {
        get => (ICommand)GetValue(FingerAuthenticateProperty);
        set => SetValue(FingerAuthenticateProperty, value);
    }

    public bool BiometricsAvailable
    {
        get => (bool)GetValue(BiometricsAvailableProperty);
        set => SetValue(BiometricsAvailableProperty, value);
    }

    public ICommand ErrorCommand
    {
        get => (ICommand)GetValue(ErrorCommandProperty);
        set => SetValue(ErrorCommandProperty, value);
    }

    public Func<string, bool> Validator
    {
        get => (Func<string, bool>)GetValue(ValidatorProperty);
        set => SetValue(ValidatorProperty, value);
    }
    
    public Func<string, Task<bool>> AsyncValidator
    {
        get => (Func<string, Task<bool>>)GetValue(AsyncValidatorProperty);
        set => SetValue(AsyncValidatorProperty, value);
    }

    public PinView()
    {
        InitializeComponent();
        GenerateKeyboard();
    }

    /// <summary>
    /// While a PIN is being validated, it stays at full length, so further taps return early until
    /// ClearPin runs.
    /// </summary>
    private async void PinButtonClicked(object sender, int digit)
    {
        if (_pin.Length >= PinLength)
            return;

        if (Validator == null && AsyncValidator == null)
            throw new ArgumentNullException("Validator", "is not set");

        _pin += digit;

        // The dot index is the new length minus one, so the third digit (for example "123") turns
        // on PinDots[2].
        PinDots[_pin.Length - 1].StateValue = true;

        if (_pin.Length == PinLength)
        {
            var isValid = false;

            // When both validators are set, the synchronous one is used and the async one is
            // ignored.
            if (Validator != null)
            {
                isValid = Validator(_pin);
            }
            else
            {
                isValid = await AsyncValidator(_pin);
            }

            await Task.Delay(10);

            if (isValid)
            {
                RaiseSuccess();
                // Clearing happens after raising, so handlers and the command still see the full
                // PIN.
                ClearPin();
            }
            else
            {
                RaiseError();
                ClearPin();
            }
        }
    }

    private void RaiseSuccess()
    {
        if (Success != null)
        {
            Success(this, EventArgs.Empty);
        }
        else
        {
            Logg.Log("Pin event success is null");
        }

        // The command receives the PIN as its parameter. If it is missing or CanExecute returns
        // false, the log line below runs.
        if (SuccessEntered != null && SuccessEntered.CanExecute(_pin))
        {
            SuccessEntered.Execute(_pin);
            return;
        }

        Logg.Log("Pin command is null");
    }

    private void RaiseError()
    {
        // Handlers are read into locals, so the values checked for null are the same ones invoked.
        var eCopy = Error;
        var cCopy = ErrorCommand;

        // The shake starts before handlers run; the command is passed null rather than the PIN.
        AnimateError();

        if (eCopy != null)
        {
            eCopy(this, EventArgs.Empty);
        }

        if (cCopy != null)
        {
            if (cCopy.CanExecute(null))
            {
                cCopy.Execute(null);
            }
        }
    }

    private void GenerateKeyboard()
    {
        // Digits 1 to 9 fill a 3x3 grid; for example, i = 4 gives row 1, column 1, label "5".
        for (var i = 0; i < 9; i++)
        {
            var row = i / 3;
            var col = i % 3;
            KeyboardGrid.Add(CreateButton((i + 1).ToString(), row, col));
        }

        // Zero sits alone in the middle column of a fourth row.
        KeyboardGrid.Add(CreateButton(0.ToString(), 3, 1));
        
        GeneratePinDotsCollection(6);
    }

    private PinButton CreateButton(string content, int row, int col)
    {
        var btn = new PinButton
        {
            Digit = content
        };

        Grid.SetRow(btn, row);
        Grid.SetColumn(btn, col);

        btn.HorizontalOptions = LayoutOptions.FillAndExpand;
        btn.VerticalOptions = LayoutOptions.FillAndExpand;
        // Each button reports its digit as an int to PinButtonClicked.
        btn.Clicked += PinButtonClicked;

        return btn;
    }

    private void AnimateError()
    {
        // Aborting first lets a new error restart the shake instead of overlapping a running one.
        this.AbortAnimation("shake");

        this.Animate("shake",
            (arg) =>
            {
                // Over 250 ms, arg runs from 0 to 1, so x covers 0 to 4π: two full swings of up to
                // 6 units. For example, arg 0.125 gives x = π/2 and TranslationX = 6.
                var x = arg * 4 * Math.PI;
                var sinValue = Math.Sin(x);
                TranslationX = 6 * sinValue;
            },
            64,
            250,
            Easing.Linear,
            (arg1, arg2) =>
            {
                // Resets the offset so the view ends at rest even if the last frame was not zero.
                TranslationX = 0;
            });
    }

    private void ClearPin()
    {
        for (var i = 0; i < PinDots.Count; i++)
            PinDots[i].StateValue = false;

        _pin = string.Empty;
    }

    private void RemoveLast(object sender, EventArgs e)
    {
        if (_pin.Length > 0)
        {
            // After removal, the new length is the index of the dot just vacated: "12" becomes "1"
            // and PinDots[1] turns off. An empty PIN is left unchanged.
            _pin = _pin.Remove(_pin.Length - 1);
            PinDots[_pin.Length].StateValue = false;
        }
    }

    private void AuthenticateWithBiometrics(object sender, EventArgs e)
    {
        // Does nothing when no command is bound; BiometricsAvailable is not checked here.
        FingerAuthenticate?.Execute(null);
    }

    private void GeneratePinDotsCollection(int length)
    {
        // Appends to the existing collection without clearing it first.
        for (var i = 0; i < length; i++)
        {
            PinDots.Add(new PinItemModel(false));
        }
    }
}
