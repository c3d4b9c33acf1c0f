/*
 * Minimal contract for something that can be run through a single parameterless Invoke call.
 */
namespace Jaltario.Common.Managers
{
    public interface IBankServiceAction
    {
        #region Методы

        void Invoke();

        #endregion Методы
    }
}
