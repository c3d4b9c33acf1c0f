namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// None is 0. The values follow declaration order, so append new actions at the end.
    /// </summary>
    public enum GeneralGroupsStatisticActionType
    {
        /// <summary>
        /// A renumbered action would change the meaning of any stored statistics.
        /// </summary>
        None,
        OpenProductDetails,
        OpenProductOperation,
        OpenBankDetails,
        Edit,
        CreateAccount,
        CreateIma,
        CreateTarget,
        BlockCard,
        CloseAccount,
        CloseTarget,
        Payment,
        PaymentFromDetails,
        BuySellCurrency,
        BuySellMetall,
        GroupItemSelect,
        GroupOpen,
        GroupClose,
        GroupShowMore
    }
}
