/*
 * Exposes the user's permissions as PermissionValue properties, one per service or display option,
 * all read-only. LoadCache and LoadPermissions are the asynchronous loaders, and nothing in this
 * contract fixes the order they run in.
 */
using Jaltario.Common.Models;

namespace Jaltario.Common.Configuration
{
    public interface IUserConfigurations
    {
        PermissionValue SyncContactPermission { get; }

        PermissionValue MailPermission { get; }

        PermissionValue SbtWidgetPermission { get; }

        PermissionValue DisplayMethodNotifyPushMApi { get; }

        PermissionValue DisplayMethodNotifyPushMApiWP { get; }

        //Редактировать
        PermissionValue PensionServicePermission { get; }

        //Переводить
        PermissionValue PensionTransferPermission { get; }

        //Запрашивать выписку
        PermissionValue PensionReportPermission { get; }

        PermissionValue CreditCardDebtInfoPermission { get; }

        PermissionValue LoyaltyService { get; }

        PermissionValue AlfPermission { get; }

        PermissionValue MobileBankRegistration { get; }

        PermissionValue DisplayInputLine900 { get; }

        PermissionValue TargetsPermission { get; }

        PermissionValue WalletLogin { get; }

        PermissionValue OmniChannelHistoryService { get; }

        PermissionValue ClientPromoCodeMobile { get; }

        PermissionValue CreatePromoAccountOpeningClaimMobileService { get; }



        /// <summary>
        /// Both loaders return a Task with no result, so callers await them and then read the
        /// outcome through the properties above.
        /// </summary>
        System.Threading.Tasks.Task LoadCache();

        System.Threading.Tasks.Task LoadPermissions();
    }
}
