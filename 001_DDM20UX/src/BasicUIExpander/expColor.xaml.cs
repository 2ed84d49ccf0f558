using System.Windows.Controls;

namespace DDM2._0_UX.BasicUIExpander
{
    /// <summary>The menu launcher's panel of colour (BasicUI shows it in the user's order).</summary>
    public partial class expColor : UserControl
    {
        public expColor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The colour preset can't be changed while the monitor shows HDR (the engine's
        /// SmartHDRMessage "UnableToChangeColorPreset"), so the link to the colour page is off then.
        /// </summary>
        public void HDRStatusChange(bool hdrOn)
        {
            HyperlinkButton.IsEnabled = !hdrOn;
        }
    }
}
