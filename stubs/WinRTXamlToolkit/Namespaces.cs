// WinRTXamlToolkit namespaces that files import and from which they use nothing.
namespace WinRTXamlToolkit.Controls.Extensions { }
