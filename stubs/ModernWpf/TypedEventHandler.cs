// Stand-in for the ModernWpfUI package's event delegate (not served here): the handler shape,
// (sender, args), of ContentDialog.Closing/Closed and AutoSuggestBox.TextChanged.
namespace ModernWpf;

public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
