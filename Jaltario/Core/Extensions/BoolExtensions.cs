namespace Jaltario.Core.Extensions
{
    public static class BoolExtensions
    {
        /// <summary>
        /// "true" or "false", as the server writes flags in its forms.
        /// </summary>
        public static string ToLowerString(this bool value)
        {
            return value ? "true" : "false";
        }
    }
}
