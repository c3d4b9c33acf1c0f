namespace Jaltario.Common.Models
{
    /// <summary>
    /// Status code of a reply that succeeded (Status.Code).
    /// </summary>
    public static class ResultCode
    {
        public const int Success = 0;
    }

    /// <summary>
    /// Status codes of the permission replies.
    /// </summary>
    public static class GeneralCode
    {
        public const int Code_0 = 0;
    }

    /// <summary>
    /// Status codes of the template replies.
    /// </summary>
    public static class EribErrorCode
    {
        public const int NoError = 0;
    }
}
