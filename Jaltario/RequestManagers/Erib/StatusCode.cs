namespace Jaltario.Contracts.Enums
{
    /// <summary>
    /// Коды статуса ответа ЕРИБ (Status.Code).
    /// </summary>
    public static class StatusCode
    {
        public const int OK = 0;
    }
}

namespace Jaltario.Common.Enums
{
    /// <summary>
    /// Коды статуса ответа ЕРИБ (Status.Code).
    /// </summary>
    public static class Code
    {
        public const int Success = 0;
    }
}
