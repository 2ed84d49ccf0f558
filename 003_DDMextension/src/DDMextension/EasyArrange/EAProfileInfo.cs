/*
 * Describes one profile entry: the file and index it came from, and the program it names. That
 * program is either an executable with parameters or a UWP app given by AppUserModelID. It also
 * has two progress fields, done and processId. Callers can change all of these after construction.
 */
namespace DDMExtension.EasyArrange {

    public class EAProfileInfo {
        public string file { get; set; }
        public int index { get; set; }
        public bool done { get; set; }
        public string exePath { get; set; }
        public string processName { get; set; }
        public bool IsUWP { get; set; }
        public string AppUserModelID { get; set; }
        public int processId { get; set; }
        public string Name { get; set; }
        public string exeParam { get; set; }
        public bool ParamGetFromLnk { get; set; }

        /// <summary>
        /// appName goes into Name and isLnk into ParamGetFromLnk. done and processId take no
        /// arguments and always start at false and -1.
        /// </summary>
        public EAProfileInfo(int index, string file, string exePath, string processName, bool isUWP, string appUserModelID, string appName, string exeParam, bool isLnk) {
            this.index = index;
            this.file = file;
            this.done = false;
            this.exePath = exePath;
            this.processName = processName;
            this.IsUWP = isUWP;
            this.AppUserModelID = appUserModelID;
            this.processId = -1;
            this.Name = appName;
            this.exeParam = exeParam;
            this.ParamGetFromLnk = isLnk;
        }
    }
}
