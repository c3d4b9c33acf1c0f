// Windows Runtime namespaces that the built visual files import and from which they use no type.
namespace Windows.ApplicationModel.Core { }
namespace Windows.UI.Text { }
namespace Windows.UI.Input { }
namespace Windows.System.Display { }
