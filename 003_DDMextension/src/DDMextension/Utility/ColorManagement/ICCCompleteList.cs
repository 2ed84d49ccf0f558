/*
 * Keeps a list of monitor IDs in a file inside the ICC profile folder. The file holds the ASCII
 * text of the IDs joined by the separator, followed by a 32-byte digest from MISCEX.GetSHA256 over
 * that text. Each reader recomputes the digest over everything but the last 32 bytes and ignores
 * the file unless it matches the trailing bytes. An ID is the monitor name, the service tag parsed
 * from its EDID and its MVID, joined by the same separator that joins IDs, so the text is split
 * back into IDs three pieces at a time. Saving and removing rewrite the whole file, with the read,
 * check and write done under one static lock.
 */
using DorreTia.Monitor;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using DDMExtension.Utility;
using System.IO;
using DorreTia;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DDMextension.Utility.ColorManagement
{
    public class ICCCompleteList
    {
        #region Constants
        internal const String LIST_FILE_NAME = "iccCompleteList";
        private const String SEPARATOR = "***";
        #endregion
        /// <summary>
        /// Static, so every instance shares it; it serializes file access only among threads of
        /// this process.
        /// </summary>
        private static readonly Object fileLock = new object();

        /// <summary>
        /// Check in the complete list if exists the monitor
        /// </summary>
        /// <param name="info">Monitor info</param>
        /// <returns>True if exists and False if not</returns>
        public Boolean IsMonitorInCompleteList( MonitorInfo info )
        {
            // Never set to true: a found monitor returns directly. A null info, a missing file, a
            // failed check or an exception all fall through to false.
            Boolean result = false;
            try
            {
                if (info != null)
                {
                    String file = Path.Combine(ColorManagement.ICC_PROFILE_FOLDER, LIST_FILE_NAME);
                    Byte[] fileContent = null;

                    // Only the read is locked; parsing then works on the bytes already read, so a
                    // later write cannot change this check midway.
                    lock (fileLock)
                    {
                        if (File.Exists(file))
                        {
                            fileContent = File.ReadAllBytes(file);
                        }
                    }

                    if (fileContent != null)
                    {
                        // A file of 32 bytes or fewer, such as one emptied by RemoveMonitor, fails
                        // this check, so the monitor counts as absent.
                        if (this.VerifyHash(fileContent) == true)
                        {
                            // Strips the trailing digest: a 38-byte file leaves 6 bytes of ID
                            // text.
                            byte[] onlyServices = new byte[fileContent.Length - 32];
                            System.Buffer.BlockCopy(fileContent, 0, onlyServices, 0, fileContent.Length - 32);

                            String asciisv = Encoding.ASCII.GetString(onlyServices);

                            var monitorList = SplitMonitorIDs(asciisv);

                            String monitorID = this.GetMonitorListID(info);

                            if (monitorList.Contains(monitorID) == true)
                            {
                                return true;
                            }
                        }
                        
                    }
                }
                
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, String.Format("{0}[{1}] Error: '{2}'", this.GetType().Name, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Build de Monitor ID
        /// </summary>
        /// <param name="info">Monitor info</param>
        /// <returns>Monitor name, service tag and MVID joined</returns>
        private String GetMonitorListID( MonitorInfo info )
        {
            // In SaveMonitorToList a null info throws here, and the exception is logged there,
            // leaving the file as it was.
            String servicetag = new EDIDParser().GetServiceTag(info.edid);
            // The separator is written literally here and must stay equal to SEPARATOR, or
            // SplitMonitorIDs would regroup the pieces wrongly.
            String monitorID = String.Format("{0}***{1}***{2}", info.name, servicetag, info.MVID);
            return monitorID;
        }

        /// <summary>
        /// The IDs of the list's text: each ID holds the separator twice itself, so the pieces
        /// between separators are put back together three at a time.
        /// </summary>
        private static List<String> SplitMonitorIDs( String text )
        {
            // An empty text is handled apart because Split would return one empty piece, giving a
            // bogus empty ID. Example: "A***T1***M1***B***T2***M2" splits into six pieces and
            // regroups into "A***T1***M1" and "B***T2***M2".
            return text.Length == 0 ? new List<String>() : text.Split(SEPARATOR).Chunk(3).Select(id => String.Join(SEPARATOR, id)).ToList();
        }

        /// <summary>
        /// Remove the monitor info from the complete list
        /// </summary>
        /// <param name="info">Information of the monitor</param>
        internal void RemoveMonitor( MonitorInfo info )
        {
            try
            {
                String file = Path.Combine(ColorManagement.ICC_PROFILE_FOLDER, LIST_FILE_NAME);
                
                Byte[] fileContent = null;

                // Read, edit and write all happen under the lock, so a concurrent save cannot be
                // lost between them.
                lock (fileLock)
                {
                    if ( File.Exists(file) )
                    {
                        fileContent = File.ReadAllBytes(file);
                    }

                    if ( ( info  != null )
                        && ( fileContent != null )
                        )
                    {
                        // On a failed check nothing is written, so a file whose text does not
                        // match its digest stays as it is.
                        if (this.VerifyHash(fileContent) == true)
                        {

                            byte[] onlyServices = new byte[fileContent.Length - 32];
                            System.Buffer.BlockCopy(fileContent, 0, onlyServices, 0, fileContent.Length - 32);

                            String asciisv = Encoding.ASCII.GetString(onlyServices);

                            var monitorList = SplitMonitorIDs(asciisv);

                            String monitorID = this.GetMonitorListID(info);
                            // Removes only the first matching entry; an absent ID leaves the list
                            // unchanged, but the file is still rewritten.
                            monitorList.Remove(monitorID);

                            // Removing the last ID yields an empty text, so the file becomes just
                            // the 32-byte digest; VerifyHash then rejects it, and
                            // SaveMonitorToList starts a fresh list.
                            String newFileContent = String.Join(SEPARATOR, monitorList);

                            byte[] newOnlyServices = Encoding.ASCII.GetBytes(newFileContent);

                            // Despite its name, md5 holds the GetSHA256 result, appended after the
                            // text to keep the layout every reader expects.
                            byte[] md5 = MISCEX.GetSHA256(newOnlyServices);

                            byte[] concatenatedBytes = new byte[newOnlyServices.Length + md5.Length];

                            System.Buffer.BlockCopy(newOnlyServices, 0, concatenatedBytes, 0, newOnlyServices.Length);

                            System.Buffer.BlockCopy(md5, 0, concatenatedBytes, newOnlyServices.Length, md5.Length);

                            File.WriteAllBytes(file, concatenatedBytes);
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, String.Format("{0}[{1}] Error: '{2}'", this.GetType().Name, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }   
        }

        /// <summary>
        /// Save the new monitor to the complete list
        /// </summary>
        /// <param name="info">Information about the monitor</param>
        internal void SaveMonitorToList( MonitorInfo info )
        {
            try
            {
                String file = Path.Combine(ColorManagement.ICC_PROFILE_FOLDER, LIST_FILE_NAME);
                Byte[] fileContent = null;

                lock (fileLock)
                {
                    if (File.Exists(file))
                    {
                        fileContent = File.ReadAllBytes(file);
                    }

                    // Missing files and files of 32 bytes or fewer take the else branch and are
                    // replaced by a list holding only this monitor.
                    if (( fileContent != null )
                        && ( fileContent.Length > 32 )
                        )
                    {
                        // A longer file that fails the check is left untouched, and this monitor
                        // is not saved.
                        if (this.VerifyHash(fileContent) == true)
                        {
                            byte[] onlyServices = new byte[fileContent.Length - 32];
                            System.Buffer.BlockCopy(fileContent, 0, onlyServices, 0, fileContent.Length - 32);

                            String asciisv = Encoding.ASCII.GetString(onlyServices);

                            List<String> monitorList = SplitMonitorIDs(asciisv);

                            String monitorID = this.GetMonitorListID(info);

                            // Removing before adding moves an existing ID to the end instead of
                            // duplicating it; if the list held the ID twice, one copy stays,
                            // Contains is true and nothing is added.
                            monitorList.Remove(monitorID);
                            if (!monitorList.Contains(monitorID))
                            {
                                monitorList.Add(monitorID);
                            }

                            String newFileContent = String.Join(SEPARATOR, monitorList);

                            byte[] newOnlyServices = Encoding.ASCII.GetBytes(newFileContent);

                            byte[] md5 = MISCEX.GetSHA256(newOnlyServices);

                            byte[] concatenatedBytes = new byte[newOnlyServices.Length + md5.Length];

                            System.Buffer.BlockCopy(newOnlyServices, 0, concatenatedBytes, 0, newOnlyServices.Length);

                            System.Buffer.BlockCopy(md5, 0, concatenatedBytes, newOnlyServices.Length, md5.Length);

                            File.WriteAllBytes(file, concatenatedBytes);
                        }
                    }
                    else
                    {
                        String monitorID = this.GetMonitorListID(info);

                        // Joining a one-element array gives the ID itself, with no separator
                        // added.
                        string newFileContent = String.Join(SEPARATOR, new[] { monitorID });
                        
                        byte[] newOnlyServices = Encoding.ASCII.GetBytes(newFileContent);
                        
                        byte[] md5 = MISCEX.GetSHA256(newOnlyServices);
                        
                        byte[] concatenatedBytes = new byte[newOnlyServices.Length + md5.Length];
                        
                        System.Buffer.BlockCopy(newOnlyServices, 0, concatenatedBytes, 0, newOnlyServices.Length);
                        
                        System.Buffer.BlockCopy(md5, 0, concatenatedBytes, newOnlyServices.Length, md5.Length);
                        
                        File.WriteAllBytes(file, concatenatedBytes);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, String.Format("{0}[{1}] Error: '{2}'", this.GetType().Name, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Checks integrity of Service Tags
        /// </summary>
        /// <returns>True or False if everything is fine or not</returns>
        internal Boolean CheckServiceTagIntegrity()
        {
            bool result = false;
            try
            {
                String file = Path.Combine(ColorManagement.ICC_PROFILE_FOLDER, LIST_FILE_NAME);

                // The existence check sits outside the lock; a file deleted in between makes
                // ReadAllBytes throw, which is logged and gives false.
                if (File.Exists(file))
                {
                    lock (fileLock)
                    {
                        byte[] fileToVerify = File.ReadAllBytes(file);

                        // Same check as VerifyHash but on the bytes read from disk; a file of 32
                        // bytes or fewer counts as failed.
                        if (fileToVerify.Length > 32)
                        {
                            byte[] onlyServices = new byte[fileToVerify.Length - 32];
                            byte[] md5file = new byte[32];

                            System.Buffer.BlockCopy(fileToVerify, 0, onlyServices, 0, fileToVerify.Length - 32);
                            System.Buffer.BlockCopy(fileToVerify, fileToVerify.Length - 32, md5file, 0, 32);

                            byte[] md5loaded = MISCEX.GetSHA256(onlyServices);

                            if (md5loaded.SequenceEqual(md5file) == true)
                            {
                                result = true;
                            }

                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, String.Format("{0}[{1}] Error: '{2}'", this.GetType().Name, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Verify the hash appended to the given file content
        /// </summary>
        /// <returns>true if ok, false if not</returns>
        internal bool VerifyHash( byte[] fileToVerify )
        {
            bool result = false;
            try
            {
                // Requires more than 32 bytes, so at least one byte of text precedes the digest;
                // null or shorter input returns false.
                if ((fileToVerify != null)
                    && (fileToVerify.Length > 32)
                    )
                {
                    byte[] onlyServices = new byte[fileToVerify.Length - 32];
                    byte[] md5file = new byte[32];

                    System.Buffer.BlockCopy(fileToVerify, 0, onlyServices, 0, fileToVerify.Length - 32);
                    System.Buffer.BlockCopy(fileToVerify, fileToVerify.Length - 32, md5file, 0, 32);

                    byte[] md5loaded = MISCEX.GetSHA256(onlyServices);

                    // SequenceEqual is also false if GetSHA256 returns a length other than 32.
                    if (md5loaded.SequenceEqual(md5file) == true)
                    {
                        result = true;
                    }

                }

            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, String.Format("{0}[{1}] Error: '{2}'", this.GetType().Name, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return result;


        }

    } // class ICCCompleteList
} // namespace DDMextension.Utility.ColorManagement
