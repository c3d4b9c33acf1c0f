/*
 * Chooses and runs the page navigation for a history operation based on its payment form type.
 * Init registers concrete navigators in a Caliburn SimpleContainer, keyed by the enum name, with
 * PaymentNavigator as the default. NavigateTo resolves a new navigator, hands it the operation,
 * and then either navigates to the subclass's view-model type with its parameter or runs the
 * subclass's fallback action. The static Init must run before any NavigateTo call.
 */
using System;
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Payments;
using Jaltario.Utils;

namespace Jaltario.Components.Navigators
{
    
        public abstract class OperationHistoryNavigator
        {
            /// <summary>
            /// Set once by Init and read by every static lookup; Create and GetNavigator depend on
            /// it being set.
            /// </summary>
            private static SimpleContainer _container;

            protected readonly INavigationService _navigationService;
            protected readonly IStatusMessageService _statusMessageService;

            public abstract bool CanNavigate { get; }

            public abstract object NavigationParameter { get; }

            public abstract Type NavigationType { get; }

            public abstract void CanNotNavigateAction();

            public static void Init(SimpleContainer container)
            {
                _container = container;

                // Registered under its own type without a key; it serves as the fallback for each
                // form type not mapped below.
                _container.PerRequest<PaymentNavigator>();

                // Each mapping is stored under the enum name; for example,
                // PaymentFormType.PensionTransfer is stored under "PensionTransfer".
                AddNavigatorType<PensionTransferNavigator>(PaymentFormType.PensionTransfer);
                AddNavigatorType<PensionStatementNavigator>(PaymentFormType.PensionStatement);

            }
            


            public static void NavigateTo(HistoryOperation operation)
            {
                var navigator = Create(operation);

                // The subclass decides from the operation given to Init; when it refuses, only its
                // own fallback action runs and no navigation happens.
                if (!navigator.CanNavigate)
                {
                    navigator.CanNotNavigateAction();
                    return;
                }

                navigator.NavigateTo();
            }


            private static OperationHistoryNavigator Create(HistoryOperation operation)
            {
                // PerRequest registration means each call resolves a fresh navigator, which then
                // receives this operation.
                var navigator = GetNavigator(operation.Form.Value);
                navigator.Init(operation);
                return navigator;
            }

            private static void AddNavigatorType<T>(PaymentFormType key) where T : OperationHistoryNavigator
            {
                var keyStr = key.ToString();
                _container.PerRequest<OperationHistoryNavigator, T>(keyStr);
            }

            private static OperationHistoryNavigator GetNavigator(PaymentFormType type)
            {
                // A form type with no keyed registration yields null here, so the PaymentNavigator
                // fallback is used.
                return _container.GetInstance<OperationHistoryNavigator>(type.ToString()) ?? _container.GetInstance<PaymentNavigator>();
            }


            protected HistoryOperation Operation { get; private set; }

            protected OperationHistoryNavigator(IAdvancedNavigationService navigationService, IStatusMessageService statusMessageServise)
            {
                _navigationService = navigationService;
                _statusMessageService = statusMessageServise;
            }



            /// <summary>
            /// Rejects a null operation before storing it, so InitInternal and the abstract members
            /// can rely on Operation being set.
            /// </summary>
            protected void Init(HistoryOperation operation)
            {
                if (operation == null)
                {
                    throw new ArgumentNullException("operation");
                }

                Operation = operation;
                InitInternal();
            }

            /// <summary>
            /// Empty hook that runs right after Operation is assigned; subclasses can override it
            /// to prepare values for CanNavigate or NavigationParameter.
            /// </summary>
            protected virtual void InitInternal()
            {
                
            }

            private void NavigateTo()
            {
                // Reached only when CanNavigate is true; it navigates by view-model type with the
                // parameter the subclass supplies.
                _navigationService.NavigateToViewModel(NavigationType, NavigationParameter);
            }
        }
}
