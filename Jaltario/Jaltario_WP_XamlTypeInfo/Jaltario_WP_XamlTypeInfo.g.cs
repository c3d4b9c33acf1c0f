#pragma warning disable 1591

namespace Jaltario.Jaltario_WP_XamlTypeInfo
{
    /// <summary>
    /// XamlTypeInfoProvider
    /// </summary>
    internal partial class XamlTypeInfoProvider
    {
        private int LookupTypeIndexByName(string typeName)
        {
            if (_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if (0 == global::System.String.CompareOrdinal(_typeNameTable[i], typeName))
                {
                    return i;
                }
            }
            return -1;
        }
               
        private int LookupTypeIndexByType(global::System.Type type)
        {
            if (_typeTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeTable.Length; i++)
            {
                if (object.ReferenceEquals(type, _typeTable[i]))
                {
                    return i;
                }
            }
            return -1;
        }
        private object Activate_6_IsEmptyStringToVisibilityConverter()
        {
            return new global::Jaltario.Utils.Converters.IsEmptyStringToVisibilityConverter();
        }
        private object Activate_7_IsEmptyStringToBooleanConverter()
        {
            return new global::Jaltario.Utils.Converters.IsEmptyStringToBooleanConverter();
        }
        private object Activate_8_StringLenghtToBooleanConverter()
        {
            return new global::Jaltario.Utils.Converters.StringLenghtToBooleanConverter();
        }
        private object Activate_9_AlfOperationVisibilityConverter()
        {
            return new global::Jaltario.Utils.Converters.AlfOperationVisibilityConverter();
        }
        private object Activate_10_AlfCategoryListVisibilityConverter()
        {
            return new global::Jaltario.Utils.Converters.AlfCategoryListVisibilityConverter();
        }
        private object Activate_11_BoolToVisibleConverter()
        {
            return new global::Jaltario.Utils.Converters.BoolToVisibleConverter();
        }
        private object Activate_12_BoolToStateConverter()
        {
            return new global::Jaltario.Utils.Converters.BoolToStateConverter();
        }
        private object Activate_13_StringToTitleCase()
        {
            return new global::Jaltario.Utils.Converters.StringToTitleCase();
        }
        private object Activate_14_StringToUpperCase()
        {
            return new global::Jaltario.Utils.Converters.StringToUpperCase();
        }
        private object Activate_15_StringToLowerCase()
        {
            return new global::Jaltario.Utils.Converters.StringToLowerCase();
        }
        private object Activate_16_ImagePathConverter()
        {
            return new global::Jaltario.Utils.Converters.ImagePathConverter();
        }
        private object Activate_17_StringAddString()
        {
            return new global::Jaltario.Utils.Converters.StringAddString();
        }
        private object Activate_18_StringToIntConverter()
        {
            return new global::Jaltario.Utils.Converters.StringToIntConverter();
        }
        private object Activate_19_InvertBoolConverter()
        {
            return new global::Jaltario.Utils.Converters.InvertBoolConverter();
        }
        private object Activate_20_BinaryToImageSourceConverter()
        {
            return new global::Jaltario.Utils.Converters.BinaryToImageSourceConverter();
        }
        private object Activate_21_IsEmptyListToVisibilityConverter()
        {
            return new global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter();
        }
        private object Activate_23_IsNotEmptyListToVisibilityConverter()
        {
            return new global::Jaltario.Utils.Converters.IsNotEmptyListToVisibilityConverter();
        }
        private object Activate_24_DateFormatConverter()
        {
            return new global::Jaltario.Utils.Converters.DateFormatConverter();
        }
        private object Activate_25_ContactTypeToIcon()
        {
            return new global::Jaltario.Utils.Converters.ContactTypeToIcon();
        }
        private object Activate_27_IsEmptyStringToForegroundConverter()
        {
            return new global::Jaltario.Utils.Converters.IsEmptyStringToForegroundConverter();
        }
        private object Activate_28_MultyValueToSelectedIndexConverter()
        {
            return new global::Jaltario.Utils.Converters.MultyValueToSelectedIndexConverter();
        }
        private object Activate_29_NewAppBar()
        {
            return new global::Jaltario.Components.Controls.NewAppBar();
        }
        private object Activate_32_NewAppBarButton()
        {
            return new global::Jaltario.Components.Controls.NewAppBarButton();
        }
        private object Activate_36_CalculatorInputPane()
        {
            return new global::Jaltario.Components.Controls.CalculatorInputPane();
        }
        private object Activate_40_CachedImage()
        {
            return new global::Jaltario.Components.Controls.CachedImage();
        }
        private object Activate_43_BehaviorCollection()
        {
            return new global::Microsoft.Xaml.Interactivity.BehaviorCollection();
        }
        private object Activate_46_EventTriggerBehavior()
        {
            return new global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior();
        }
        private object Activate_47_ActionCollection()
        {
            return new global::Microsoft.Xaml.Interactivity.ActionCollection();
        }
        private object Activate_48_OpenMenuFlyoutAction()
        {
            return new global::Jaltario.Components.Behaviors.OpenMenuFlyoutAction();
        }
        private object Activate_49_LiveSearchListView()
        {
            return new global::Jaltario.Components.Controls.LiveSearchListView();
        }
        private object Activate_52_ContactsListControl()
        {
            return new global::Jaltario.Components.Controls.ContactsListControl();
        }
        private object Activate_55_CropControl()
        {
            return new global::Jaltario.Components.Controls.Crop.CropControl();
        }
        private object Activate_57_StandInView()
        {
            return new global::Jaltario.Components.Controls.Dialogs.StandInView();
        }
        private object Activate_59_LongClickButton()
        {
            return new global::Jaltario.Components.Controls.LongClickButton();
        }
        private object Activate_60_TimePickerAdvanced()
        {
            return new global::Jaltario.Components.Controls.TimePickerAdvanced();
        }
        private object Activate_62_DataTriggerBehavior()
        {
            return new global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior();
        }
        private object Activate_65_ChangePropertyAction()
        {
            return new global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction();
        }
        private object Activate_68_PromoActivationPage()
        {
            return new global::Jaltario.Pages.Payments.DepositOpening.PromoActivationPage();
        }
        private object Activate_69_AccountTermsPage()
        {
            return new global::Jaltario.Pages.Payments.Targets.AccountTermsPage();
        }
        private object Activate_70_PaymentHeaderControl()
        {
            return new global::Jaltario.Components.Controls.PaymentHeaderControl();
        }
        private object Activate_71_PaymentHeaderViewModel()
        {
            return new global::Jaltario.Payments.Models.PaymentHeaderViewModel();
        }
        private object Activate_73_PropertyChangedBase()
        {
            return new global::Caliburn.Micro.PropertyChangedBase();
        }
        private object Activate_74_TargetStatusPage()
        {
            return new global::Jaltario.Pages.Payments.Targets.TargetStatusPage();
        }
        private object Activate_75_BarcodeReader()
        {
            return new global::Jaltario.Pages.Payments.ServicesPayment.Controls.BarcodeReader();
        }
        private object Activate_76_PromotionBarcodePage()
        {
            return new global::Jaltario.Pages.Promotion.PromotionBarcodePage();
        }
        private object Activate_77_PromotionFailBarcodePage()
        {
            return new global::Jaltario.Pages.Promotion.PromotionFailBarcodePage();
        }
        private object Activate_78_TextBoxAdvanced()
        {
            return new global::Jaltario.Components.Controls.TextBoxAdvanced();
        }
        private object Activate_83_BehaviorCollection()
        {
            return new global::WinRTXamlToolkit.Interactivity.BehaviorCollection();
        }
        private object Activate_84_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::WinRTXamlToolkit.Interactivity.Behavior>();
        }
        private object Activate_85_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::WinRTXamlToolkit.Interactivity.Behavior>();
        }
        private object Activate_88_NumericTextBoxBehavior()
        {
            return new global::Jaltario.Components.Behaviors.NumericTextBoxBehavior();
        }
        private object Activate_90_PromotionRegistrationPage()
        {
            return new global::Jaltario.Pages.Promotion.PromotionRegistrationPage();
        }
        private object Activate_91_HistoryTemplateSelector()
        {
            return new global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector();
        }
        private object Activate_92_ActionMessage()
        {
            return new global::Caliburn.Micro.ActionMessage();
        }
        private object Activate_94_AttachedCollection()
        {
            return new global::Caliburn.Micro.AttachedCollection<global::Caliburn.Micro.Parameter>();
        }
        private object Activate_95_Parameter()
        {
            return new global::Caliburn.Micro.Parameter();
        }
        private object Activate_96_SearchHistoryPage()
        {
            return new global::Jaltario.Pages.Search.SearchHistoryPage();
        }
        private object Activate_97_SearchResultTemplateSelector()
        {
            return new global::Jaltario.Pages.Search.SearchResultTemplateSelector();
        }
        private object Activate_98_SearchServicePage()
        {
            return new global::Jaltario.Pages.Search.SearchServicePage();
        }
        private object Activate_99_ShowcaseMainPage()
        {
            return new global::Jaltario.Pages.Showcase.ShowcaseMainPage();
        }
        private object Activate_100_AnalyticsAgreementTutorialView()
        {
            return new global::Jaltario.Pages.Tutorials.AnalyticsAgreementTutorialView();
        }
        private object Activate_101_HideKeyboardOrNextOnEnterBehavior()
        {
            return new global::Jaltario.Components.Behaviors.HideKeyboardOrNextOnEnterBehavior();
        }
        private object Activate_103_PopUpEmailView()
        {
            return new global::Jaltario.Pages.Workflow.Fields.Widgets.Gov.PopUpEmailView();
        }
        private object Activate_104_StatusWidgetControl()
        {
            return new global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl();
        }
        private object Activate_106_WorkflowHeaderControl()
        {
            return new global::Jaltario.Pages.Workflow.Controls.WorkflowHeaderControl();
        }
        private object Activate_107_BannerInfoView()
        {
            return new global::Jaltario.Pages.Menu.Controls.BannerInfoView();
        }
        private object Activate_108_InterviewControl()
        {
            return new global::Jaltario.Pages.MessengerNew.Controls.InterviewControl();
        }
        private object Activate_109_RatingControl()
        {
            return new global::Jaltario.Pages.MessengerNew.Controls.RatingControl();
        }
        private object Activate_110_SendMessageButtonControl()
        {
            return new global::Jaltario.Pages.MessengerNew.Controls.SendMessageButtonControl();
        }
        private object Activate_111_MessengerTemplateSelector()
        {
            return new global::Jaltario.Components.TemplateSelectors.MessengerTemplateSelector();
        }
        private object Activate_113_WhiteSpaceStringToBooleanConverter()
        {
            return new global::Jaltario.Utils.Converters.WhiteSpaceStringToBooleanConverter();
        }
        private object Activate_114_MessengerNewPage()
        {
            return new global::Jaltario.Pages.MessengerNew.MessengerNewPage();
        }
        private object Activate_115_OpenKeyboardBehavior()
        {
            return new global::Jaltario.Components.Behaviors.OpenKeyboardBehavior();
        }
        private object Activate_117_RatingControl()
        {
            return new global::Jaltario.Pages.Messenger.Controls.RatingControl();
        }
        private object Activate_118_InterviewControl()
        {
            return new global::Jaltario.Pages.Messenger.Controls.InterviewControl();
        }
        private object Activate_119_RatingNewView()
        {
            return new global::Jaltario.Pages.MessengerNew.RatingNewView();
        }
        private object Activate_120_CropView()
        {
            return new global::Jaltario.Pages.CropView();
        }
        private object Activate_121_ShowLogButton()
        {
            return new global::Jaltario.Components.Controls.ShowLogButton();
        }
        private object Activate_122_PaymentHeaderTemplateControl()
        {
            return new global::Jaltario.Components.Controls.PaymentHeaderTemplateControl();
        }
        private object Activate_123_SliderSelectorAdvanced()
        {
            return new global::Jaltario.Components.Controls.SliderSelectorAdvanced();
        }
        private object Activate_125_TextBoxPhone()
        {
            return new global::Jaltario.Components.Controls.TextBoxPhone();
        }
        private object Activate_126_RatesPage()
        {
            return new global::Jaltario.Pages.RatesPage();
        }
        private object Activate_127_MessengerTutorialView()
        {
            return new global::Jaltario.Pages.Tutorials.MessengerTutorialView();
        }
        private object Activate_128_MobileBankTutorialView()
        {
            return new global::Jaltario.Pages.Tutorials.MobileBankTutorialView();
        }
        private object Activate_129_ServicePaymentTutorialView()
        {
            return new global::Jaltario.Pages.Tutorials.ServicePaymentTutorialView();
        }
        private object Activate_130_InstantMoneyTransferTutorialView()
        {
            return new global::Jaltario.Pages.Tutorials.InstantMoneyTransferTutorialView();
        }
        private object Activate_131_GoalTutorialView()
        {
            return new global::Jaltario.Pages.Tutorials.GoalTutorialView();
        }
        private object Activate_132_CreateCategoryPage()
        {
            return new global::Jaltario.Pages.Alf.CreateCategoryPage();
        }
        private object Activate_133_ProductsListPage()
        {
            return new global::Jaltario.Pages.Alf.ProductsListPage();
        }
        private object Activate_135_UserCategoriesPage()
        {
            return new global::Jaltario.Pages.Alf.UserCategoriesPage();
        }
        private object Activate_136_CustomAutoSuggestBox()
        {
            return new global::Jaltario.Pages.Gosuslugi.Controls.CustomAutoSuggestBox();
        }
        private object Activate_137_ListDraftsPage()
        {
            return new global::Jaltario.Pages.Gosuslugi.ListDraftsPage();
        }
        private object Activate_138_PromoPage()
        {
            return new global::Jaltario.Pages.Gosuslugi.PromoPage();
        }
        private object Activate_139_DemoView()
        {
            return new global::Jaltario.Pages.Menu.DemoView();
        }
        private object Activate_140_LoadingView()
        {
            return new global::Jaltario.Pages.LoadingView();
        }
        private object Activate_141_StatusMessageTemplateSelector()
        {
            return new global::Jaltario.Utils.TemplateSelectors.StatusMessageTemplateSelector();
        }
        private object Activate_142_StatusMessageView()
        {
            return new global::Jaltario.Pages.Other.StatusMessageView();
        }
        private object Activate_143_BillFieldTemplateSelector()
        {
            return new global::Jaltario.Pages.Payments.Bill.BillFieldTemplateSelector();
        }
        private object Activate_144_PaymentBillPage()
        {
            return new global::Jaltario.Pages.Payments.Bill.PaymentBillPage();
        }
        private object Activate_145_ContactsTextBox()
        {
            return new global::Jaltario.Pages.Payments.Crowdgifting.ContactsTextBox();
        }
        private object Activate_146_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::Jaltario.Contacts.ContactItem>();
        }
        private object Activate_147_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::Jaltario.Contacts.ContactItem>();
        }
        private object Activate_148_ContactItem()
        {
            return new global::Jaltario.Contacts.ContactItem();
        }
        private object Activate_149_PhoneItem()
        {
            return new global::Jaltario.Contacts.PhoneItem();
        }
        private object Activate_153_PayParameters()
        {
            return new global::Jaltario.Payments.PayParameters();
        }
        private object Activate_154_DatePickerAdvanced()
        {
            return new global::Jaltario.Components.Controls.DatePickerAdvanced();
        }
        private object Activate_156_DemoCloseButton()
        {
            return new global::Jaltario.Components.Controls.DemoCloseButton();
        }
        private object Activate_157_MainMenuControl()
        {
            return new global::Jaltario.Components.Controls.MainMenuControl();
        }
        private object Activate_160_NewVersionDialog()
        {
            return new global::Jaltario.Components.Controls.NewVersionDialog();
        }
        private object Activate_161_PaymentsListControl()
        {
            return new global::Jaltario.Components.Controls.PaymentsListControl();
        }
        private object Activate_163_P2PTransferControl()
        {
            return new global::Jaltario.Components.Controls.P2PTransferControl();
        }
        private object Activate_166_PeriodPicker()
        {
            return new global::Jaltario.Components.Controls.PeriodPicker();
        }
        private object Activate_167_PeriodSelector()
        {
            return new global::Jaltario.Components.Controls.PeriodSelector();
        }
        private object Activate_168_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::Jaltario.DepositOpening.Period>();
        }
        private object Activate_169_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::Jaltario.DepositOpening.Period>();
        }
        private object Activate_171_PhoneChooserControl()
        {
            return new global::Jaltario.Components.Controls.PhoneChooserControl();
        }
        private object Activate_172_PopupFocusBehavior()
        {
            return new global::Jaltario.Components.Behaviors.PopupFocusBehavior();
        }
        private object Activate_173_RatingView()
        {
            return new global::Jaltario.Pages.Messenger.RatingView();
        }
        private object Activate_174_LoanCardOfferDetailsPage()
        {
            return new global::Jaltario.Pages.LoanCardOffer.LoanCardOfferDetailsPage();
        }
        private object Activate_175_MapFilter()
        {
            return new global::Jaltario.Pages.Map.Controls.MapFilter();
        }
        private object Activate_177_NearPushpin()
        {
            return new global::Jaltario.Pages.Map.Controls.NearPushpin();
        }
        private object Activate_178_MapPushPin()
        {
            return new global::Jaltario.Map.MapPushPin();
        }
        private object Activate_179_BasePushPin()
        {
            return new global::Jaltario.Map.BasePushPin<global::Jaltario.Map.Cashmachine>();
        }
        private object Activate_180_PushpinList()
        {
            return new global::Jaltario.Pages.Map.Controls.PushpinList();
        }
        private object Activate_181_List()
        {
            return new global::System.Collections.Generic.List<global::Jaltario.Map.MapPushPin>();
        }
        private object Activate_182_List()
        {
            return new global::System.Collections.Generic.List<global::Jaltario.Map.Cashmachine>();
        }
        private object Activate_183_Cashmachine()
        {
            return new global::Jaltario.Map.Cashmachine();
        }
        private object Activate_185_Coordinate()
        {
            return new global::Jaltario.Map.Coordinate();
        }
        private object Activate_186_State()
        {
            return new global::Jaltario.Map.State();
        }
        private object Activate_188_RegionsPage()
        {
            return new global::Jaltario.Pages.Map.RegionsPage();
        }
        private object Activate_189_PartnerDetailInfo()
        {
            return new global::Jaltario.Pages.Partners.Controls.PartnerDetailInfo();
        }
        private object Activate_190_PartnerOfficePushPinVM()
        {
            return new global::Jaltario.Map.PartnerOfficePushPinVM();
        }
        private object Activate_191_BasePushPin()
        {
            return new global::Jaltario.Map.BasePushPin<global::Jaltario.Map.PartnerOffice>();
        }
        private object Activate_192_PartnersPushpinList()
        {
            return new global::Jaltario.Pages.Partners.Controls.PartnersPushpinList();
        }
        private object Activate_193_List()
        {
            return new global::System.Collections.Generic.List<global::Jaltario.Map.PartnerOfficePushPinVM>();
        }
        private object Activate_194_List()
        {
            return new global::System.Collections.Generic.List<global::Jaltario.Map.PartnerOffice>();
        }
        private object Activate_195_PartnerOffice()
        {
            return new global::Jaltario.Map.PartnerOffice();
        }
        private object Activate_198_Discount()
        {
            return new global::Jaltario.Map.Discount();
        }
        private object Activate_200_Partner()
        {
            return new global::Jaltario.Map.Partner();
        }
        private object Activate_203_PartnerPoint()
        {
            return new global::Jaltario.Map.PartnerPoint();
        }
        private object Activate_204_PartnerMapPage()
        {
            return new global::Jaltario.Pages.Partners.PartnerMapPage();
        }
        private object Activate_205_PartnersListTemplateSelector()
        {
            return new global::Jaltario.Pages.Partners.Controls.PartnersListTemplateSelector();
        }
        private object Activate_206_CreateCrowdgiftingPage()
        {
            return new global::Jaltario.Pages.Payments.Crowdgifting.CreateCrowdgiftingPage();
        }
        private object Activate_210_CreateCrowdgiftingSecondPage()
        {
            return new global::Jaltario.Pages.Payments.Crowdgifting.CreateCrowdgiftingSecondPage();
        }
        private object Activate_211_CrowdgiftingMiddleStepPage()
        {
            return new global::Jaltario.Pages.Payments.Crowdgifting.CrowdgiftingMiddleStepPage();
        }
        private object Activate_212_CachedPage()
        {
            return new global::Jaltario.Pages.CachedPage();
        }
        private object Activate_213_CrowdgiftingArhiveTemplateSelector()
        {
            return new global::Jaltario.Pages.Payments.Crowdgifting.CrowdgiftingArhiveTemplateSelector();
        }
        private object Activate_214_CrowdgiftingPage()
        {
            return new global::Jaltario.Pages.Payments.Crowdgifting.CrowdgiftingPage();
        }
        private object Activate_215_PaymentFieldFocusBehavior()
        {
            return new global::Jaltario.Components.Behaviors.PaymentFieldFocusBehavior();
        }
        private object Activate_216_IncomingDetailsCrowdgiftingPage()
        {
            return new global::Jaltario.Pages.Payments.Crowdgifting.IncomingDetailsCrowdgiftingPage();
        }
        private object Activate_217_OutgoingDetailsCrowdgiftingPage()
        {
            return new global::Jaltario.Pages.Payments.Crowdgifting.OutgoingDetailsCrowdgiftingPage();
        }
        private object Activate_219_ImaBuySellPage()
        {
            return new global::Jaltario.Pages.Payments.Ima.ImaBuySellPage();
        }
        private object Activate_220_BuySellCurrencyPage()
        {
            return new global::Jaltario.Pages.Payments.InternalPayment.BuySellCurrencyPage();
        }
        private object Activate_221_P2PTransferAccountPage()
        {
            return new global::Jaltario.Pages.Payments.P2PTransfer.P2PTransferAccountPage();
        }
        private object Activate_222_SelectBankPage()
        {
            return new global::Jaltario.Pages.Payments.P2PTransfer.SelectBankPage();
        }
        private object Activate_223_CategoryListPage()
        {
            return new global::Jaltario.Pages.Partners.CategoryListPage();
        }
        private object Activate_224_PartnersPage()
        {
            return new global::Jaltario.Pages.Partners.PartnersPage();
        }
        private object Activate_225_DetailInfo()
        {
            return new global::Jaltario.Pages.Map.Controls.DetailInfo();
        }
        private object Activate_226_SelectPaymentPage()
        {
            return new global::Jaltario.Pages.Payments.SelectPaymentPage();
        }
        private object Activate_227_RecommendedCategoriesPage()
        {
            return new global::Jaltario.Pages.Payments.ServicesPaymentRecommended.RecommendedCategoriesPage();
        }
        private object Activate_228_RecommendedProvidersPage()
        {
            return new global::Jaltario.Pages.Payments.ServicesPaymentRecommended.RecommendedProvidersPage();
        }
        private object Activate_229_BarcodeReaderPage()
        {
            return new global::Jaltario.Pages.Payments.ServicesPayment.BarcodeReaderPage();
        }
        private object Activate_230_SelectTargetTypePage()
        {
            return new global::Jaltario.Pages.Payments.Targets.SelectTargetTypePage();
        }
        private object Activate_232_TermsView()
        {
            return new global::Jaltario.Pages.Payments.Targets.TermsView();
        }
        private object Activate_233_TargetCreatingPage()
        {
            return new global::Jaltario.Pages.Payments.Targets.TargetCreatingPage();
        }
        private object Activate_234_ArrestedInfoView()
        {
            return new global::Jaltario.Pages.Products.Controls.ArrestedInfoView();
        }
        private object Activate_235_DeliveryStepItem()
        {
            return new global::Jaltario.Pages.Products.DeliveryStepItem();
        }
        private object Activate_236_DeliveryControl()
        {
            return new global::Jaltario.Pages.Products.DeliveryControl();
        }
        private object Activate_237_DeliveryData()
        {
            return new global::Jaltario.Pages.Products.DeliveryData();
        }
        private object Activate_238_SumSelector()
        {
            return new global::Jaltario.Components.Controls.SumSelector();
        }
        private object Activate_239_List()
        {
            return new global::System.Collections.Generic.List<int>();
        }
        private object Activate_240_LooplessPivot()
        {
            return new global::Jaltario.Components.Controls.LooplessPivot();
        }
        private object Activate_244_TutorialDialog()
        {
            return new global::Jaltario.Components.Controls.TutorialDialog();
        }
        private object Activate_245_List()
        {
            return new global::System.Collections.Generic.List<global::Jaltario.Components.Controls.TutorialItem>();
        }
        private object Activate_246_TutorialItem()
        {
            return new global::Jaltario.Components.Controls.TutorialItem();
        }
        private object Activate_249_PushTutorialView()
        {
            return new global::Jaltario.Pages.Tutorials.PushTutorialView();
        }
        private object Activate_250_ValidateTextBox()
        {
            return new global::Jaltario.Components.Controls.Validation.ValidateTextBox();
        }
        private object Activate_252_ValidateTextBoxStar()
        {
            return new global::Jaltario.Components.Controls.Validation.ValidateTextBoxStar();
        }
        private object Activate_253_AlfOperationTemplateSelector()
        {
            return new global::Jaltario.Components.TemplateSelectors.AlfOperationTemplateSelector();
        }
        private object Activate_254_AlfOperationsPage()
        {
            return new global::Jaltario.Pages.Alf.AlfOperationsPage();
        }
        private object Activate_255_AlfPieChart()
        {
            return new global::Jaltario.Pages.Alf.AlfPieChart();
        }
        private object Activate_256_AlfMonth()
        {
            return new global::Jaltario.ViewModels.Alf.AlfMonth();
        }
        private object Activate_257_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::Jaltario.Pages.Alf.AlfSegment>();
        }
        private object Activate_258_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::Jaltario.Pages.Alf.AlfSegment>();
        }
        private object Activate_259_AlfSegment()
        {
            return new global::Jaltario.Pages.Alf.AlfSegment();
        }
        private object Activate_260_AlfPage()
        {
            return new global::Jaltario.Pages.Alf.AlfPage();
        }
        private object Activate_261_PieChart()
        {
            return new global::Jaltario.Pages.Alf.PieChart();
        }
        private object Activate_262_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::Jaltario.Common.Models.ProductMini>();
        }
        private object Activate_263_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::Jaltario.Common.Models.ProductMini>();
        }
        private object Activate_264_ProductMini()
        {
            return new global::Jaltario.Common.Models.ProductMini();
        }
        private object Activate_265_Money()
        {
            return new global::Jaltario.Common.Models.Money();
        }
        private object Activate_268_SelectionHub()
        {
            return new global::Jaltario.Components.Controls.SelectionHub();
        }
        private object Activate_270_DashboardPage()
        {
            return new global::Jaltario.Pages.Alf.DashboardPage();
        }
        private object Activate_271_MyFinancesPage()
        {
            return new global::Jaltario.Pages.Alf.MyFinancesPage();
        }
        private object Activate_272_ProductTemplateSelector()
        {
            return new global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector();
        }
        private object Activate_273_AuthAnimateControl()
        {
            return new global::Jaltario.Pages.Auth.Controls.AuthAnimateControl();
        }
        private object Activate_275_AuthStepControl()
        {
            return new global::Jaltario.Pages.Auth.Controls.AuthStepControl();
        }
        private object Activate_278_PinInputKeyboard()
        {
            return new global::Jaltario.Pages.Auth.Controls.PinInputKeyboard();
        }
        private object Activate_279_AuthPinPointsControl()
        {
            return new global::Jaltario.Pages.Auth.Controls.AuthPinPointsControl();
        }
        private object Activate_281_TextBoxValidationBehavior()
        {
            return new global::Jaltario.Components.Behaviors.TextBoxValidationBehavior();
        }
        private object Activate_282_RegistrationPage()
        {
            return new global::Jaltario.Pages.Auth.RegistrationPage();
        }
        private object Activate_283_SelfRegistrationPage()
        {
            return new global::Jaltario.Pages.Auth.SelfRegistrationPage();
        }
        private object Activate_284_MailPage()
        {
            return new global::Jaltario.Pages.Mail.MailPage();
        }
        private object Activate_285_NewMailPage()
        {
            return new global::Jaltario.Pages.Mail.NewMailPage();
        }
        private object Activate_286_ViewMailPage()
        {
            return new global::Jaltario.Pages.Mail.ViewMailPage();
        }
        private object Activate_287_MainPage()
        {
            return new global::Jaltario.Pages.MainPage();
        }
        private object Activate_288_MapPage()
        {
            return new global::Jaltario.Pages.Map.MapPage();
        }
        private object Activate_289_IndexConverter()
        {
            return new global::Jaltario.Utils.Converters.IndexConverter();
        }
        private object Activate_290_PivotSelectedItemBehavior()
        {
            return new global::Jaltario.Components.Behaviors.PivotSelectedItemBehavior();
        }
        private object Activate_293_GeneralItemStyleSelector()
        {
            return new global::Jaltario.Pages.Menu.GeneralItemStyleSelector();
        }
        private object Activate_297_MenuPage()
        {
            return new global::Jaltario.Pages.MenuPage();
        }
        private object Activate_298_MessageTemplateSelector()
        {
            return new global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector();
        }
        private object Activate_299_MessengerPage()
        {
            return new global::Jaltario.Pages.Messenger.MessengerPage();
        }
        private object Activate_300_AboutPage()
        {
            return new global::Jaltario.Pages.AboutPage();
        }
        private object Activate_301_SelectPhonePage()
        {
            return new global::Jaltario.Pages.SelectPhonePage();
        }
        private object Activate_302_AutopaymentDetailsPage()
        {
            return new global::Jaltario.Pages.Payments.AutoPayment.AutopaymentDetailsPage();
        }
        private object Activate_303_AutoPaymentsPage()
        {
            return new global::Jaltario.Pages.Payments.AutoPayment.AutoPaymentsPage();
        }
        private object Activate_304_DepositInfoTemplateSelector()
        {
            return new global::Jaltario.Utils.TemplateSelectors.DepositInfoTemplateSelector();
        }
        private object Activate_305_DepositInfoPage()
        {
            return new global::Jaltario.Pages.Payments.DepositOpening.DepositInfoPage();
        }
        private object Activate_306_PeriodDateTimeOffsetConverter()
        {
            return new global::Jaltario.Utils.Converters.PeriodDateTimeOffsetConverter();
        }
        private object Activate_307_DepositTemplateSelector()
        {
            return new global::Jaltario.Utils.TemplateSelectors.DepositTemplateSelector();
        }
        private object Activate_308_DepositOpeningPage()
        {
            return new global::Jaltario.Pages.Payments.DepositOpening.DepositOpeningPage();
        }
        private object Activate_309_ImaOfficeChoicePage()
        {
            return new global::Jaltario.Pages.Payments.Ima.ImaOfficeChoicePage();
        }
        private object Activate_310_SelectImaTypePage()
        {
            return new global::Jaltario.Pages.Payments.Ima.SelectImaTypePage();
        }
        private object Activate_311_P2PTransferFirstStepPage()
        {
            return new global::Jaltario.Pages.Payments.P2PTransfer.P2PTransferFirstStepPage();
        }
        private object Activate_312_PaymentPage()
        {
            return new global::Jaltario.Pages.Payments.PaymentPage();
        }
        private object Activate_313_ServiceItemTemplateSelector()
        {
            return new global::Jaltario.Utils.TemplateSelectors.ServiceItemTemplateSelector();
        }
        private object Activate_314_ServicesPaymentPage()
        {
            return new global::Jaltario.Pages.Payments.ServicesPayment.ServicesPaymentPage();
        }
        private object Activate_315_TemplatePaymentTemplateSelector()
        {
            return new global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector();
        }
        private object Activate_316_TemplatesListPage()
        {
            return new global::Jaltario.Pages.Payments.Template.TemplatesListPage();
        }
        private object Activate_317_BankDetailsPage()
        {
            return new global::Jaltario.Pages.Products.BankDetailsPage();
        }
        private object Activate_318_DebtDetailsHelpPage()
        {
            return new global::Jaltario.Pages.Products.DebtDetailsHelpPage();
        }
        private object Activate_319_MobileBankItemTemplateSelector()
        {
            return new global::Jaltario.Pages.Products.MobileBankItemTemplateSelector();
        }
        private object Activate_320_MobileBankPage()
        {
            return new global::Jaltario.Pages.Products.MobileBankPage();
        }
        private object Activate_321_ProductRenameView()
        {
            return new global::Jaltario.Pages.Products.ProductRenameView();
        }
        private object Activate_322_CreditCardDebtDetailsTemplateSelector()
        {
            return new global::Jaltario.Pages.Products.CreditCardDebtDetailsTemplateSelector();
        }
        private object Activate_323_ProductDetailsPivotItemTemplateSelector()
        {
            return new global::Jaltario.Pages.Products.ProductDetailsPivotItemTemplateSelector();
        }
        private object Activate_325_ProductDetailsPage()
        {
            return new global::Jaltario.Pages.Products.ProductDetailsPage();
        }
        private object Activate_326_ProductDetailsHeaderTemplateSelector()
        {
            return new global::Jaltario.Pages.Products.ProductDetailsHeaderTemplateSelector();
        }
    }
}

#pragma warning restore 1591
