/*
 * Proposes an unused name for a copy of a scheme. It gathers the existing names that start with
 * the original, splits each into a text prefix and trailing digits, sorts them by those digits and
 * continues the numbering of the highest one. If no similar names exist, the first candidate is
 * the original plus "_0". A final loop keeps incrementing the suffix until the name is absent from
 * the list, so the result never equals an existing entry.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Text.RegularExpressions;

namespace EldaTo
{
    public class SchemeNameHelper
    {
        private readonly IFileLogger m_logger;

        public SchemeNameHelper(IFileLogger logger)
        {
            m_logger = logger;
        }

        public string GetNewSchemeName(string schemeNameOrig, List<string> existingTemplates)
        {
            m_logger.LogInfo(MethodInfo.GetCurrentMethod(), "Enter method, schemeNameOrig = {0}, existingTemplates = {1}", schemeNameOrig, existingTemplates.ToString());
            // For example, with original "Plan" and existing ["Plan", "Plan_1", "Plan_3"], the
            // similar names "Plan_1" and "Plan_3" split into ("Plan_", "1") and ("Plan_", "3").
            // After sorting, the last one is ("Plan_", "3"), which gives "Plan_4".
            List<string> similarSchemes = this.FindSimilarSchemes(schemeNameOrig, existingTemplates);
            List<Tuple<string, string>> similarSplittedSchemes = new List<Tuple<string, string>>();
            foreach (string item in similarSchemes)
            {
                similarSplittedSchemes.Add(this.SplitSchemeName(item));
            }

            SplittedSchemeNameComparer comparer = new SplittedSchemeNameComparer();
            similarSplittedSchemes.Sort(comparer);

            int suffix = 0;
            string prefix = "";
            string newName = "";
            if (similarSplittedSchemes.Count > 0)
            {
                Tuple<string, string> itemGreatest = similarSplittedSchemes.Last();
                prefix = itemGreatest.Item1;
                int i;
                // If the greatest entry has no trailing digits, or digits too large for Int32,
                // suffix stays 0 and only its prefix is reused.
                if (Int32.TryParse(itemGreatest.Item2, out i))
                {
                    suffix = i + 1;
                }
            }
            else
            {
                prefix = schemeNameOrig + "_";
            }

            newName = prefix + suffix.ToString();

            // The chosen prefix plus suffix may already be taken, for example when the greatest
            // suffix came from a name with a different prefix.
            while (existingTemplates.Contains(newName))
            {
                suffix++;
                newName = prefix + suffix.ToString();
            }

            m_logger.LogInfo(MethodInfo.GetCurrentMethod(), "Exit method, return '{0}'", newName);
            return newName;
        }

        private List<string> FindSimilarSchemes(string schemeName, List<string> allSchemes)
        {
            List<string> similarSchemes = new List<string>();

            foreach (string item in allSchemes)
            {
                // The exact original is left out so it does not count as its own numbered copy,
                // and nulls on either side are skipped.
                if (schemeName != null && item != null && schemeName != item && item.IndexOf(schemeName) == 0)
                {
                    similarSchemes.Add(item);
                }
            }
            return similarSchemes;
        }

        private Tuple<string, string> SplitSchemeName(string schemeName)
        {
            string prefix = null;
            string digits = null;

            // The pattern matches one run of digits at the very end, so "Plan_12" becomes
            // ("Plan_", "12") and "Plan" becomes ("Plan", "").
            var matches = Regex.Matches(schemeName, @"\d+$", RegexOptions.IgnoreCase);
            if (matches.Count > 0)
            {
                digits = matches[matches.Count - 1].Value;
                prefix = schemeName.Substring(0, schemeName.Length - digits.Length);
            }
            else
            {
                prefix = schemeName;
                digits = "";
            }

            return new Tuple<string, string>(prefix, digits);
        }

        /// <summary>
        /// Orders entries only by their digit part and ignores the prefixes.
        /// </summary>
        private class SplittedSchemeNameComparer : IComparer<Tuple<string, string>>
        {
            public int Compare(Tuple<string, string> x, Tuple<string, string> y)
            {
                // Suffixes are compared as numbers, so "10" sorts after "9"; an empty suffix sorts
                // first as text. The loop at the end still skips any name already taken.
                int xNumber, yNumber;
                if (Int32.TryParse(x.Item2, out xNumber) && Int32.TryParse(y.Item2, out yNumber))
                {
                    return xNumber.CompareTo(yNumber);
                }
                return String.Compare(x.Item2, y.Item2);
            }
        }
    }
}
