namespace Jaltario.Common.Models
{
    /// <summary>
    /// A message that something waits on until Finish is called.
    /// </summary>
    public interface IWaitableMessage
    {
        /// <summary>
        /// The expected value of the waiting method
        /// </summary>
        object DefaultResult { get; set; }
        /// <summary>
        /// Finish supplies the result that the waiting side receives in place of DefaultResult.
        /// </summary>
        void Finish(object result);

        /// <summary>
        /// The task the waiting side awaits; it completes when Finish is called.
        /// </summary>
        System.Threading.Tasks.Task<object> AsTask();
    }
}
