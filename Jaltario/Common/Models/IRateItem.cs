namespace Jaltario.Common.Models
{
    /// <summary>
    /// All three values are exposed as strings and are not parsed here, so callers must convert
    /// them themselves before doing arithmetic.
    /// </summary>
    public interface IRateItem
    {
        /// <summary>
        /// Коэффициент увеличения для получения числовых кодов валют и драгоценных металлов (табл. 1)
        /// </summary>
        string Scale { get; }

        /// <summary>
        /// Номинал курса (ценовой группы) по национальной справочной таблице профессионального участника (банка).
        /// </summary>
        string Amount { get; }

        /// <summary>
        /// Числовой код валюты (драгоценного металла) по ОКВ (ОКВМ) (классификатор ОК 014-94)
        /// </summary>
        string Code { get; }
    }
}
