namespace Jaltario.Common.Models
{
    public enum RateType
    {
        /// <summary>
        /// none is 0 and covers a rate whose kind was not set.
        /// </summary>
        none,
        /// <summary>
        /// Курс валюты.
        /// </summary>
        currency,
        /// <summary>
        /// Курс драгметалла.
        /// </summary>
        metal,
        /// <summary>
        /// Выстраиваемый курс.
        /// </summary>
        extended
    }
}
