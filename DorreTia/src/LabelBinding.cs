using System.Windows;
using System.Windows.Markup;

namespace DorreTia
{
    /// <summary>
    /// The program's text of a key in XAML ({Label:LabelBinding key}), following the language the
    /// user picks, as {DynamicResource key} does. CustomCode names whom the text is shown for
    /// (localClient: this PC); the texts don't differ by it.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class LabelBinding : MarkupExtension
    {
        public string Key { get; set; }
        public string CustomCode { get; set; }

        public LabelBinding()
        {
        }

        public LabelBinding(string key)
        {
            Key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new DynamicResourceExtension(Key).ProvideValue(serviceProvider);
        }
    }
}
