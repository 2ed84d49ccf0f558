/*
 * Asks the application to close by sending a message with Job set to 0 through the shared
 * app-to-app communication instance; IMisc lets callers substitute this behaviour.
 */
using System;
using DorreTia;

namespace DdmCommon.Utilities
{
    public interface IMisc
    {
        void CloseApp();
    }

    public class Misc : IMisc
    {
        public Misc()
        { }

        public void CloseApp()
        {
            var data = new DorreTia.Communication.CommunityDataStruct();
            data.AddVal("Job", Convert.ToByte(0)); //Stop
            DorreTia.Communication.ClassApp2AppCommunication.GetInstance().Send(data);
        }
    }
}
