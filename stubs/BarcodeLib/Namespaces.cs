// Namespaces of the BarcodeLib barcode reader SDK that built files import and from which they use nothing.
namespace BarcodeLib.BarcodeReader.mobile { }

namespace BarcodeLib.Helpers { }
