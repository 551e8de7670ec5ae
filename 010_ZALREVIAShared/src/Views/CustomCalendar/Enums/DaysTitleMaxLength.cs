/*
 * Lists how many characters a day title may show, from one to three.
 */
namespace ZALREVIA.Shared.Views.CustomCalendar.Enums
{
    public enum DaysTitleMaxLength
    {
        OneChar = 1,
        TwoChars = 2,
        ThreeChars = 3
    }
}
