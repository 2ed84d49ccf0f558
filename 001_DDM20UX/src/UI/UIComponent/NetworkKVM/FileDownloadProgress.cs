/*
 * Holds one row of the download list: the request's identity, its progress and status, display
 * values derived from them, and the ToAdd, ToRemove and ToRefresh flags the window's loops use to
 * keep the view matched to the model.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using DorreTia.Utility;
using static VelbeBex.Common.SKvmFileDownloadForUi;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    public class FileDownloadProgress
    {
        public uint RequestId { get; set; }
        public string Host { get; set; }
        public string SrcPath { get; set; }
        public string DestPath { get; set; }
        public string Name { get => System.IO.Path.GetFileName(SrcPath); }
        public int ProgressBarValue { get; set; }
        /// <summary>
        /// Example: 25 gives "25%".
        /// </summary>
        public string Percentage { get => ProgressBarValue.ToString() + "%"; }
        public DownloadStatus Status { get; set; }
        public string StatusDescription
        {
            get
            {
                // A Canceled status looks up "DLP_Canceled"; a blank result falls back to the
                // status name, and a lookup that throws yields an empty string.
                string key = "DLP_" + Status.ToString();
                string description = String.Empty;
                try
                {
                    description = LanguageLibrary.FindResourceString(key);
                }
                catch (Exception) { return String.Empty; }
                return string.IsNullOrWhiteSpace(description) ? Status.ToString() : description;
            }
        }
        public Visibility ErrorIconVisibility { get => Visibility.Hidden; }
        /// <summary>
        /// Shown for every status except Downloading, which is also the only status that gets the
        /// first brush below.
        /// </summary>
        public Visibility WarningIconVisibility { get => Status == DownloadStatus.Downloading ? Visibility.Hidden : Visibility.Visible; }
        private static SolidColorBrush _normalColor = new SolidColorBrush(Color.FromArgb(255, 0, 118, 206));
        private static SolidColorBrush _errorColor = new SolidColorBrush(Color.FromArgb(255, 0, 93, 164));
        public Brush ForegroundColor { get => Status == DownloadStatus.Downloading ? _normalColor : _errorColor; }

        public string No { get; set; } = string.Empty;
        public bool ToAdd { get; set; } = false;
        public bool ToRemove { get; set; } = false;
        public bool ToRefresh { get; set; } = false;

        public FileDownloadProgress()
        {
        }
    }
}
