// Namespaces of Caliburn.Micro's portable part that built files import and from which they use nothing.
namespace Caliburn.Micro.Portable { }

namespace Caliburn.Micro.Portable.Extensions { }
