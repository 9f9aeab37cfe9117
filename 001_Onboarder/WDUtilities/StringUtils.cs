using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace WDUtilities
{
    public static class StringUtils
    {
        /// <summary>
        /// The name itself when no existing user name matches it (ignoring case), else the name
        /// followed by the lowest number that makes it unique.
        /// </summary>
        public static string GetUniqueUsername(string name, List<string> existingUsernames)
        {
            HashSet<string> taken = new HashSet<string>(existingUsernames ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
            string unique = name;
            for (int i = 1; taken.Contains(unique); i++)
                unique = name + i.ToString(CultureInfo.InvariantCulture);
            return unique;
        }

        public static bool IsValidEmailAddress(string input)
        {
            return !String.IsNullOrEmpty(input) &&
                Regex.IsMatch(input, @"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)*\.[A-Za-z]{2,}$");
        }
    }
}
