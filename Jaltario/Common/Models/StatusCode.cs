namespace Jaltario.Common.Models
{
    /// <summary>
    /// Codes of the server status (Status.Code).
    /// </summary>
    public static class StatusCode
    {
        public const int Success = 0;
    }
}
