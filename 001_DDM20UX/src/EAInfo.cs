using DorreTia.Utility;

namespace DDM2._0_UX
{
    /// <summary>
    /// The layout previews of a folder (path: the program's EAlayoutImgHorizontal or
    /// EAlayoutImgVertical): EAImgPth[id] is preset id's "EA-{id}.png" (EAImgPth[0] the empty
    /// one), then the user's custom layouts' previews ("EA-{ID}.png" of the same folder under the
    /// user's data folder's "EA").
    /// </summary>
    public class EAInfo
    {
        public const int PresetCount = 49;

        public List<string> EAImgPth { get; } = new List<string>();

        public EAInfo(string path)
        {
            EAImgPth.Add(Path.Combine(path, "EA-Empty.png"));
            for (int id = 1; id <= PresetCount; id++)
                EAImgPth.Add(Path.Combine(path, $"EA-{id}.png"));
            string custom = Path.Combine(ProgramDataHandler.UserProfilePth, "EA", Path.GetFileName(path.TrimEnd('\\', '/')));
            foreach (CustLayout layout in DDMUserSettings.getCustLayouts())
                EAImgPth.Add(Path.Combine(custom, $"EA-{layout.ID}.png"));
        }
    }

    /// <summary>A layout as the profile pages list it: its id, its screen-reader text and its preview.</summary>
    public class CustomDataObject
    {
        public int LayoutID { get; set; }
        /// <summary>A preset's text key ("EALayout{id}", with "-Horizontal" or "-Vertical" added for the text); a custom layout's name.</summary>
        public string NarratorDescrption { get; set; }
        public string ImageLocation { get; set; }

        /// <summary>
        /// The layouts ids, in order, with their previews from ea (a custom layout's is the
        /// preview whose path names its id). The first commit has no preview of a chosen layout,
        /// so selected is shown as the others are.
        /// </summary>
        public static List<CustomDataObject> SetEARecentlyUse(EAInfo ea, List<int> ids, int selected)
        {
            return ids.Select(id => new CustomDataObject
            {
                LayoutID = id,
                NarratorDescrption = id <= EAInfo.PresetCount ? "EALayout" + id : "",
                ImageLocation = id <= EAInfo.PresetCount && id < ea.EAImgPth.Count ? ea.EAImgPth[id]
                    : ea.EAImgPth.FirstOrDefault(p => Path.GetFileNameWithoutExtension(p) == $"EA-{id}") ?? "",
            }).ToList();
        }
    }
}
