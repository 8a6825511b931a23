using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Gear
{
    /// <summary>
    /// Reads the strings of a library from plain text files "baseName[.culture].txt" (one
    /// "name=value" a line) in a resource folder, for the current UI culture, falling back to its
    /// parent culture and then to the neutral file.
    /// </summary>
    public class GicLibResourceManager
    {
        private readonly Dictionary<string, string> m_Strings;

        public GicLibResourceManager(string baseName, string resDir, bool ignoreCase)
        {
            m_Strings = new Dictionary<string, string>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);

            // Neutral strings first, then the more specific cultures override them
            var files = new List<string>();
            files.Add(baseName + ".txt");
            CultureInfo culture = CultureInfo.CurrentUICulture;
            if (!culture.IsNeutralCulture && culture.Parent.Name != "")
                files.Add(baseName + "." + culture.Parent.Name + ".txt");
            if (culture.Name != "")
                files.Add(baseName + "." + culture.Name + ".txt");

            foreach (string file in files)
            {
                string path = Path.Combine(resDir, file);
                if (!File.Exists(path))
                    continue;
                foreach (string line in File.ReadAllLines(path))
                {
                    int pos = line.IndexOf('=');
                    if (pos > 0 && !line.StartsWith("#"))
                        m_Strings[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                }
            }
        }

        /// <summary>
        /// The string of that name; a name without a string gives the name itself.
        /// </summary>
        public string GetString(string name)
        {
            string value;
            return m_Strings.TryGetValue(name, out value) ? value : name;
        }

        /// <summary>
        /// Culture name for a country code: "DE" gives "de-DE", "US" "en-US"; the culture whose
        /// language has the country's code comes first, then English, then the first by name. An
        /// empty or unknown code gives the fallback.
        /// </summary>
        public static string GetLanguageFromCountry(string country, string fallback)
        {
            if (string.IsNullOrEmpty(country))
                return fallback;
            country = country.Trim().ToUpperInvariant();

            var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Where(c => c.Name.EndsWith("-" + country, StringComparison.OrdinalIgnoreCase))
                .OrderBy(c => c.Name, StringComparer.Ordinal)
                .ToList();
            if (cultures.Count == 0)
                return fallback;

            CultureInfo found = cultures.FirstOrDefault(c => c.TwoLetterISOLanguageName == country.ToLowerInvariant())
                ?? cultures.FirstOrDefault(c => c.TwoLetterISOLanguageName == "en")
                ?? cultures[0];
            return found.Name;
        }
    }
}
