namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The states after it follow declaration order.
    /// </summary>
    public enum IMAState
    {
        none,
        opened,
        closed,
        /// <summary>
        /// A state for an account whose passbook is lost, kept apart from closed.
        /// </summary>
        lost_passbook, //потеряна сберкнижка
        arrested, //счет арестован
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Active = opened
    }
}
