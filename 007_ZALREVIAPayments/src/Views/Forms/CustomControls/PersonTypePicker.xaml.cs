/*
 * Shows a form choice between person type 1 (natural) and 2 (juridical), starting from a stored
 * preference and reporting the pick as a Prop. Each choice goes through HandleTap, which records
 * the number, toggles checkmarks, recolors both borders from app resources and fades the chosen
 * option in. GetProp copies field metadata from the Prop property, so Prop must be set before it
 * is called.
 */
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Views.Forms.Interfaces;

namespace ZALREVIA.Payments.Views.Forms.CustomControls
{
    public partial class PersonTypePicker : ContentView, FormField
    {
        private const string SelectedRoleJuridicalKey = "selected_role_juridical";
        private const int NaturalPersonType = 1;
        private const int JuridicalPersonType = 2;

        public int Person { get; set; }
        public ShortProp Prop { get; set; }
        public string Value { get; set; }

        public PersonTypePicker()
        {
            InitializeComponent();

            // Preferences.Get returns the false default when the key was never stored, so a first
            // launch starts on natural person (1).
            bool isLegal = Preferences.Get(SelectedRoleJuridicalKey, false);
            Person = isLegal ? JuridicalPersonType : NaturalPersonType;

            // Runs the tap logic once so the initial visuals match the stored choice.
            HandleTap(Person);

            if (Value != null)
            {
                Person = int.Parse(Value);
            }
        }

        private void LegalTapped(object sender, EventArgs e)
        {
            HandleTap(JuridicalPersonType);
        }

        private void IndividualTapped(object sender, EventArgs e)
        {
            HandleTap(NaturalPersonType);
        }

        public void HandleTap(int personType)
        {
            Person = personType;

            LegalCheckmark.IsVisible = personType == JuridicalPersonType;
            IndividualCheckmark.IsVisible = personType == NaturalPersonType;

            // Any value other than 1 takes this else branch; for example, 3 hides both checkmarks
            // yet styles the legal border as chosen.
            if (personType == NaturalPersonType)
            {
                UpdateCheckmark(IndividualBorder, LegalBorder);
                AnimateCheckmark(IndividualCheckmark, IndividualBorder);
            }
            else
            {
                UpdateCheckmark(LegalBorder, IndividualBorder);
                AnimateCheckmark(LegalCheckmark, LegalBorder);
            }
        }

        private void UpdateCheckmark(Border checkedBorder, Border uncheckedBorder)
        {
            var isDark = Application.Current.RequestedTheme == AppTheme.Dark;

            // A missing resource key skips the assignment, leaving that border's earlier color.
            if (Application.Current.Resources.TryGetValue(isDark ? "HumanBlack" : "HumanWhite", out var checkedColor))
            {
                // The cast throws if the resource is not a Color.
                var color = (Color)checkedColor;
                checkedBorder.Stroke = color;
                checkedBorder.BackgroundColor = color;
            }

            if (Application.Current.Resources.TryGetValue(isDark ? "LGray2" : "LGray2", out var uncheckedStroke))
            {
                var color = (Color)uncheckedStroke;
                uncheckedBorder.Stroke = color;
            }

            if (Application.Current.Resources.TryGetValue(isDark ? "HumanWhite" : "PayGreen3Dark", out var uncheckedBg))
            {
                var color = (Color)uncheckedBg;
                uncheckedBorder.BackgroundColor = color;
            }
        }

        private void AnimateCheckmark(Image checkmark, Border border)
        {
            Utils.Animations.FadeIn(checkmark, 250);
            Utils.Animations.FadeIn(border, 250);
        }

        public Prop GetProp()
        {
            // Value becomes "1" or "2" after a tap; a null Prop throws here.
            return new Prop
            {
                Type = Prop.FieldType,
                Value = Person.ToString(),
                Name = Prop.FieldName,
                DisplayName = Prop.DisplayName,
                Id = Prop.FieldId,
                PropId = Prop.PropId
            };
        }


        /// <summary>
        /// Explicit implementations, reachable only through a FormField reference; both always
        /// pass.
        /// </summary>
        bool FormField.ValidateField()
        {
            return true;
        }

        bool FormField.ValidateWithoutErrorField()
        {
            return true;
        }
    }
}
