/*
 * Shows a topmost prompt asking whether to overwrite a destination path, with the path inserted
 * into a localized message. The button pressed is recorded in Arg.Result, which stays readable
 * through the public Arg field.
 */
using DorreTia.Utility;
using VelbeBex.Common;
using System;
using System.Windows;
using static VelbeBex.Common.SKvmFileOverwritePromptArg;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// NetworkKvmFileOverwritePrompt.xaml 的互動邏輯
    /// </summary>
    public partial class NetworkKvmFileOverwritePrompt : Window
    {
        public SKvmFileOverwritePromptArg Arg = new();

        public NetworkKvmFileOverwritePrompt(SKvmFileOverwritePromptArg arg)
        {
            InitializeComponent();

            Arg = arg;
            // If the resource lookup yields null, the interpolation produces an empty string
            // instead of throwing.
            string text = $"{LanguageLibrary.FindResourceString("OverwritePrompt")?.Replace("XXX", Arg.DestPath)}";
            DescriptionTextBlock.Text = text;
            this.Topmost = true;
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            Arg.Result = OverwriteResult.No;
            this.DialogResult = false;
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            Arg.Result = OverwriteResult.Yes;
            this.DialogResult = true;
        }

        private void AllButton_Click(object sender, RoutedEventArgs e)
        {
            Arg.Result = OverwriteResult.YesForAll;
            // Yes and YesForAll both give DialogResult true, so only Arg.Result tells them apart.
            this.DialogResult = true;
        }
    }
}
