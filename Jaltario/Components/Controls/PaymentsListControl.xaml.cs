/*
 * Builds the grouped menu of transfer and payment entry points that the control displays, and
 * reports which screen the user picked. Each bindable setting that has a change callback ends in
 * Refresh. Refresh rebuilds at once if the control has loaded; otherwise it leaves a pending flag
 * that ControlLoaded picks up. CreateList asks the Create…Group methods for PaymentGroup
 * collections, choosing which groups to include from the boolean settings, and assigns the result
 * to PaymentListSourse. Each PaymentItem carries a RelayCommand that ItemClick runs; the command
 * raises ItemSelected through OnItemSelected with a view model type, parameters and optional
 * analytics data, and subscribers handle the navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Jaltario.Interfaces;
using Jaltario.Stands.Erib;
using Jaltario.Common;
using Jaltario.ServicePayment;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Jaltario.ViewModels.Payments.ServicesPayment;
using Jaltario.ViewModels.Payments.AutoPayment;
using Jaltario.ViewModels.Payments.Template;
using Caliburn.Micro;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.ViewModels;
using Jaltario.Common.Utils;
using Jaltario.Interfaces.CrowdGifting;
using Jaltario.ViewModels.Gosuslugi;
using Jaltario.ViewModels.Payments.Crowdgifting;
using Jaltario.ViewModels.Payments.ServicesPaymentRecommended;
using Jaltario.ViewModels.Search;
using Jaltario.Workflow;

namespace Jaltario.Components.Controls
{
    /// <summary>
    /// Предоставляет вложенность дочерних платежей верхних уровней и адаптеры для отображения верхнеуровневых платежей в списке.
    /// </summary>
    public sealed partial class PaymentsListControl : UserControl
    {
        /// <summary>
        /// ARGB colour string, assigned as DescriptionColor to the secondary description line of
        /// several items in the transfer and state-service groups.
        /// </summary>
        private const string SbBlackColor3 = "#B2000000";
        /// <summary>
        /// Set on first load and never cleared in this code. While it is false, Refresh only
        /// records that a rebuild is pending instead of building.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Starts true so that the first load builds the list even when no setting changed before
        /// it. Refresh sets it again for any change that arrives before the control has loaded.
        /// </summary>
        private bool _needUpdate = true;

        public PaymentsListControl()
        {
            InitializeComponent();
        }

        #region props

        /// <summary>
        /// Счетчик для запросов денег
        /// </summary>
        public string CrowdgiftingUnreadCount
        {
            // Money-request count shown as text on the crowdgifting item. Its registration has no
            // change callback, so a new value appears only after another setting triggers a
            // rebuild.
            get { return (string)GetValue(CrowdgiftingUnreadCountProperty); }
            set { SetValue(CrowdgiftingUnreadCountProperty, value); }
        }

        /// <summary>
        /// ид иконок для каждой группы
        /// </summary>
        public IPrimaryServicePaymentIds ServicePaymentIds
        {
            // Category ids that the four built-in service items pass as both Id and CategoryId.
            // The ids are read when an item is clicked, not when the list is built.
            get { return (IPrimaryServicePaymentIds)GetValue(PrimaryServicePaymentIdsProperty); }
            set { SetValue(PrimaryServicePaymentIdsProperty, value); }
        }

        /// <summary>
        /// Доступнос краудгифтинга показывать или нет
        /// </summary>
        public bool ShowСraudgifting
        {
            // Adds the money-requests item to the ordinary transfer group only. It has no effect
            // in autopayment mode, because CreateAutoPaymentTransferGroup builds that group
            // instead.
            get { return (bool)GetValue(ShowСraudgiftingProperty); }
            set { SetValue(ShowСraudgiftingProperty, value); }
        }

        /// <summary>
        /// От какой карты доступен перевод
        /// </summary>
        public string FromProductId
        {
            // Product handed to most launched flows as the pre-selected source. A null or empty
            // value also makes the currency item appear in the transfer group.
            get { return (string)GetValue(FromProductIdProperty); }
            set { SetValue(FromProductIdProperty, value); }
        }

        /// <summary>
        /// показывать списко для автопереводов
        /// </summary>
        public bool IsAutoPayment
        {
            // Switches the list into autopayment mode. This mode swaps in the autotransfer group,
            // drops the other group, hides the marketplace and QR items, and forwards the flag to
            // the service flows.
            get { return (bool)GetValue(IsAutoPaymentProperty); }
            set { SetValue(IsAutoPaymentProperty, value); }
        }

        /// <summary>
        /// доступно подключение автоперевода
        /// </summary>
        public bool ShowAutoTransfer
        {
            // Consulted only in autopayment mode. There it decides whether the autotransfer group
            // exists and whether the services group shows its header.
            get { return (bool)GetValue(ShowAutoTransferProperty); }
            set { SetValue(ShowAutoTransferProperty, value); }
        }

        /// <summary>
        /// Показывать маркетплейс 
        /// </summary>
        public bool Marketplace
        {
            // Read only outside autopayment mode, where it adds the recommended-categories item to
            // the services group.
            get { return (bool)GetValue(MarketplaceProperty); }
            set { SetValue(MarketplaceProperty, value); }
        }
        /// <summary>
        /// Показывать qr-code
        /// </summary>
        public bool QrCode
        {
            // Read only outside autopayment mode, where it adds the QR-code payment item to the
            // services group.
            get { return (bool)GetValue(QrCodeProperty); }
            set { SetValue(QrCodeProperty, value); }
        }
        /// <summary>
        /// Показывать госуслуги
        /// </summary>
        public bool IsGosuslugi
        {
            // The state-services group appears only when this is true and at least one of
            // IsPensionTransfer or IsPensionReport is also true.
            get { return (bool)GetValue(IsGosuslugiProperty); }
            set { SetValue(IsGosuslugiProperty, value); }
        }
        /// <summary>
        /// Боказывать перевод пенсии
        /// </summary>
        public bool IsPensionTransfer
        {
            // Adds the pension-transfer item to the state-services group and, together with
            // IsGosuslugi, can make that group appear.
            get { return (bool)GetValue(IsPensionTransferProperty); }
            set { SetValue(IsPensionTransferProperty, value); }
        }
        /// <summary>
        /// Показывать запрос выписки из ПФР
        /// </summary>
        public bool IsPensionReport
        {
            // Adds the pension-report item, placed before the transfer item, and can make the
            // state-services group appear.
            get { return (bool)GetValue(IsPensionReportProperty); }
            set { SetValue(IsPensionReportProperty, value); }
        }

        #endregion

        /// <summary>
        /// Сработает при каждом изменении свойства
        /// </summary>
        /// <param name="d"></param>
        /// <param name="eventArgs"></param>
        private static void OnSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            // Property-changed callbacks are static, so the sender is cast back to the control
            // instance whose setting changed before its list is refreshed.
            if (!(d is PaymentsListControl)) return;
            var pl = d as PaymentsListControl;
            pl.Refresh();
        }

        /// <summary>
        ///обновляем список когда загружен контрол
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            // Marks the control as loaded first, so that later setting changes rebuild immediately
            // instead of being deferred.
            _isLoaded = true;
            if (_needUpdate)
            {
                // The flag is cleared before building, so a pending change results in exactly one
                // CreateList call on load.
                _needUpdate = false;
                CreateList();
            }
        }

        private void Refresh()
        {
            // If the control has loaded, the list is rebuilt synchronously. Before load, only the
            // flag is set, so several early changes collapse into the single build in
            // ControlLoaded.
            if (_isLoaded)
            {
                CreateList();
                return;
            }
            _needUpdate = true;
        }

        private void ItemClick(object sender, ItemClickEventArgs e)
        {

            // An item that is not a PaymentItem, or that has no command, yields a null canExecute
            // and the click is ignored. The command runs only when CanExecute returns true.
            var item = e.ClickedItem as PaymentItem;
            var canExecute = item?.Command?.CanExecute(null);
            if (canExecute != null && canExecute.Value)
                item.Command.Execute(null);
        }


        /// <summary>
        /// Событие выбрана ViewModel
        /// </summary>
        public event EventHandler<PaymentItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// Выбрана ViewModel
        /// </summary>
        /// <param name="viewModelType">Тип вьюмодели</param>
        /// <param name="parameter">Параметры вьюмодели</param>
        /// <param name="analyticsEventName">Название события</param>
        /// <param name="analyticsParameters">Параметры события</param>
        private void OnItemSelected(
            Type viewModelType, object parameter = null, 
            string analyticsEventName = "", Dictionary<string, string> analyticsParameters = null)
        {
            // Every item command in this control ends here. If nothing has subscribed, the
            // selection is dropped without any other effect.
            if (ItemSelected != null)
            {
                ItemSelected.Invoke(this, new PaymentItemSelectedEventArgs(
                    viewModelType, parameter, analyticsEventName: analyticsEventName, analyticsParameters: analyticsParameters));
            }
        }


        /// <summary>
        /// создает список групп и вставляет в представление
        /// </summary>
        private void CreateList()
        {
            // Groups are added in a fixed order: transfers, services, state services, then other.
            // With default settings the list holds transfers, services and other. With
            // IsAutoPayment true and ShowAutoTransfer false it holds only the services group, and
            // that group's header is collapsed.
            var paymentGroups = new ObservableCollection<PaymentGroup>();
            // In autopayment mode the transfer group is either the autotransfer variant or left
            // out entirely. Otherwise it is always the full transfer group.
            var transferGroup = IsAutoPayment
                    ? (ShowAutoTransfer ? CreateAutoPaymentTransferGroup() : null)
                    : CreateTransferGroup();
            if (transferGroup != null)
                paymentGroups.Add(transferGroup);

            var servicesGroup = CreateServiseGroup();
            // The services group is added in every mode, so the list is never empty after a
            // rebuild.
            paymentGroups.Add(servicesGroup);

            if (IsGosuslugi)
            {
                // With both pension flags false the state-services group would be built empty, so
                // it is created only when at least one of them is set.
                if (IsPensionTransfer || IsPensionReport)
                {
                    var gosGroup = CreateGosuslugiGroup();
                    paymentGroups.Add(gosGroup);
                }
            }

            if (!IsAutoPayment)
            {
                // Templates and autopayments entries are offered only outside autopayment mode.
                var otherGroup = CreateOtherGroup();
                paymentGroups.Add(otherGroup);
            }

            // Each rebuild assigns a new collection to the source, so the whole list is recreated
            // rather than patched. Commands from earlier builds stay only on the items that were
            // replaced.
            PaymentListSourse.Source = paymentGroups;
        }

        /// <summary>
        /// Создает группу переводов
        /// </summary>
        /// <returns></returns>
        private PaymentGroup CreateTransferGroup()
        {
            // просто переводы
            var transfersList = new PaymentGroup(PaymentGroupType.Transfers);

            // между своими счетами
            transfersList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_transfer_own.png",
                Name = LocalizeStrings.Get("Между своими счетами"),
                Command = new RelayCommand(() =>
                {
                    // The lambda reads FromProductId when the item is clicked, not when the list
                    // is built, so the current value becomes PreSelectedFromResource.
                    var param = new PayParameters
                    {
                        PaymentType = PaymentFormType.OwnCardTransfer,
                        Header = LocalizeStrings.Get("ПЕРЕВОД МЕЖДУ СВОИМИ СЧЕТАМИ"),
                        FieldPrepareParameters = new FieldsPrepareParameters { PreSelectedFromResource = FromProductId }
                    };

                    OnItemSelected(typeof (PaymentViewModel), param);
                }),
            });

            // Клиенту банка
            transfersList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_transfer_sberclient.png",
                Name = LocalizeStrings.Get("Клиенту Сбербанка"),
                Description = LocalizeStrings.Get("На карту или счет"),
                DescriptionColor = SbBlackColor3,
                Command = new RelayCommand(() =>
                {
                    // This and the next two items all open the same first-step view model. They
                    // differ only in validation type, and only this one sets IsOurTransfer.
                    var param = new P2PTransferParameters
                    {
                        Type = TextBoxValidationType.Auto,
                        IsOurTransfer = true,
                        PreSelectedFromResource = FromProductId
                    };
                    OnItemSelected(typeof (P2PTransferFirstStepViewModel), param);
                })
            });

            // На карту другого банка
            transfersList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_transfer_to_card.png",
                Name = LocalizeStrings.Get("На карту в другой банк"),
                Command = new RelayCommand(() =>
                {
                    var param = new P2PTransferParameters
                    {
                        Type = TextBoxValidationType.CardNumber,
                        PreSelectedFromResource = FromProductId
                    };
                    OnItemSelected(typeof (P2PTransferFirstStepViewModel), param);
                })
            });

            // На счет в другом банке
            transfersList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_transfer_to_acc.png",
                Name = LocalizeStrings.Get("На счет в другой банк"),
                Command = new RelayCommand(() =>
                {
                    var param = new P2PTransferParameters
                    {
                        Type = TextBoxValidationType.AccountNumber,
                        PreSelectedFromResource = FromProductId
                    };
                    OnItemSelected(typeof (P2PTransferFirstStepViewModel), param);
                })
            });

            // курсы, покупка и продажа валюты
            if (string.IsNullOrEmpty(FromProductId))
            {
                // The currency item is added only when no source product is set. For example,
                // FromProductId null or "" adds it, while "123" leaves it out.
                transfersList.Add(new PaymentItem
                {
                    ImageUrl = "/Resources/Images/Operations/icn_rates.png",
                    Name = LocalizeStrings.Get("Валюты и металлы"),
                    Description = LocalizeStrings.Get("Купить или продать"),
                    DescriptionColor = SbBlackColor3,
                    Command = new RelayCommand(() => { OnItemSelected(typeof (RatesViewModel)); })
                });
            }

            // запросы денег
            if (ShowСraudgifting)
            {
                // Count is read once, at build time. A value of "0" becomes null, while any other
                // text, including null or "5", is passed on unchanged.
                transfersList.Add(new PaymentItem
                {
                    ImageUrl = "/Resources/Images/Operations/icn_request.png",
                    Name = LocalizeStrings.Get("Запросы денег"),
                    Command = new RelayCommand(() => { OnItemSelected(typeof(CrowdgiftingViewModel)); }),
                    Count = CrowdgiftingUnreadCount == "0" ? null : CrowdgiftingUnreadCount,
                });
            }
            return transfersList;
        }

        /// <summary>
        /// переводы для автоперевода
        /// </summary>
        /// <returns></returns>
        private PaymentGroup CreateAutoPaymentTransferGroup()
        {
            // Autopayment counterpart of the transfer group. It has only two items, and neither
            // passes FromProductId.
            var transfersList = new PaymentGroup(PaymentGroupType.Transfers);
            transfersList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_transfer_own.png",
                Name = LocalizeStrings.Get("Между своими счетами"),
                Command = new RelayCommand(() =>
                {
                    var param = new PayParameters
                    {
                        PaymentType = PaymentFormType.AutoTransferCreate,
                        Header = LocalizeStrings.Get("ПОДКЛЮЧЕНИЕ АВТОПЕРЕВОДА")
                    };

                    // Autopayment setup opens the generic payment screen. The actual form type, a
                    // transfer between own accounts, travels as a custom parameter, while
                    // PaymentType marks the flow as an autotransfer.
                    param.AddCustomParameter(
                        new AutoPaymentParams
                        {
                            Type = PaymentFormType.OwnCardTransfer
                        });

                    OnItemSelected(typeof (PaymentViewModel), param);
                })
            });

            transfersList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_transfer_sberclient.png",
                Name = LocalizeStrings.Get("Клиенту Сбербанка"),
                Command = new RelayCommand(() =>
                {
                    // Opens the same first-step view model as the ordinary same-bank transfer, but
                    // with IsAutoTransfer set and a fixed title.
                    var param = new P2PTransferParameters
                    {
                        Title = "ПОДКЛЮЧЕНИЕ АВТОПЕРЕВОДА",
                        Type = TextBoxValidationType.Auto,
                        IsAutoTransfer = true,
                        IsOurTransfer = true
                    };
                    OnItemSelected(typeof(P2PTransferFirstStepViewModel), param);
                })
            });
            return transfersList;
        }

        /// <summary>
        /// Встроенные платежи
        /// </summary>
        private PaymentGroup CreateServiseGroup()
        {
            //Платежи и сервисы
            var serviceList = new PaymentGroup(PaymentGroupType.Payments);

            // не выводим заголовок только для автопереводов
            serviceList.HeaderVisibility = (IsAutoPayment && !ShowAutoTransfer) ? Visibility.Collapsed : Visibility.Visible;

            // мобильная связь
            serviceList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_paid_phone.png",
                Name = LocalizeStrings.Get("Мобильная связь"),
                Command = new RelayCommand(() =>
                {
                    // The ?. operator makes both Id and CategoryId null when no ids object is set;
                    // otherwise one category id fills both. IsAutoPayment is forwarded so the same
                    // service flow is used for autopayment setup. The services group header is
                    // collapsed only when no transfer group sits above it.
                    var param = new ServicesPaymentParameters
                    {
                        Id = ServicePaymentIds?.Mobile.ToString(),
                        CategoryId = ServicePaymentIds?.Mobile.ToString(),
                        Title = LocalizeStrings.Get("Мобильная связь"),
                        IsAutoPayment = IsAutoPayment,
                        FromProductId = FromProductId
                    };
                    OnItemSelected(typeof(ServicesPaymentViewModel), param);
                })

            });

            // ЖКХ & Домтел
            serviceList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_paid_gkh.png",
                Name = LocalizeStrings.Get("ЖКХ и домашний телефон"),
                Command = new RelayCommand(() =>
                {
                    // The four built-in categories differ only in icon, title and the id property
                    // they read from ServicePaymentIds.
                    var param = new ServicesPaymentParameters
                    {
                        Id = ServicePaymentIds?.GKH.ToString(),
                        CategoryId = ServicePaymentIds?.GKH.ToString(),
                        Title = LocalizeStrings.Get("ЖКХ и домашний телефон"),
                        IsAutoPayment = IsAutoPayment,
                        FromProductId = FromProductId
                    };
                    OnItemSelected(typeof(ServicesPaymentViewModel), param);
                })
            });

            // Интернет
            serviceList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_paid_internet.png",
                Name = LocalizeStrings.Get("Интернет и ТВ"),
                Command = new RelayCommand(() =>
                {
                    var param = new ServicesPaymentParameters
                    {
                        Id = ServicePaymentIds?.InternetAndTV.ToString(),
                        CategoryId = ServicePaymentIds?.InternetAndTV.ToString(),
                        Title = LocalizeStrings.Get("Интернет и ТВ"),
                        IsAutoPayment = IsAutoPayment,
                        FromProductId = FromProductId
                    };
                    OnItemSelected(typeof(ServicesPaymentViewModel), param);
                })
            });

            // Налоги
            serviceList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icn_paid_taxes.png",
                Name = LocalizeStrings.Get("Налоги, штрафы, ГИБДД"),
                Command = new RelayCommand(() =>
                {
                    var param = new ServicesPaymentParameters
                    {
                        Id = ServicePaymentIds?.Taxes.ToString(),
                        CategoryId = ServicePaymentIds?.Taxes.ToString(),
                        Title = LocalizeStrings.Get("Налоги, штрафы, ГИБДД"),
                        IsAutoPayment = IsAutoPayment,
                        FromProductId = FromProductId
                    };
                    OnItemSelected(typeof(ServicesPaymentViewModel), param);
                })
            });


            // не выводим для автопереводов
            if (!IsAutoPayment)
            {
                if (Marketplace)
                {
                    // Маркетплейс
                    serviceList.Add(new PaymentItem
                    {
                        ImageUrl = "/Resources/Images/Operations/icon_favorite_categories.png",
                        Name = LocalizeStrings.Get("Рекомендуем"),
                        Command = new RelayCommand(() =>
                        {
                            // This item passes FromProductId as a bare string, unlike the other
                            // items, which wrap it in a parameter object.
                            OnItemSelected(typeof(RecommendedCategoriesViewModel), FromProductId);
                        })
                    });
                }

                // оплата по QR-коду
                if (QrCode)
                {
                    // Работаем только со сканером штрих-кодов.
                    serviceList.Add(new PaymentItem
                    {
                        ImageUrl = "/Resources/Images/Operations/icn_qr.png",
                        Name = LocalizeStrings.Get("Оплата по QR-коду"),
                        Command = new RelayCommand(async () =>
                        {
                            // ItemSelected is raised only after the awaited camera check
                            // completes. If the check throws, no selection is raised.
                            await IoC.Get<ICapabilitiesService>().CheckCameraAccess();
                            var param = new ServicesPaymentParameters {FromProductId = FromProductId};
                            OnItemSelected(typeof(BarcodeReaderViewModel), param);
                        })
                    });
                }
            }

            // Платежи - остальное
            serviceList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icon_lense.png",
                Name = LocalizeStrings.Get("Остальное"),
                Command = new RelayCommand(() =>
                {
                    // The catch-all search item is added in every mode. It is the only item in
                    // this group that sends an analytics event name and parameters, marking the
                    // source as the list.
                    var param = new ServicesPaymentParameters {IsAutoPayment = IsAutoPayment,FromProductId = FromProductId};
                    OnItemSelected(typeof(SearchServiceViewModel), param, "Search Global Click", new Dictionary<string, string> { {"from","list"} });
                }),

            });

            return serviceList;
        }

        /// <summary>
        /// Остальное
        /// </summary>
        private PaymentGroup CreateOtherGroup()
        {
            // Built only outside autopayment mode, and placed last by CreateList.
            var importList = new PaymentGroup(PaymentGroupType.Other);

            // шаблоны
            importList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/btn_favorites.png",
                Name = LocalizeStrings.Get("Шаблоны"),
                Command = new RelayCommand(() => { OnItemSelected(typeof(TemplatesListViewModel)); })

            });

            // автоплатежи
            importList.Add(new PaymentItem
            {
                ImageUrl = "/Resources/Images/Operations/icon_autopayments.png",
                Name = LocalizeStrings.Get("Автоплатежи"),
                Command = new RelayCommand(() =>
                {
                    // Only FromProductId is passed on to the autopayments view model.
                    var param = new AutoPaymentsPaymentParameters
                    {
                        FromProductId = FromProductId
                    };
                    OnItemSelected(typeof(AutoPaymentsViewModel), param);
                })
            });

            return importList;
        }

        /// <summary>
        /// Гос услуги
        /// </summary>
        private PaymentGroup CreateGosuslugiGroup()
        {
            // Items follow the flag checks in order, report first and then transfer. Both open the
            // same drafts view model with a different FlowType and an analytics name built from
            // that flow's name.
            var otherGroup = new PaymentGroup(PaymentGroupType.Gosuslugi);

            // Выписка из ПФР
            if (IsPensionReport)
            {
                otherGroup.Add(new PaymentItem
                {
                    ImageUrl = "/Resources/Images/Operations/gos_statement_in_PFR.png",
                    Name = LocalizeStrings.Get("Выписка из ПФР"),
                    Description = LocalizeStrings.Get("Пенсионные накопления"),
                    DescriptionColor = SbBlackColor3,
                    Command = new RelayCommand(() =>
                    {
                        OnItemSelected(typeof(ListDraftsViewModel),
                            new GosParametrs { FlowType = FlowType.PensionReport},
                            $"Payments Gosuslugi {FlowType.PensionReport.GetFlowName()} Click");
                    })
                });
            }

            // Перевод пенсии
            if (IsPensionTransfer)
            {
                otherGroup.Add(new PaymentItem
                {
                    ImageUrl = "/Resources/Images/Operations/gos_transfer_pensions.png",
                    Name = LocalizeStrings.Get("Перевод пенсии в Сбербанк"),
                    Command = new RelayCommand(() =>
                    {
                        OnItemSelected(typeof(ListDraftsViewModel),
                            new GosParametrs { FlowType = FlowType.PensionTransfer },
                            $"Payments Gosuslugi {FlowType.PensionTransfer.GetFlowName()} Click");
                    })
                });
            }
            return otherGroup;
        }

        /// <summary>
        /// Unlike every other property here, this one has no change callback. Its default is the
        /// text "0", which CreateTransferGroup turns into a null Count.
        /// </summary>
        public static readonly DependencyProperty CrowdgiftingUnreadCountProperty =
            DependencyProperty.Register("CrowdgiftingUnreadCount", typeof(string), typeof(PaymentsListControl),
                new PropertyMetadata("0"));

        /// <summary>
        /// Registered with type object while the wrapper casts to IPrimaryServicePaymentIds. The
        /// default instance is created once in the metadata and shared by every control that keeps
        /// the default.
        /// </summary>
        public static readonly DependencyProperty PrimaryServicePaymentIdsProperty =
            DependencyProperty.Register("ServicePaymentIds", typeof(object), typeof(PaymentsListControl),
                new PropertyMetadata(new BasePrimaryServicePaymentIds(), OnSettingsChanged));

        /// <summary>
        /// This and all the following properties rebuild the list through OnSettingsChanged
        /// whenever their value changes.
        /// </summary>
        public static readonly DependencyProperty ShowСraudgiftingProperty =
            DependencyProperty.Register("ShowСraudgifting", typeof(bool), typeof(PaymentsListControl),
                new PropertyMetadata(false, OnSettingsChanged));

        /// <summary>
        /// The default is null, so until it is set, flows get no pre-selected product and the
        /// currency item is shown.
        /// </summary>
        public static readonly DependencyProperty FromProductIdProperty =
            DependencyProperty.Register("FromProductId", typeof(string), typeof(PaymentsListControl),
                new PropertyMetadata(null, OnSettingsChanged));

        /// <summary>
        /// The default is false, so a new control starts in ordinary mode with the full transfer
        /// group and the other group.
        /// </summary>
        public static readonly DependencyProperty IsAutoPaymentProperty =
            DependencyProperty.Register("IsAutoPayment", typeof(bool), typeof(PaymentsListControl),
                new PropertyMetadata(false, OnSettingsChanged));

        public static readonly DependencyProperty ShowAutoTransferProperty =
            DependencyProperty.Register("ShowAutoTransfer", typeof(bool), typeof(PaymentsListControl),
                new PropertyMetadata(false, OnSettingsChanged));

        public static readonly DependencyProperty MarketplaceProperty =
            DependencyProperty.Register("Marketplace", typeof(bool), typeof(PaymentsListControl),
                new PropertyMetadata(false, OnSettingsChanged));

        public static readonly DependencyProperty QrCodeProperty =
            DependencyProperty.Register("QrCode", typeof(bool), typeof(PaymentsListControl),
                new PropertyMetadata(false, OnSettingsChanged));

        public static readonly DependencyProperty IsGosuslugiProperty =
            DependencyProperty.Register("IsGosuslugi", typeof(bool), typeof(PaymentsListControl),
                new PropertyMetadata(false, OnSettingsChanged));

        public static readonly DependencyProperty IsPensionTransferProperty =
            DependencyProperty.Register("IsPensionTransfer", typeof(bool), typeof(PaymentsListControl),
                new PropertyMetadata(false, OnSettingsChanged));

        public static readonly DependencyProperty IsPensionReportProperty =
            DependencyProperty.Register("IsPensionReport", typeof(bool), typeof(PaymentsListControl),
                new PropertyMetadata(false, OnSettingsChanged));
    }
}
