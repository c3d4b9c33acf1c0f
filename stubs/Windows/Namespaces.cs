// Windows Runtime namespaces that files of the app import and from which they use no type.
namespace Windows.Globalization.DateTimeFormatting { }
namespace Windows.ApplicationModel.DataTransfer.ShareTarget { }
