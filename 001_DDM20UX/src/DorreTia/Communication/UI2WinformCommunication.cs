/*
 * Keeps one shared instance, created on first request, that packs key/value pairs into a
 * CommunityDataStruct and passes it synchronously to DDMHandler's SendRequest2DLL, returning the
 * reply. DisConnect clears that shared instance, so the next GetInstance builds a new one. If the
 * send throws, the exception is logged and an empty reply struct is returned instead. The receive
 * and service-closed handlers pass their calls on to subscribers and log any exception those
 * raise.
 */
using DorreTia.Data;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Interop;
using static DorreTia.Communication.UI2WinformCommunication;

namespace DorreTia.Communication
{
    public class UI2WinformCommunication
    {
        private static UI2WinformCommunication INSTANCE;
        public bool ConnectStatus { get; private set; } = false;

        public UI2WinformCommunication()
        {
        }
        /// <summary>
        /// Always returns null. Code that still holds the old instance can keep using it, while the
        /// next GetInstance call creates a separate object.
        /// </summary>
        public static UI2WinformCommunication DisConnect()
        {
            INSTANCE = null;
            return INSTANCE;
        }

        //Singleton instance of this Communication
        public static UI2WinformCommunication GetInstance()
        {
            // Created on the first call. Later calls return the same object until DisConnect
            // clears it.
            if (INSTANCE == null)
            {
                INSTANCE = new UI2WinformCommunication();
            }
            return INSTANCE;
        }

        /// <summary>
        /// SendData is passed by ref so that a dictionary created here, when Value is null, ends up
        /// in the caller's variable. Adding a key that is already present makes Add throw.
        /// </summary>
        public void DataPackage(string key, object val, ref CommunityDataStruct SendData)
        {
            if (SendData.Value == null) SendData.Value = new Dictionary<string, object>();
            SendData.Value.Add(key, val);
        }

        public CommunityDataStruct Send(CommunityDataStruct SendData) {
            // reVal starts as a default struct, so a failed send still gives the caller a value in
            // place of the handler's reply.
            CommunityDataStruct reVal = new CommunityDataStruct();
            try {
                return reVal = DDMExtension.DDMHandler.DDMHandler.GetInstance().SendRequest2DLL(SendData);
            } catch (Exception ex) {
                Logger.LogLine(LogLevel.Log_Always, "Send Exception:" + ex.ToString());
                return reVal;
            }
        }

        public event RecvDataHandler RecieveEvent;
        public delegate void RecvDataHandler(CommunityDataStruct args);

        private void Clinet_RecieveEvent(CommunityDataStruct args)
        {
            try
            {
                RecieveEvent(args);
            }
            catch (Exception ex) {
                Logger.LogLine(LogLevel.Log_Always, "Connection_RequestReceived Exception:" + ex.ToString());
            }
        }

        public event ServiceClosedHandler ServiceClosedEvent;
        public delegate void ServiceClosedHandler();

        private void Connection_ServiceClosed()
        {
            try
            {
                ServiceClosedEvent();
                this.ConnectStatus = false;
            }
            catch (Exception ex) {
                Logger.LogLine(LogLevel.Log_Always, "Connection_ServiceClosed Exception:" + ex.ToString());
            }
        }

    }
}
