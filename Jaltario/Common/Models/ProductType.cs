namespace Jaltario.Common.Models
{
    public enum ProductType
    {
        /// <summary>
        /// imaccounts = 3 gives it the same value as ima. The numbering then continues at 4 with
        /// targets, so the two names cannot be told apart by value.
        /// </summary>
        none, cards, accounts, ima, imaccounts = 3, targets, loans, autopayments, autosubscriptions, longOffers,

        /// <summary>
        /// Телеком. Телефон, связанный заявкой между банком и телеком-оператором.
        /// </summary>
        telecomPhone,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        Deposit,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Card = cards,
        Account = accounts,
        Ima = ima,
        IMA = ima,
        MetalAccount = imaccounts,
        Target = targets,
        Loan = loans
    }
}
