/*
 * Reads and writes a monitor's MMS data blocks over DDC/CI through ClassVcpEngine, and drives
 * automatic import of saved settings files. ReadMMSFromMonitor and WriteMMSToMonitor each begin
 * with a Read at offset 0xf0/0x00, which refreshes the shared level field; the level-gated reads
 * or writes later in the same call depend on that value. Read and Write build checksummed frames,
 * retry with growing delays and reconnect before the last retry. TriggerLoopAllMonitors scans
 * connected monitors on a background thread and either shows a toast or queues an MMSImportTask
 * request, and OnNotificationButtonClick acts on the toast's answer.
 */
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace DDM2._0_UX.DorreTia.Utility.MMS
{
    /// <summary>
    /// An instance keeps the level last parsed from a monitor reply and the MMSImportTask used to
    /// run queued imports; both are instance state, so level reflects whichever monitor this
    /// instance read last.
    /// </summary>
    public class DDMMMS
    {
        /// <summary>
        /// Level taken from the low three bits of reply byte 3. Read sets it to 0, 1 or 2 and
        /// leaves it unchanged for other values, busy replies and failed reads.
        /// </summary>
        private int level = 0;
        /// <summary>
        /// Worker for MMSImportTask's queue; StartService is called on it after each enqueue in
        /// this class, and SetCli forwards the CLI to it.
        /// </summary>
        private readonly MMSImportTask task = new MMSImportTask();

        /// <summary>
        /// Forwards the CLI handle to the import task.
        /// </summary>
        internal void SetCli(CLI cli)
        {
            if (task != null)
            {
                task.SetCli(cli);
            }
        }

        /// <summary>
        /// Fills output with the status block followed by the level 0, 1 and 2 data, and returns an
        /// empty string on success or an error text otherwise. Levels above the monitor's current
        /// level are padded with 32 zero bytes each. Example in the non-20-byte mode with level 1:
        /// status bytes, level 0 bytes, the bytes of the level 1 read, then 32 zeros for level 2.
        /// </summary>
        public string ReadMMSFromMonitor(MonitorInfo info, ref List<byte> output)
        {
            string str = "";

            // Cleared first so bytes from an earlier call never remain; after a failure, output
            // can still hold the blocks appended before it.
            output.Clear();

            try
            {
                // The last byte is a checksum slot: it starts at 110 and the loop XORs the first
                // four bytes into it, giving 0xAE here, so editing the first four bytes keeps the
                // checksum consistent.
                byte[] bInput = new byte[] { 81, 130, 1, 18, 110 };
                byte[] bOutput = new byte[11];
                for (int i = 0; i < bInput.Length - 1; i++)
                {
                    bInput[4] ^= bInput[i];
                }

                // Only the two failure statuses below abort; any other return value continues to
                // the block reads.
                int iReturn = ClassVcpEngine.SDKGetDDCCI(ref info, bInput, (byte)5, bOutput, (byte)11, 0, true);
                switch (iReturn)
                {
                    case (int)BST_SDK_STATUS.BST_SDK_STATUS_CONN_FAIL:
                        return "SDKGetDDCCI connection fail";

                    case (int)BST_SDK_STATUS.BST_SDK_STATUS_GET_FAIL:
                        return "SDKGetDDCCI get fail";

                    default:
                        break;
                }

                byte[] block = new byte[32];
                int dataLength = 0;
                Logger.LogLine(LogLevel.TRACE, string.Format($"OSDCloning, Read MMS status start."));
                // This first Read also refreshes level from the reply, and that value decides
                // below whether levels 1 and 2 are read.
                dataLength = Read(info, 0xf0, 0x00, ref block, ref str);
                if (dataLength < 0)
                {
                    return "Read(0x20, 0x00 datalength < 0";
                }
                // Copies only the dataLength payload bytes that Read placed at the start of block.
                for (int i = 0; i < dataLength; i++)
                {
                    output.Add(block[i]);
                }
                Logger.LogLine(LogLevel.TRACE, string.Format($"OSDCloning, Read Level 0 start."));
                dataLength = Read(info, 0xf1, 0x06, ref block, ref str);
                if (dataLength < 0)
                {
                    return "Read(0x21, 0x06 datalength < 0";
                }
                for (int i = 0; i < dataLength; i++)
                {
                    output.Add(block[i]);
                }

                // In the 20-byte buffer mode each level is fetched as two parts at offsets 0x10
                // apart (0x16/0x26 for level 1, 0x36/0x46 for level 2); otherwise each level is
                // one read at 0x16 or 0x36.
                if (MMSConfig.ACT_WITH_RTK_DDCCI_BUFFER_20_BYTES)
                {
                    if (level >= 1)
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Read Level 1 first part (16 bytes) start."));
                        dataLength = Read(info, 0xf1, 0x16, ref block, ref str);
                        if (dataLength < 0)
                        {
                            return "Read(0x21, 0x16 datalength < 0";
                        }
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Read Level 1 first part (16 bytes), datalength={dataLength}"));
                        // Exactly 16 bytes of block are appended per part, whatever length Read
                        // returned, so each level adds 32 bytes in this mode.
                        dataLength = (int)16;
                        for (int i = 0; i < dataLength; i++)
                        {
                            output.Add(block[i]);
                        }

                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Read Level 1 second part (16 bytes) start."));
                        dataLength = Read(info, 0xf1, 0x26, ref block, ref str);
                        if (dataLength < 0)
                        {
                            return "Read(0x21, 0x26 datalength < 0";
                        }
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Read Level 1 second part (16 bytes), datalength={dataLength}"));
                        dataLength = (int)16;
                        for (int i = 0; i < dataLength; i++)
                        {
                            output.Add(block[i]);
                        }   
                    }
                    else
                    {
                        // Padding keeps the level 2 slot at the same position whether or not level
                        // 1 was read.
                        for (int i = 0; i < 32; i++)
                        {
                            output.Add(0);
                        }
                    }

                    if (level >= 2)
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Read Level 2 first part (32 bytes) start."));
                        dataLength = Read(info, 0xf1, 0x36, ref block, ref str);
                        if (dataLength < 0)
                        {
                            return "Read(0x21, 0x36 datalength < 0";
                        }
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Read Level 2 first part (32 bytes), datalength={dataLength}"));
                        dataLength = (int)16;
                        for (int i = 0; i < dataLength; i++)
                        {
                            output.Add(block[i]);
                        }

                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Read Level 2 second part (32 bytes) start."));
                        dataLength = Read(info, 0xf1, 0x46, ref block, ref str);
                        if (dataLength < 0)
                        {
                            return "Read(0x21, 0x46 datalength < 0";
                        }
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Read Level 2 second part (32 bytes), datalength={dataLength}"));
                        dataLength = (int)16;
                        for (int i = 0; i < dataLength; i++)
                        {
                            output.Add(block[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 32; i++)
                        {
                            output.Add(0);
                        }
                    }
                }
                else
                {
                    // In this mode the appended count is the length Read returned, so a read
                    // level's slot size follows the monitor's reply.
                    if (level >= 1)
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"OSDCloning, Read Level 1 (32 bytes) start."));
                        dataLength = Read(info, 0xf1, 0x16, ref block, ref str);
                        if (dataLength < 0)
                        {
                            return "Read(0x21, 0x16 datalength < 0";
                        }
                        for (int i = 0; i < dataLength; i++)
                        {
                            output.Add(block[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 32; i++)
                        {
                            output.Add(0);
                        }
                    }

                    if (level >= 2)
                    {
                        Logger.LogLine(LogLevel.TRACE, string.Format($"OSDCloning, Read Level 2 start."));
                        dataLength = Read(info, 0xf1, 0x36, ref block, ref str);
                        if (dataLength < 0)
                        {
                            return "Read(0x21, 0x36 datalength < 0";
                        }
                        for (int i = 0; i < dataLength; i++)
                        {
                            output.Add(block[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 32; i++)
                        {
                            output.Add(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the read; its message becomes the return value and output
                // keeps what was appended so far.
                str = e.Message;
                Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {e.Message}"));
            }

            // Empty when every step succeeded, because Read sets errorMsg only on paths that also
            // return -1.
            return str;
        }

        /// <summary>
        /// Sends one 7-byte read request for offset OFSH:OFSL, validates the reply and copies its
        /// payload to the start of data, returning the payload length, or -1 with errorMsg set. Up
        /// to five attempts are made; only a busy reply or an unexpected opcode leads to another
        /// attempt after 300 ms, while a send that still fails after the inner retries, or a
        /// checksum mismatch, returns -1 at once.
        /// </summary>
        private int Read(MonitorInfo info, byte OFSH, byte OFSL, ref byte[] data, ref string errorMsg)
        {
            // Still 0 at the copy, so the payload lands at data[0] and the return value equals
            // responseLen - 5.
            int dataLength = 0;

            byte[] bInput = new byte[] { 0x51, 0x84, 0xE2, 0xEF, OFSH, OFSL, 0x00 };
            byte[] bOutput = new byte[38];

            // Checksum: 110 XORed with the six preceding bytes, the same rule the 5-byte request
            // in ReadMMSFromMonitor uses.
            bInput[6] = (byte)((byte)110 ^ bInput[0] ^ bInput[1] ^ bInput[2] ^ bInput[3] ^ bInput[4] ^ bInput[5]);

            byte[] command = bInput;
            int length = 7;

            int iReturn = 0;

            // Counts outer attempts; the loop runs at most five times (nTry 0 to 4).
            int nTry = 0;
            do
            {
                iReturn = ClassVcpEngine.SDKGetDDCCI(ref info, command, (byte)length, bOutput, (byte)38);
                Logger.LogLine(LogLevel.TRACE, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Write [ {command[0].ToString("X2")}, {command[1].ToString("X2")}, {command[2].ToString("X2")}, {command[3].ToString("X2")}, {command[4].ToString("X2")}, {command[5].ToString("X2")}, {command[6].ToString("X2")} ]"));
                // Inner retries: up to three more sends after 500, 1000 and 2000 ms; before the
                // third, the SDK connection is dropped and reopened with info. Disconnect or
                // connect failures are only logged, and the send is tried anyway.
                if (iReturn != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK)
                {
                    Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKGetDDCCI failed, iReturn = {iReturn}, 1st Retry."));
                    Thread.Sleep(500);
                    iReturn = ClassVcpEngine.SDKGetDDCCI(ref info, command, (byte)length, bOutput, (byte)38);
                }
                if (iReturn != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK)
                {
                    Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKGetDDCCI failed, iReturn = {iReturn}, 2nd Retry."));
                    Thread.Sleep(1000);
                    iReturn = ClassVcpEngine.SDKGetDDCCI(ref info, command, (byte)length, bOutput, (byte)38);
                }
                if (iReturn != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK)
                {
                    Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKGetDDCCI failed, iReturn = {iReturn}, 3rd Retry."));
                    Thread.Sleep(2000);
                    bool isFlush = ClassVcpEngine.SDKDisconnect();
                    if (isFlush == false)
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKDisconnect failed."));
                    }

                    bool isConnect = ClassVcpEngine.SDKConnect(ref info);
                    if (isConnect == false)
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKConnect failed."));
                    }
                    iReturn = ClassVcpEngine.SDKGetDDCCI(ref info, command, (byte)length, bOutput, (byte)38);
                }

                string bOutputString = "";
                // Logs the first 32 of the 38 reply bytes in hex.
                for (int i = 0; i < 32; i++)
                {
                    bOutputString += bOutput[i].ToString("X2") + " ";
                }
                Logger.LogLine(LogLevel.TRACE, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Return [ {bOutputString} ]"));
                // The logged length is the payload length, bOutput[1] - 128 + 2 - 5, shown only
                // when the send succeeded.
                Logger.LogLine(LogLevel.TRACE, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, Length={((iReturn == (int)BST_SDK_STATUS.BST_SDK_STATUS_OK) ? (object)(bOutput[1] - (byte)128 + 2 - 5) : "N/A")}"));
                if (iReturn != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK)
                {
                    errorMsg = "GetDDCCICommand send Fail";
                    return -1;
                }

                // Reply byte 1 holds 128 plus a length; adding 2 gives the index of the checksum
                // byte. Example: bOutput[1] = 0x95 (149) gives responseLen 23, the checksum is
                // compared with bOutput[23], and 18 payload bytes (indexes 5 to 22) are copied.
                int responseLen = bOutput[1] - 128 + 2;
                // Reply checksum: 0x50 XORed with every byte before the checksum byte.
                byte checkSum = 0x50;
                for (int i = 0; i < responseLen; i++)
                    checkSum ^= bOutput[i];

                if (checkSum != bOutput[responseLen])
                {
                    errorMsg = "GetDDCCICommand checksum error";
                    return -1;
                }

                // Bit 0x40 of reply byte 4 marks the reply as busy; its payload is not used, level
                // is left unchanged, and the loop tries again.
                if ((bOutput[4] & 0x40) != 0)       // scalar is buisy
                {
                    Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, scalar is busy."));
                }
                else
                {
                    // Only replies whose byte 2 is 0xE2, 0xE4 or 0xE7 are accepted; any other
                    // value is logged and the loop tries again.
                    switch (bOutput[2])
                    {
                        case (byte)0xE2:
                        case (byte)0xE4:
                        case (byte)0xE7:
                            // The low three bits of byte 3 give the level; values 3 to 7 leave
                            // level as it was.
                            switch (bOutput[3] & 0x07)
                            {
                                case 0x00:
                                    level = 0;
                                    break;
                                case 0x01:
                                    level = 1;
                                    break;
                                case 0x02:
                                    level = 2;
                                    break;
                                default:
                                    break;
                            }
                            // The payload starts after the five header bytes; data needs room for
                            // responseLen - 5 bytes, or BlockCopy throws, which both public
                            // callers catch.
                            Buffer.BlockCopy(bOutput, 5, data, dataLength, responseLen - 5);
                            dataLength += (responseLen - 5);    /*NOL(2), Res(1), OFSH(1), OFSL(1), checksum(1)*/
                            return dataLength;

                        default:
                            Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, invalid OPCode({bInput[2].ToString("X2")})"));
                            break;
                    }
                }

                // Reached only after a busy or unrecognised reply; after five such attempts the
                // read fails with "Read fail".
                Thread.Sleep(300);
                nTry++;
            } while (nTry < 5);

            errorMsg = "Read fail";
            return -1;
        }

        /// <summary>
        /// Writes input back to the monitor: sets bit 1 of header byte 0, writes the level 0 block
        /// and, as level allows, the level 2 and level 1 blocks, then clears bit 1 again. input
        /// holds a 6-byte header (only bit 0 of input[0] is used), then level 0 data at
        /// input[6..22), level 1 at input[22..54) and level 2 at input[54..86). Returns an empty
        /// string on success or an error text; after a failed data write, ClearOsdCheckout tries to
        /// clear bit 1 before returning.
        /// </summary>
        public string WriteMMSToMonitor(MonitorInfo info, int originalVersion, byte[] input)
        {
            string str = "";
            try
            {
                int dataLength = 0;
                byte[] block = new byte[32];
                // Reads the current header to modify, and also refreshes level, which gates the
                // level 1 and 2 writes below.
                dataLength = Read(info, 0xf0, 0x00, ref block, ref str);
                if (dataLength < 0)
                {
                    return "Read(0x20, 0x00 datalength < 0";
                }

                bool bResult;
                byte[] insertData = new byte[6];
                Buffer.BlockCopy(block, 0, insertData, 0, insertData.Length);
                // Byte 0 gets bit 1 set; with originalVersion > 0 bit 0 is forced to 1; then the
                // upper nibble is set. Byte 3 keeps only bit 0 and byte 4 only its upper nibble.
                // Example: block[0] = 0x05 with originalVersion 1 gives 0x07, then 0x07, then
                // 0xF7.
                insertData[0] = (byte)((byte)(insertData[0] | (byte)0x02));
                if (originalVersion > 0)
                {
                    insertData[0] = (byte)((byte)(insertData[0] & (byte)0xFE) | (byte)0x01);
                }
                insertData[0] = (byte)((byte)((int)insertData[0] | 0xF0));
                insertData[3] = (byte)((byte)((int)insertData[3] & 0x01));
                insertData[4] = (byte)((byte)((int)insertData[4] & 0xF0));
                // OSD_CHECKOUT = 0, SCALER_SUPPORT = 3
                bResult = Write(info, 0x0A, 0x00, ref insertData);
                if (bResult == false)
                {
                    return "Set OSD_CHECKOUT flag=true failed.";
                }
                // Drops the 6-byte header; input shorter than 22 bytes makes this allocation or
                // the next copy throw, and the exception message is returned.
                byte[] tmpData = new byte[input.Length - 6];
                Buffer.BlockCopy(input, 6, tmpData, 0, tmpData.Length);
                insertData = new byte[16];
                Buffer.BlockCopy(tmpData, 0, insertData, 0, insertData.Length);
                bResult = Write(info, 0x0A, 0x06, ref insertData);
                if (bResult == false)
                {
                    ClearOsdCheckout(info, originalVersion, input, block);
                    return "Write(0x0A, 0x06 failed.";
                }

                // Both branches write level 2 before level 1, each only when level allows and
                // tmpData is longer than that level's start offset (48 for level 2, 16 for level
                // 1). In the 20-byte mode each level goes out as two 16-byte writes at 0x36/0x46
                // or 0x16/0x26; otherwise as one 32-byte write at 0x36 or 0x16.
                if (MMSConfig.ACT_WITH_RTK_DDCCI_BUFFER_20_BYTES)
                {
                    if ((level >= 2) && (tmpData.Length > 48))
                    {
                        insertData = new byte[16];
                        Buffer.BlockCopy(tmpData, 48, insertData, 0, insertData.Length);
                        bResult = Write(info, 0x0A, 0x36, ref insertData);
                        if (bResult == false)
                        {
                            ClearOsdCheckout(info, originalVersion, input, block);
                            return "Write(0x0A, 0x36 failed.";
                        }

                        // Reuses the 16-byte insertData from the previous write, refilled with
                        // tmpData[64..80).
                        Buffer.BlockCopy(tmpData, 64, insertData, 0, insertData.Length);
                        bResult = Write(info, 0x0A, 0x46, ref insertData);
                        if (bResult == false)
                        {
                            ClearOsdCheckout(info, originalVersion, input, block);
                            return "Write(0x0A, 0x46 failed.";
                        }
                    }

                    if ((level >= 1) && (tmpData.Length > 16))
                    {
                        insertData = new byte[16];
                        Buffer.BlockCopy(tmpData, 16, insertData, 0, insertData.Length);
                        bResult = Write(info, 0x0A, 0x16, ref insertData);
                        if (bResult == false)
                        {
                            ClearOsdCheckout(info, originalVersion, input, block);
                            return "Write(0x0A, 0x16 failed.";
                        }

                        insertData = new byte[16];
                        Buffer.BlockCopy(tmpData, 32, insertData, 0, insertData.Length);
                        bResult = Write(info, 0x0A, 0x26, ref insertData);
                        if (bResult == false)
                        {
                            ClearOsdCheckout(info, originalVersion, input, block);
                            return "Write(0x0A, 0x26 failed.";
                        }
                    }
                }
                else
                {
                    if ((level >= 2) && (tmpData.Length > 48))
                    {
                        insertData = new byte[32];
                        Buffer.BlockCopy(tmpData, 48, insertData, 0, insertData.Length);
                        bResult = Write(info, 0x0A, 0x36, ref insertData);
                        if (bResult == false)
                        {
                            ClearOsdCheckout(info, originalVersion, input, block);
                            return "Write(0x0A, 0x36 failed.";
                        }
                    }

                    if ((level >= 1) && (tmpData.Length > 16))
                    {
                        insertData = new byte[32];
                        Buffer.BlockCopy(tmpData, 16, insertData, 0, insertData.Length);
                        bResult = Write(info, 0x0A, 0x16, ref insertData);
                        if (bResult == false)
                        {
                            ClearOsdCheckout(info, originalVersion, input, block);
                            return "Write(0x0A, 0x16 failed.";
                        }
                    }
                }
                // Restores header byte 0 with bit 1 cleared; with originalVersion > 0, bit 0 is
                // taken from input[0]; bytes 3 and 4 are masked as at the start. Example: block[0]
                // = 0x05, input[0] = 0x00 and originalVersion 1 give 0x05, then 0x04, then 0xF4.
                insertData = new byte[6];
                Buffer.BlockCopy(block, 0, insertData, 0, insertData.Length);
                insertData[0] = (byte)((byte)(insertData[0] & 0xFD));
                if (originalVersion > 0)
                {
                    insertData[0] = (byte)((insertData[0] & (byte)0xFE) | (byte)(input[0] & (byte)0x01));
                }
                insertData[0] = (byte)((byte)((int)insertData[0] | 0xF0));
                insertData[3] = (byte)((byte)((int)insertData[3] & 0x01));
                insertData[4] = (byte)((byte)((int)insertData[4] & 0xF0));
                // OSD_CHECKOUT = 0, SCALER_SUPPORT = 3
                bResult = Write(info, 0x0A, 0x00, ref insertData);
                if (bResult == false)
                {
                    return "Set OSD_CHECKOUT flag=false failed.";
                }
            }
            catch (Exception e)
            {
                // An exception stops the write at the step where it happened, and its message is
                // returned.
                str = e.Message;
                Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {e.Message}"));
            }

            return str;
        }

        /// <summary>
        /// Writes the header back with bit 1 of byte 0 cleared, using the same masks as the last
        /// step of WriteMMSToMonitor; block must be the header read at the start of that call.
        /// Returns Write's result.
        /// </summary>
        private bool ClearOsdCheckout(MonitorInfo info, int originalVersion, byte[] input, byte[] block)
        {
            byte[] insertData = new byte[6];
            Buffer.BlockCopy(block, 0, insertData, 0, insertData.Length);
            insertData[0] = (byte)(insertData[0] & 0xFD);
            if (originalVersion > 0)
            {
                insertData[0] = (byte)((insertData[0] & 0xFE) | (input[0] & 0x01));
            }
            insertData[0] = (byte)(insertData[0] | 0xF0);
            insertData[3] = (byte)(insertData[3] & 0x01);
            insertData[4] = (byte)(insertData[4] & 0xF0);
            return Write(info, 0x0A, 0x00, ref insertData);
        }

        /// <summary>
        /// Sends data to offset OFSH:OFSL in a frame of data.Length + 7 bytes and returns true only
        /// if the last send attempt succeeded; data itself is not modified.
        /// </summary>
        private bool Write(MonitorInfo info, byte OFSH, byte OFSL, ref byte[] data)
        {
            byte[] bInput = new byte[data.Length + 7];
            bInput[0] = 0x51;
            // Example: 16 data bytes give 4 + 16 + 128 = 148 (0x94) and a 23-byte frame; data must
            // stay at or below 123 bytes for this value to fit in a byte.
            bInput[1] = (byte)(4 + data.Length + 128); // NOL=(OFSL)+(OFSH)+(OPCode)+(Dst) + Write Buffer Length + Checksum + Source)  
            bInput[2] = 0xE7;
            bInput[3] = 0xEF;
            bInput[4] = OFSH;
            bInput[5] = OFSL;
            Buffer.BlockCopy(data, 0, bInput, 6, data.Length);
            // Checksum: starts at 0x6E and XORs in every earlier byte of the frame.
            bInput[bInput.Length - 1] = 0x6E;
            for (int i = 0; i < bInput.Length - 1; i++)
            {
                bInput[bInput.Length - 1] = (byte)(bInput[bInput.Length - 1] ^ bInput[i]);
            }

            // Each write waits one second before sending, so a WriteMMSToMonitor call takes at
            // least as many seconds as the writes it makes.
            Thread.Sleep(1000);
            int iReturn = ClassVcpEngine.SDKSetDDCCI(ref info, bInput, (byte)bInput.Length);
            // Same retry ladder as Read: 500, 1000 and 2000 ms, with a disconnect and reconnect
            // before the last send.
            if (iReturn != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK)
            {
                Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKSetDDCCI failed, iReturn = {iReturn}, 1st Retry."));
                Thread.Sleep(500);
                iReturn = ClassVcpEngine.SDKSetDDCCI(ref info, bInput, (byte)bInput.Length);
            }
            if (iReturn != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK)
            {
                Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKSetDDCCI failed, iReturn = {iReturn}, 2nd Retry."));
                Thread.Sleep(1000);
                iReturn = ClassVcpEngine.SDKSetDDCCI(ref info, bInput, (byte)bInput.Length);
            }
            if (iReturn != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK)
            {
                Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKSetDDCCI failed, iReturn = {iReturn}, 3rd Retry."));
                Thread.Sleep(2000);
                bool isFlush = ClassVcpEngine.SDKDisconnect();
                if (isFlush == false)
                {
                    Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKDisconnect failed."));
                }

                bool isConnect = ClassVcpEngine.SDKConnect(ref info);
                if (isConnect == false)
                {
                    Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} SDKConnect failed."));
                }
                iReturn = ClassVcpEngine.SDKSetDDCCI(ref info, bInput, (byte)bInput.Length);
            }

            return ((iReturn == (int)BST_SDK_STATUS.BST_SDK_STATUS_OK) ? true : false);

        }

        /// <summary>
        /// Level parsed by the most recent Read on this instance; 0 before any.
        /// </summary>
        public int GetLevel()
        {
            return level;
        }

        /// <summary>
        /// Static pass-through to MMSImportTask's check for a model being imported.
        /// </summary>
        public static bool IsModelImporting(string model)
        {
            return MMSImportTask.IsModelImporting(model);
        }

        /// <summary>
        /// Static pass-through to MMSImportTask's queue check, made before every enqueue in this
        /// class.
        /// </summary>
        private static bool IsMonitorInImportQueue(MonitorInfo info, string serviceTag)
        {
            return MMSImportTask.IsMonitorInImportQueue(info, serviceTag);
        }

        /// <summary>
        /// Runs the scan on a new thread and returns at once. The thread waits up to 30 seconds for
        /// a named mutex so that two scans using this name never overlap, and does nothing if it
        /// cannot get it. Each monitor marked LimitedSW_OSDControl_Only that has a saved
        /// OSDClone_&lt;model&gt;.bin file, is not marked imported and is not already queued either
        /// gets a Yes/No toast (when import needs permission) or is queued for import with the task
        /// started.
        /// </summary>
        public void TriggerLoopAllMonitors()
        {
            Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} IN"));
            Thread loop = new Thread(() =>
            {
                string mutexName = "4641507653";
                using (var mutex = new Mutex(false, mutexName))
                {
                    if (mutex.WaitOne(30000))
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} get mutex"));
                        try
                        {
                            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance()?.MonitorInfos;
                            if (infos != null)
                            {
                                foreach (MonitorInfo info in infos)
                                {
                                    // A try per monitor, so one monitor's exception is logged and
                                    // the rest are still scanned.
                                    try
                                    {
                                    string modelName = info.name;
                                    string serviceTag = new EDIDParser().GetServiceTag(info.edid);
                                    string cloneDir = Path.Combine(ProgramDataHandler.UserProfilePth, "OSDClone");
                                    // The file path depends only on the model name, so monitors of
                                    // the same model share one file, while the imported check uses
                                    // both model and service tag.
                                    string inputPth = Path.Combine(cloneDir, "OSDClone_" + modelName + ".bin");
                                    LimitedSWType bLimitedSW = info.bLimitedSW;

                                    Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, modelName={modelName}, bLimitedSW={bLimitedSW}, serviceTag={serviceTag}"));
                                    Logger.LogLine(LogLevel.TRACE, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, filePath={inputPth}"));

                                    if (bLimitedSW != LimitedSWType.LimitedSW_OSDControl_Only)
                                        continue;

                                    if (File.Exists(inputPth))
                                    {
                                        if (DDMSettings.isMonitorSetttingsImported(modelName, serviceTag, true) == false)
                                        {
                                            if (IsMonitorInImportQueue(info, serviceTag) == false)
                                            {
                                                bool bIsImportRequirePermission = DDMUserSettings.isImportRequirePermission();
                                                Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} isImportRequirePermission = {bIsImportRequirePermission}"));
                                                if (bIsImportRequirePermission)
                                                {
                                                    ToastHandler toaster = ToastHandler.GetInstance();
                                                    if (toaster != null)
                                                    {
                                                        // The toast key combines MVID and service tag; each
                                                        // button carries only the service tag, which comes
                                                        // back as keyString in OnNotificationButtonClick.
                                                        string toastMsgKeyString = info.MVID + serviceTag;
                                                        string message = LanguageLibrary.FindResourceString("MMSImportSettingAvailable");
                                                        // In test mode the service tag is appended to the
                                                        // monitor name that replaces "XXXXX" in the message.
                                                        string extraInfo = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + serviceTag : "";
                                                        message = message?.Replace("XXXXX", info?.name + extraInfo);
                                                        ToastButtonEx toastYes = new ToastButtonEx
                                                        {
                                                            content = LanguageLibrary.FindResourceString("Yes"),
                                                            toastMsg = ToastMsg.TOAST_MMS_IMPORT_YES,
                                                            keyString = serviceTag
                                                        };
                                                        ToastButtonEx toastNo = new ToastButtonEx
                                                        {
                                                            content = LanguageLibrary.FindResourceString("No"),
                                                            toastMsg = ToastMsg.TOAST_MMS_IMPORT_NO,
                                                            keyString = serviceTag
                                                        };
                                                        toaster.ShowToast(toastMsgKeyString, title: "", msg: message, toastYes, toastNo);
                                                    }
                                                }
                                                else
                                                {
                                                    // Without the permission prompt, the monitor is
                                                    // queued directly and the import task is started.
                                                    MMSImportMonitor request = new MMSImportMonitor { info = info, serviceTag = serviceTag };
                                                    MMSImportTask.Enqueue(request);
                                                    task.StartService();
                                                }
                                            }
                                            else
                                            {
                                                Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} Monitor is already in the import queue. ({info.name} {serviceTag})"));
                                            }
                                        }
                                        else
                                        {
                                            Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} Monitor has been imported. ({modelName} {serviceTag})"));
                                        }
                                    }
                                    else
                                    {
                                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} File doesn't exist."));
                                        Logger.LogLine(LogLevel.TRACE, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} File doesn't exist. ({inputPth})"));
                                    }
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {e.Message}"));
                                    }
                                }
                            }
                        }
                        catch { }
                        finally
                        {
                            // Runs only after WaitOne succeeded; other exceptions in the scan are
                            // discarded by the empty catch before this release.
                            mutex.ReleaseMutex();
                        }
                    }
                }
            });
            loop.Start();
        }

        /// <summary>
        /// Handles a toast button; keyString is the service tag set on the button. Yes looks the
        /// monitor up and queues it for import unless already queued; No calls
        /// setMonitorSetttingsImported with the monitor name, tag and true, the same arguments
        /// TriggerLoopAllMonitors checks with isMonitorSetttingsImported before prompting. A
        /// monitor that is no longer found is only logged on Yes and ignored on No.
        /// </summary>
        internal void OnNotificationButtonClick(ToastMsg arg, string keyString)
        {
            Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} IN, arg = {arg}, keyString = {keyString}"));

            string currentServiceTag = keyString;
            switch (arg)
            {
                case ToastMsg.TOAST_MMS_IMPORT_YES:
                    MonitorInfo? infoYes = MISCLibrary.GetMonitorInfoByServiceTag(currentServiceTag);
                    if (infoYes != null)
                    {
                        // The tag is recomputed from the found monitor's EDID, so the queued
                        // request uses that value rather than the button's string.
                        currentServiceTag = new EDIDParser().GetServiceTag(infoYes.edid);
                        MMSImportMonitor request = new MMSImportMonitor { info = infoYes, serviceTag = currentServiceTag };
                        if (IsMonitorInImportQueue(infoYes, currentServiceTag) == false)
                        {
                            MMSImportTask.Enqueue(request);
                            Logger.LogLine(LogLevel.TRACE, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} StartService"));
                            task.StartService();
                        }
                        else
                        {
                            Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} Monitor is already in the import queue. ({infoYes.name} {currentServiceTag})"));
                        }
                    }
                    else
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format($"{GetType().Name} {MethodBase.GetCurrentMethod().Name} info == null"));
                    }
                    break;

                case ToastMsg.TOAST_MMS_IMPORT_NO:
                    MonitorInfo? infoNo = MISCLibrary.GetMonitorInfoByServiceTag(currentServiceTag);
                    if (infoNo != null)
                    {
                        currentServiceTag = new EDIDParser().GetServiceTag(infoNo.edid);
                        DDMSettings.setMonitorSetttingsImported(infoNo.name, currentServiceTag, true);
                    }
                    break;

                default:
                    break;
            }

        }
    }
}
