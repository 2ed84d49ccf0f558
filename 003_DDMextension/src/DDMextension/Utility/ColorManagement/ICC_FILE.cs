/*
 * Plain data holder for one file entry: its file, VCP get and set strings, two hash strings and a
 * name.
 */
using System;

namespace DDMextension.Utility.ColorManagement
{
    public class ICC_FILE
    {
        public String File;
        public String[] VCPGet;
        public String[] VCPSet;
        public String MD5;
        public String SHA256;
        public String name;
    } // class ICC_FILE
} // namespace DDMextension.Utility.ColorManagement
