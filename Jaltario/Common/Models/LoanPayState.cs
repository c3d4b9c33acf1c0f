namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The payment states follow declaration order.
    /// </summary>
    public enum LoanPayState
    {
        /// <summary>
        /// none is the default for a state that was not set.
        /// </summary>
        none,
        paid, //прошел 
        current, //текущий
        future, //будущий
        fail //не прошел
    }
}
