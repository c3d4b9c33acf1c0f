namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. OTHER is a separate, explicit category.
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// Append new categories at the end so the existing values keep their numbers.
        /// </summary>
        none,
        OTHER, //другое
        AUTO, //на покупку автомобиля
        EDUCATION, //на получение образования
        RESERVE, //резервный остаток на счете
        RENOVATION, //на ремонт
        VACATION, //на отпуск
        APPLIANCE, //на покупку бытовой техники
        FURNITURE, //на обстановку квартиры
        BUSINESS, //на развитие бизнеса
        ESTATE, //на покупку недвижимости
        HOLIDAYS, //на праздник
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Other = OTHER,
        Simple = OTHER
    }
}
