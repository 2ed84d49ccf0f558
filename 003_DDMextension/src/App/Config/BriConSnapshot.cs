/*
 * Holds a brightness/contrast profile together with a start time.
 */
using System;
using DorreTia.Utility;

namespace App.Config
{
    class BriConSnapshot
    {
        public BriConProfile BriConProfile;
        public TimeSpan StartTime;        
    }
}
