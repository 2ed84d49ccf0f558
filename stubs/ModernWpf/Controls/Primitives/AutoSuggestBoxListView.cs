// Stand-in for the ModernWpfUI package's AutoSuggestBoxListView (not served here): the list of
// suggestions in AutoSuggestBox's popup (template part "SuggestionsList").
using System.Windows.Controls;

namespace ModernWpf.Controls.Primitives;

public class AutoSuggestBoxListView : ListView
{
}
