using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VelbeBex;

namespace DDM2._0_UX.WPF_UserControl.NetworkKVM
{
    /// <summary>
    /// A PC of the network KVM by its client id (UId): its name and whether it is online, as
    /// SKvmControl's status has them (the id itself for a PC the status lacks).
    /// </summary>
    public partial class PCItemWithStatus : UserControl
    {
        public static readonly DependencyProperty UIdProperty = DependencyProperty.Register(nameof(UId), typeof(string), typeof(PCItemWithStatus),
            new PropertyMetadata(null, (d, e) => ((PCItemWithStatus)d).ShowClient()));

        public static readonly DependencyProperty OverrideThemeProperty = DependencyProperty.Register(nameof(OverrideTheme), typeof(object), typeof(PCItemWithStatus));

        public string UId
        {
            get => (string)GetValue(UIdProperty);
            set => SetValue(UIdProperty, value);
        }

        /// <summary>The theme the item is drawn in (null: the program's).</summary>
        public object OverrideTheme
        {
            get => GetValue(OverrideThemeProperty);
            set => SetValue(OverrideThemeProperty, value);
        }

        /// <summary>The same margin on all four sides.</summary>
        public double MarginAllSides
        {
            get => Margin.Left;
            set => Margin = new Thickness(value);
        }

        public PCItemWithStatus()
        {
            InitializeComponent();
        }

        private void ShowClient()
        {
            var client = SKvmControl.GetInstance()?.GetStatus().Clients.FirstOrDefault(c => c.Id == UId);
            NameText.Text = client?.Name ?? UId;
            StatusText.Opacity = client?.IsOnline == true ? 1 : 0.4;
        }
    }
}
