using System;
using System.Collections.Generic;


namespace PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared
{
    /// <summary>
    /// Splits profile property strings by separator symbols
    /// </summary>
    public static class ProfileParser
    {
        public static readonly string SemiColon = ";";
        public static readonly string Colon = ":";
        public static readonly string Comma = ",";

        /// <summary>
        /// This shared static buffer holds the last split. Concurrent calls to Parse from different
        /// threads can overwrite each other's result.
        /// </summary>
        private static string[] MultiProperties;


        /// <summary>
        /// Parse a given string by the given symbol
        /// </summary>
        /// <param name="symbol">The given symbol</param>
        /// <param name="profileString">The string to be parsed</param>
        /// <returns>List of each segments</returns>
        internal static List<string> Parse(string symbol, string profileString)
        {
            List<string> multiProperties = new List<string>();

            // Any symbol other than the three separators gives an empty list, with no error.
            if (symbol == SemiColon || symbol == Colon || symbol == Comma)
            {
                UpdateMultiProperties(symbol, profileString);

                for (int i = 0; i < MultiProperties.Length; i++)
                {
                    // Empty segments are dropped, so ";;" and a trailing separator add no entries.
                    // Blank values are lost rather than kept as empty strings.
                    if (!MultiProperties[i].Equals(""))
                    {
                        multiProperties.Add(MultiProperties[i]);
                    }
                }
            }

            return multiProperties;
        }

        /// <summary>
        /// Update temporary parsed parameters value: MultiProperties
        /// </summary>
        /// <param name="symbol">The separator symbol</param>
        /// <param name="profileString">The string to be parsed</param>
        private static void UpdateMultiProperties(string symbol, string profileString)
        {
            char[] separators = symbol.ToCharArray();
            int count = 0;

            while (true)
            {
                // Each pass raises the split limit by one until it goes past the number of parts.
                // The last pass equals a full split, e.g. "a;b" runs with counts 0 through 3. A
                // null input makes Split throw, which the TryParse callers catch.
                MultiProperties = profileString.Split(separators, count);

                if (count > MultiProperties.Length)
                {
                    break;
                }

                count++;
            }
        }
    }
}
