using System.Globalization;

namespace DorreTia.Utility
{
    /// <summary>
    /// A preset Easy Arrange layout: its zones by number ("0", "1", ...), each "left,top,right,bottom"
    /// as fractions of the monitor's work area (e.g. "0.5,0,1,1").
    /// </summary>
    public class EADataObject
    {
        public Dictionary<string, string> EAData { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Writes the preset layouts ("H" landscape, "V" portrait, as EADataDictionary holds them)
        /// to "EA\EALayout.json" under the user's data folder.
        /// </summary>
        public static void CreateEALayoutFile()
        {
            try
            {
                string folder = Path.Combine(ProgramDataHandler.UserProfilePth, "EA");
                Directory.CreateDirectory(folder);
                var layouts = new Dictionary<string, Dictionary<string, EADataObject>> { ["H"] = EADataDictionary.EADataDic_H, ["V"] = EADataDictionary.EADataDic_V };
                File.WriteAllText(Path.Combine(folder, "EALayout.json"), System.Text.Json.JsonSerializer.Serialize(layouts));
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[EADataObject] CreateEALayoutFile: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Easy Arrange's preset layouts 1-49, for landscape (_H) and portrait (_V) monitors, keyed by
    /// layout number less one ("0" is layout 1). Layouts 1-4 have 2 zones, 5-13 have 3, 14-19 have 4,
    /// 20-28 have 5, 29-38 have 6 and 39-49 have 7, as the layout pages group them.
    /// </summary>
    public static class EADataDictionary
    {
        /// <summary>
        /// The presets as columns, left to right: "weight:rows", the column's share of the width
        /// and the number of equal zones it is split into from the top. A portrait layout is its
        /// landscape one turned on its diagonal (columns become rows).
        /// </summary>
        private static readonly string[] Columns =
        {
            "1:1 1:1", "2:1 1:1", "1:1 2:1", "1:2",
            "1:1 1:1 1:1", "1:1 1:2", "1:2 1:1", "1:3", "1:1 2:1 1:1", "2:1 1:2", "1:2 2:1", "2:1 1:1 1:1", "1:1 1:1 2:1",
            "1:2 1:2", "1:1 1:1 1:1 1:1", "1:1 1:3", "1:3 1:1", "1:1 2:1 1:2", "2:1 1:3",
            "1:1 1:1 1:1 1:1 1:1", "1:2 1:1 1:2", "2:1 1:2 1:2", "1:2 1:2 2:1", "1:2 1:3", "1:3 1:2", "1:1 1:4", "1:4 1:1", "1:1 2:1 1:3",
            "1:2 1:2 1:2", "1:3 1:3", "1:2 1:2 1:1 1:1", "1:1 1:1 1:2 1:2", "1:1 1:2 1:2 1:1", "1:2 1:1 1:1 1:2", "2:1 1:2 1:3", "1:3 1:2 2:1", "1:1 1:5", "1:5 1:1",
            "1:2 1:3 1:2", "1:3 1:1 1:3", "1:1 1:1 1:1 1:2 1:2", "1:2 1:2 1:1 1:1 1:1", "1:2 1:1 1:1 1:1 1:2", "1:3 1:4", "1:4 1:3", "1:1 1:3 1:3", "1:3 1:3 1:1", "2:1 1:3 1:3", "1:3 1:3 2:1",
        };

        public static Dictionary<string, EADataObject> EADataDic_H { get; } = Build(false);
        public static Dictionary<string, EADataObject> EADataDic_V { get; } = Build(true);

        private static Dictionary<string, EADataObject> Build(bool portrait)
        {
            Dictionary<string, EADataObject> layouts = new Dictionary<string, EADataObject>();
            for (int layout = 0; layout < Columns.Length; layout++)
            {
                string[][] columns = Array.ConvertAll(Columns[layout].Split(' '), c => c.Split(':'));
                double total = columns.Sum(c => double.Parse(c[0], CultureInfo.InvariantCulture));
                EADataObject data = new EADataObject();
                double left = 0;
                foreach (string[] column in columns)
                {
                    double right = left + double.Parse(column[0], CultureInfo.InvariantCulture) / total;
                    int rows = int.Parse(column[1], CultureInfo.InvariantCulture);
                    for (int row = 0; row < rows; row++)
                    {
                        double[] zone = { left, (double)row / rows, right, (double)(row + 1) / rows };
                        if (portrait)
                            zone = new[] { zone[1], zone[0], zone[3], zone[2] };
                        data.EAData[data.EAData.Count.ToString()] = string.Join(",", Array.ConvertAll(zone, v => Math.Round(v, 4).ToString(CultureInfo.InvariantCulture)));
                    }
                    left = right;
                }
                layouts[layout.ToString()] = data;
            }
            return layouts;
        }
    }
}
