namespace Jaltario.Common.Models
{
    /// <summary>
    /// Информация о договоре.
    /// </summary>
    public interface IAgreementInfo
    {
        /// <summary>
        /// Номер договора.
        /// </summary>
        string Number { get; }

        /// <summary>
        /// Дата договора.
        /// </summary>
        string Date { get; }

        /// <summary>
        /// Дата пролонгации. Если null - значит пролонгация разрешена.
        /// </summary>
        string ProlongationRejectionDate { get; }
    }
}
