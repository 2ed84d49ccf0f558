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
        /// The UP series (e.g. "UP2720Q"): brightness set as luminance in nits, no contrast.
        /// </summary>
        public static bool IsUPSeries(string modelName) => GetModelSeires(modelName) == "UP";
    }
}
