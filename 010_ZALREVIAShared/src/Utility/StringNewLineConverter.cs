/*
 * Binding converter that splits a space-separated string into lines. One word comes back unchanged
 * and two words always become two lines. For three or more, an integer parameter N puts a single
 * break after the Nth word; otherwise the text comes back unchanged.
 */
namespace ZALREVIA.Shared.Utility
{
    public class StringNewLineConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var content = (string)value ?? string.Empty;

            int wordsEachLine = -1;

            if (parameter != null)
            {
                // A non-numeric parameter makes int.Parse throw. With no parameter the value stays
                // -1, and 0 or -1 both leave three or more words unbroken.
                wordsEachLine = int.Parse(parameter.ToString() ?? "0");
            }

            var splittedStrings = content.Split(' ');
            var count = splittedStrings.Length;
            switch (count)
            {
                case 1:
                    return content;
                case 2:
                    return splittedStrings[0] + "\n" + splittedStrings[1];
                default:
                    var toReturn = string.Empty;

                    if (wordsEachLine != -1 && wordsEachLine != 0)
                    {
                        for (var i = 0; i < splittedStrings.Length; i++)
                        {
                            if (i == 0)
                            {
                                toReturn += splittedStrings[i];
                            }
                            else if (wordsEachLine - 1 == i)
                            {

                                // Only reachable when N is 2 or more, since index 0 always takes
                                // the first branch; for "a b c d e" with N of 3 the result is "a b
                                // c", a line break, then "d e".
                                toReturn += " " + splittedStrings[i] + "\n";
                            }
                            else
                            {
                                var lastIndexOfNewLine = toReturn.IndexOf("\n", StringComparison.Ordinal);
                                // The word right after the break is appended without a leading
                                // space; IndexOf finds the first and only break, so later words
                                // get spaces again.
                                if (lastIndexOfNewLine >= 0 && toReturn.Substring(lastIndexOfNewLine).Equals("\n"))
                                {
                                    toReturn += splittedStrings[i];
                                }
                                else
                                {
                                    toReturn += " " + splittedStrings[i];
                                }

                            }
                        }
                    }
                    else
                    {
                        toReturn = content;
                    }

                    return toReturn;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
