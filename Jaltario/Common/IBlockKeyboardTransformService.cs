namespace Jaltario.Common
{
    /// <summary>
    /// Blocks the page shift the on-screen keyboard causes.
    /// </summary>
    public interface IBlockKeyboardTransformService
    {
    }
}

namespace Jaltario.Common
{
    /// <summary>
    /// A page that keeps its layout in place while the on-screen keyboard is shown.
    /// </summary>
    public interface IBlockableKeyboardTransformPage
    {
    }
}
