namespace Jaltario.Payments
{
    /// <summary>
    /// Доступные варианты выбора счета списания
    /// </summary>
    public enum AccountChoiceType
    {
        /// <summary>
        /// There is no none member, so ourAccount is 0 and is also the value of an unset field.
        /// </summary>
        ourAccount,
        externalAccount
    }
}
