/*
 * Holds an AppX app's name, path and AppUserModelID as settable properties, filled by the
 * constructor without any checks or derived values.
 */
namespace DDMExtension.EasyArrange
{
    class AppXAppInfo
    {
        public string appName { get; set; }
        public string appPath { get; set; }
        public string appUserModelID { get; set; }
        public AppXAppInfo(string appName, string appPath, string appUserModelID)
        {
            this.appName = appName;
            this.appPath = appPath;
            this.appUserModelID = appUserModelID;
        }
    }
}
