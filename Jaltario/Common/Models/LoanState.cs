namespace Jaltario.Common.Models
{
    /// <summary>
    /// undefined is a separate value from none. none is 0, the unset default.
    /// </summary>
    public enum LoanState
    {
        /// <summary>
        /// The values follow declaration order, so append new states at the end.
        /// </summary>
        none,
        undefined, //неопределённое
        open, //действующий
        overdue, //просрочен
        closed, //погашен
    }
}
