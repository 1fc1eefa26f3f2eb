// Stand-in for I2 Localization's ScriptLocalization (Inter Illusion): terms looked up in Localization.csv ("term,text" lines).
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private const string FileName = "Localization.csv";
        private static Dictionary<string, string> terms;

        /// <summary>
        /// Terms load once, on the first call, for a single language; I2 Localization instead
        /// translates into the current language.
        /// </summary>
        public static string Get(string Term)
        {
            if (terms == null)
            {
                terms = Load();
            }
            string text;
            return Term != null && terms.TryGetValue(Term, out text) ? text : Term;
        }

        private static Dictionary<string, string> Load()
        {
            var result = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, FileName);
            if (!File.Exists(path))
            {
                path = Path.Combine(Directory.GetCurrentDirectory(), FileName);
            }
            if (!File.Exists(path))
            {
                return result;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int comma = line.IndexOf(',');
                if (comma > 0)
                {
                    result[line.Substring(0, comma)] = line.Substring(comma + 1);
                }
            }
            return result;
        }
    }
}
