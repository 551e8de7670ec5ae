/*
 * Checks a PIN against weak-pattern rules and returns the translated message for the first rule it
 * breaks, or an empty string when it passes. The rules run in order: runs of identical characters,
 * runs of consecutive digits, equal first two pairs, then all three-character groups being equal.
 */
using System.Linq;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.Shared.Utility.Validation
{
    public static class PinValidationHelper
    {
        public static string IsValid(string pin)
        {
            // The limit counts repeats after the first character, so "1111" is rejected while
            // "1110" passes.
            if (ContainsRepeatingCharacters(pin, 3))
            {
                return Translations.PinShouldNotContainRepetitions;
            }

            // "1234" and "4321" are rejected; "123" and a direction change such as "1210" pass.
            if (ContainsConsecutiveDigits(pin, 3))
            {
                return Translations.PinShouldNotContainConsecutiveDigits;
            }

            // Index 1 needs at least two pairs, so a one- or two-character PIN throws here; "1212"
            // is rejected.
            var groupsOf2 = pin.Chunk(2).Select(s => new string(s)).ToArray();

            if (groupsOf2[0] == groupsOf2[1])
            {
                return Translations.PinShouldNotContainRepeatingGroups;
            }

            var groupsOf3 = pin.Chunk(3).Select(s => new string(s)).ToArray();

            // Rejects when every group equals the first, as in "123123"; a single group, as for a
            // three-character PIN, is rejected too.
            if (!groupsOf3.Any(a => a != groupsOf3[0]))
            {
                return Translations.PinShouldNotContainRepeatingGroups;
            }

            return string.Empty;
        }

        private static bool ContainsRepeatingCharacters(string input, int repitionsLimit)
        {
            var repetitions = 0;
            var firstCharacter = input[0];

            for (var i = 1; i < input.Length; i++)
            {
                if (input[i] == firstCharacter)
                {
                    repetitions++;
                }
                else
                {
                    repetitions = 0;
                }

                if (repetitions >= repitionsLimit)
                {
                    return true;
                }

                firstCharacter = input[i];
            }

            return false;
        }

        private static bool ContainsConsecutiveDigits(string input, int consecutivesLimit)
        {
            var consecutivesAhead = 0;
            var consecutivesBehind = 0;
            var firstDigit = input[0];

            for (var i = 1; i < input.Length; i++)
            {
                // Compares character codes, so a step of one up or down counts; any other
                // character resets both counts, and a step in the opposite direction resets the
                // other count.
                if (input[i] == firstDigit + 1)
                {
                    consecutivesAhead++;
                    consecutivesBehind = 0;
                }
                else if (input[i] == firstDigit - 1)
                {
                    consecutivesBehind++;
                    consecutivesAhead = 0;
                }
                else
                {
                    consecutivesAhead = 0;
                    consecutivesBehind = 0;
                }

                if (consecutivesBehind >= consecutivesLimit || consecutivesAhead >= consecutivesLimit)
                {
                    return true;
                }

                firstDigit = input[i];
            }

            return false;
        }
    }
}
