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
        GroupShowMore,
        /// <summary>
        /// Actions the groups and pages count. Each is a distinct value: the statistics manager keys its
        /// multipliers by every value, so an alias would repeat a key.
        /// </summary>
        ItemSelect,
        ItemViewOnPage,
        HeaderExpand,
        HeaderCollapse,
        SmoothScroll,
        Transfer,
        OpenAccount,
        ShowOffer,
        EmptyGroupAction,
        OpenTargetClick,
        NewTargetClick,
        OpenRates,
        ExchageCurrency,
        ExchangeMetal,
        GoalsAction,
        GroupRequest,
        StatementRequest,
        ShowRequisites
    }
}
