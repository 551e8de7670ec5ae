/*
 * Rejects guessable PINs: five identical characters in a row, five characters each one up or one
 * down from the last, equal first two pairs, or every three-character chunk equal.
 */
namespace ZALREVIA.Core.Helpers.Validation
{
    public static class PinValidationHelper
    {
        public static bool IsValid(string pin)
        {
            if (ContainsRepeatingCharacters(pin, 4))
                return false;

            if (ContainsConsecutiveDigits(pin, 4))
                return false;

            var groupsOf2 = pin.Chunk(2).Select(s => new string(s)).ToArray();

            // Compares only the first two pairs, so 1212xx fails while 1213xx passes; a PIN
            // shorter than three characters has a single pair and throws here.
            if (groupsOf2[0] == groupsOf2[1])
                return false;

            var groupsOf3 = pin.Chunk(3).Select(s => new string(s)).ToArray();
            // True when every chunk equals the first, as in 123123; a PIN of three or fewer
            // characters has one chunk and is always rejected.
            if (!groupsOf3.Any(a => a != groupsOf3[0]))
                return false;

            return true;
        }

        /// <summary>
        /// Counts equal neighbours in a row, so reaching the limit of 4 means five identical
        /// characters, as in 00000; empty input throws at input[0].
        /// </summary>
        private static bool ContainsRepeatingCharacters(string input, int repitionsLimit)
        {
            var i = 0;
            var previous = input[0];
            for (int j = 1; j < input.Length; j++)
            {
                var current = input[j];

                if (current == previous)
                {
                    i++;
                }
                else
                {
                    i = 0;
                }

                if (i >= repitionsLimit)
                {
                    return true;
                }

                previous = current;
            }

            return false;
        }

        /// <summary>
        /// i counts steps of +1 and j steps of -1, each resetting the other, so with a limit of 4,
        /// 12345 or 98765 is caught but 1234 is not.
        /// </summary>
        private static bool ContainsConsecutiveDigits(string input, int consecutivesLimit)
        {
            var i = 0;
            var j = 0;
            var previous = input[0];
            for (int k = 1; k < input.Length; k++)
            {
                var current = input[k];

                if (current == previous + 1)
                {
                    i++;
                    j = 0;
                }
                else if (current == previous - 1)
                {
                    j++;
                    i = 0;
                }
                else
                {
                    i = 0;
                    j = 0;
                }

                if (j >= consecutivesLimit || i >= consecutivesLimit)
                {
                    return true;
                }

                previous = current;
            }

            return false;
        }
    }
}
