using System.Text.RegularExpressions;

namespace DorreTia.Utility
{
    /// <summary>
    /// Reads a model name such as "U4021QW": series letters ("U"), two digits of screen size
    /// (40), two digits of model year (21), then a suffix.
    /// </summary>
    public static class MonitorCategoryTable
    {
        private static readonly Regex ModelName = new Regex(@"^\s*([A-Za-z]+)(\d{2})(\d{2})");

        /// <summary>
        /// The functions of the menu launcher, by the name of each one's label (BasicUI's
        /// expanders: brightness/contrast, colour, display, Easy Arrange, gaming, KVM, audio).
        /// </summary>
        public static readonly string[] totalFuncs = { "lbBrightnessAndContrast", "Color", "Display", "EasyArrange", "Gaming", "KVM", "Audio" };

        /// <summary>
        /// The functions (indexes of totalFuncs) a model offers the menu launcher before the
        /// monitor's capabilities are checked: all of them.
        /// </summary>
        public static List<int> getTotalSupportFunc(string modelName)
        {
            return Enumerable.Range(0, totalFuncs.Length).ToList();
        }

        /// <summary>The menu launcher's default functions for a model: the first five of the table.</summary>
        public static List<int> getDefaultFuncOrder(string modelName)
        {
            return Enumerable.Range(0, Math.Min(5, totalFuncs.Length)).ToList();
        }

        /// <summary>
        /// The name the UI shows for a model: the maker's brand and the model ("Torritix U2723QE";
        /// MISC.GetNarratorModelName reads the model as the second word).
        /// </summary>
        public static string Getprefix(string modelName)
        {
            const string brand = "Torritix";
            modelName = (modelName ?? "").Trim();
            return modelName.StartsWith(brand + " ", StringComparison.OrdinalIgnoreCase) ? modelName : brand + " " + modelName;
        }

        /// <summary>The screen size in inches (the two digits after the series), 0 when the name has none.</summary>
        public static int GetScreenSize(string modelName)
        {
            Match match = ModelName.Match(modelName ?? "");
            return match.Success ? int.Parse(match.Groups[2].Value) : 0;
        }

        /// <summary>The letters after the size and year ("QE" of "U2723QE"), "" when the name has none.</summary>
        public static string GetModelType(string modelName)
        {
            Match match = ModelName.Match(modelName ?? "");
            return match.Success ? Regex.Match(modelName.Substring(match.Length), "^[A-Za-z]*").Value : "";
        }

        /// <summary>
        /// The series letters, or "" when the name has no series.
        /// </summary>
        public static string GetModelSeires(string modelName)
        {
            Match match = ModelName.Match(modelName ?? "");
            return match.Success ? match.Groups[1].Value : "";
        }

        /// <summary>
        /// The two-digit model year, or 0 when the name has none.
        /// </summary>
        public static int GetModelYear(string modelName)
        {
            Match match = ModelName.Match(modelName ?? "");
            return match.Success ? int.Parse(match.Groups[3].Value) : 0;
        }

        /// <summary>
        /// The model is of the UP series (brightness in nits, no contrast).
        /// </summary>
        public static bool IsUPSeries(string modelName)
        {
            return GetModelSeires(modelName).Equals("UP", StringComparison.OrdinalIgnoreCase);
        }
    }
}
