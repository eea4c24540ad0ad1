/*
 * Reads the prefix map file into a dictionary from pattern to display title, one comma-separated
 * pair per line, trimming both sides.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PackSizeEmailGenerator
{
    static class Prefixgeneration
    {
        internal static Dictionary<string, string> GeneratePrefixes(string inputFile)
        {
            Dictionary<string, string> retDictionary = new Dictionary<string, string>();
            string[] splitLines = File.ReadAllLines(inputFile);

            foreach (String line in splitLines)
            {
                string[] splitItems = line.Split(',');

                // Any line without exactly one comma, including a blank one, is reported and
                // skipped.
                if (splitItems.Length != 2)
                {
                    Console.WriteLine("Error.... line without comma seperated mapping in prefix");
                }
                else
                {
                    // Dictionary.Add throws if the same pattern appears twice.
                    retDictionary.Add(splitItems[0].Trim(), splitItems[1].Trim());
                }

            }

            return retDictionary;
        }
    }
}
