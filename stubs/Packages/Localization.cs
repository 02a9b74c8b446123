// Stand-in for I2 Localization: terms are looked up in the language source, the project's
// Resources/I2Languages.csv (Term,English), which Resources.Load serves as a TextAsset.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            if (terms == null) terms = Read(Resources.Load<TextAsset>("I2Languages")?.text ?? "");
            return terms.TryGetValue(Term, out var text) ? text : null;
        }

        static Dictionary<string, string> Read(string csv)
        {
            var d = new Dictionary<string, string>();
            foreach (var line in csv.Split('\n'))
            {
                int comma = line.IndexOf(',');
                if (comma > 0) d[line.Substring(0, comma)] = line.Substring(comma + 1).Trim('\r').Trim('"').Replace("\\n", "\n");
            }
            return d;
        }
    }
}
