namespace DorreTia.Utility
{
    public partial class DDMUserSettings
    {
        /// <summary>
        /// The most Easy Memory profiles a monitor keeps. No line of the first commit gives the
        /// number: 5 is written for this build.
        /// </summary>
        public static int getmaxProfile()
        {
            return 5;
        }

        /// <summary>
        /// The name of a stored profile in the user's list of profile names (the names the profile
        /// pages keep apart), in place of its former name (null for a new profile).
        /// </summary>
        public static void setProfileName(string formerName, int id, string name)
        {
            Change(s =>
            {
                s.Profiles ??= new List<EAProfile>();
                if (formerName != null)
                    s.Profiles.RemoveAll(p => p == null || p.Name == formerName);
                s.Profiles.Add(new EAProfile { ID = id, Name = name ?? "" });
            });
        }
    }
}
