namespace Jaltario.Jaltario_WP_XamlTypeInfo
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal partial class XamlTypeInfoProvider
    {

        private void set_270_LooplessPivot_MaxVisibleItems(object instance, object Value) {
            ((global::Jaltario.Components.Controls.LooplessPivot)instance).MaxVisibleItems = (global::System.Int32)Value;
        }

        private object get_271_LooplessPivot_ItemsSource(object instance) {
            return ((global::Jaltario.Components.Controls.LooplessPivot)instance).ItemsSource;
        }

        private void set_271_LooplessPivot_ItemsSource(object instance, object Value) {
            ((global::Jaltario.Components.Controls.LooplessPivot)instance).ItemsSource = Value;
        }

        private object get_272_TutorialDialog_ItemsSource(object instance) {
            return ((global::Jaltario.Components.Controls.TutorialDialog)instance).ItemsSource;
        }

        private void set_272_TutorialDialog_ItemsSource(object instance, object Value) {
            ((global::Jaltario.Components.Controls.TutorialDialog)instance).ItemsSource = (global::System.Collections.Generic.List<global::Jaltario.Components.Controls.TutorialItem>)Value;
        }

        private object get_273_TutorialItem_Id(object instance) {
            return ((global::Jaltario.Components.Controls.TutorialItem)instance).Id;
        }

        private void set_273_TutorialItem_Id(object instance, object Value) {
            ((global::Jaltario.Components.Controls.TutorialItem)instance).Id = (global::System.String)Value;
        }

        private object get_274_TutorialItem_IsPreLogin(object instance) {
            return ((global::Jaltario.Components.Controls.TutorialItem)instance).IsPreLogin;
        }

        private void set_274_TutorialItem_IsPreLogin(object instance, object Value) {
            ((global::Jaltario.Components.Controls.TutorialItem)instance).IsPreLogin = (global::System.Boolean)Value;
        }

        private object get_275_TutorialItem_View(object instance) {
            return ((global::Jaltario.Components.Controls.TutorialItem)instance).View;
        }

        private void set_275_TutorialItem_View(object instance, object Value) {
            ((global::Jaltario.Components.Controls.TutorialItem)instance).View = (global::Windows.UI.Xaml.UIElement)Value;
        }

        private object get_276_TutorialItem_ViewModel(object instance) {
            return ((global::Jaltario.Components.Controls.TutorialItem)instance).ViewModel;
        }

        private void set_276_TutorialItem_ViewModel(object instance, object Value) {
            ((global::Jaltario.Components.Controls.TutorialItem)instance).ViewModel = (global::Jaltario.Common.ITutorialViewModel)Value;
        }

        private object get_277_ValidateTextBox_ValidationText(object instance) {
            return ((global::Jaltario.Components.Controls.Validation.ValidateTextBox)instance).ValidationText;
        }

        private void set_277_ValidateTextBox_ValidationText(object instance, object Value) {
            ((global::Jaltario.Components.Controls.Validation.ValidateTextBox)instance).ValidationText = (global::System.String)Value;
        }

        private object get_278_ValidateTextBox_InfoValidation(object instance) {
            return ((global::Jaltario.Components.Controls.Validation.ValidateTextBox)instance).InfoValidation;
        }

        private void set_278_ValidateTextBox_InfoValidation(object instance, object Value) {
            ((global::Jaltario.Components.Controls.Validation.ValidateTextBox)instance).InfoValidation = (global::Jaltario.Core.Validation.Manager.IInfoDataValidation)Value;
        }
        private object get_279_AlfOperationTemplateSelector_OperationTemplate(object instance) {
            return ((global::Jaltario.Components.TemplateSelectors.AlfOperationTemplateSelector)instance).OperationTemplate;
        }

        private void set_279_AlfOperationTemplateSelector_OperationTemplate(object instance, object Value) {
            ((global::Jaltario.Components.TemplateSelectors.AlfOperationTemplateSelector)instance).OperationTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_280_AlfOperationTemplateSelector_SeparatorTemplate(object instance) {
            return ((global::Jaltario.Components.TemplateSelectors.AlfOperationTemplateSelector)instance).SeparatorTemplate;
        }

        private void set_280_AlfOperationTemplateSelector_SeparatorTemplate(object instance, object Value) {
            ((global::Jaltario.Components.TemplateSelectors.AlfOperationTemplateSelector)instance).SeparatorTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_281_AlfPieChart_Data(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfPieChart)instance).Data;
        }

        private void set_281_AlfPieChart_Data(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfPieChart)instance).Data = (global::Jaltario.ViewModels.Alf.AlfMonth)Value;
        }

        private object get_282_AlfPieChart_Segments(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfPieChart)instance).Segments;
        }

        private void set_282_AlfPieChart_Segments(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfPieChart)instance).Segments = (global::System.Collections.ObjectModel.ObservableCollection<global::Jaltario.Pages.Alf.AlfSegment>)Value;
        }

        private object get_283_AlfSegment_Id(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).Id;
        }

        private void set_283_AlfSegment_Id(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).Id = (global::System.String)Value;
        }

        private object get_284_AlfSegment_Index(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).Index;
        }

        private void set_284_AlfSegment_Index(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).Index = (global::System.Int32)Value;
        }

        private object get_285_AlfSegment_Amount(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).Amount;
        }

        private void set_285_AlfSegment_Amount(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).Amount = (global::System.Double)Value;
        }

        private object get_286_AlfSegment_AmountNew(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).AmountNew;
        }

        private void set_286_AlfSegment_AmountNew(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).AmountNew = (global::System.Double)Value;
        }

        private object get_287_AlfSegment_AmountString(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).AmountString;
        }

        private void set_287_AlfSegment_AmountString(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).AmountString = (global::System.String)Value;
        }

        private object get_288_AlfSegment_Name(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).Name;
        }

        private void set_288_AlfSegment_Name(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).Name = (global::System.String)Value;
        }

        private object get_289_AlfSegment_Color(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).Color;
        }

        private void set_289_AlfSegment_Color(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).Color = (global::System.String)Value;
        }

        private object get_290_AlfSegment_Icon(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).Icon;
        }

        private void set_290_AlfSegment_Icon(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).Icon = (global::System.String)Value;
        }

        private object get_291_AlfSegment_Percent(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).Percent;
        }

        private void set_291_AlfSegment_Percent(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).Percent = (global::System.String)Value;
        }

        private object get_292_AlfSegment_PercentInternal(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).PercentInternal;
        }

        private void set_292_AlfSegment_PercentInternal(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).PercentInternal = (global::System.Int32)Value;
        }

        private object get_293_AlfSegment_IsAnimate(object instance) {
            return ((global::Jaltario.Pages.Alf.AlfSegment)instance).IsAnimate;
        }

        private void set_293_AlfSegment_IsAnimate(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.AlfSegment)instance).IsAnimate = (global::System.Boolean)Value;
        }

        private object get_294_PieChart_ItemsSource(object instance) {
            return ((global::Jaltario.Pages.Alf.PieChart)instance).ItemsSource;
        }

        private void set_294_PieChart_ItemsSource(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.PieChart)instance).ItemsSource = (global::System.Collections.ObjectModel.ObservableCollection<global::Jaltario.Common.Models.ProductMini>)Value;
        }

        private object get_295_ProductMini_Id(object instance) {
            return ((global::Jaltario.Common.Models.ProductMini)instance).Id;
        }

        private void set_295_ProductMini_Id(object instance, object Value) {
            ((global::Jaltario.Common.Models.ProductMini)instance).Id = (global::System.String)Value;
        }

        private object get_296_ProductMini_Balance(object instance) {
            return ((global::Jaltario.Common.Models.ProductMini)instance).Balance;
        }

        private void set_296_ProductMini_Balance(object instance, object Value) {
            ((global::Jaltario.Common.Models.ProductMini)instance).Balance = (global::System.String)Value;
        }

        private object get_297_ProductMini_Value(object instance) {
            return ((global::Jaltario.Common.Models.ProductMini)instance).Value;
        }

        private void set_297_ProductMini_Value(object instance, object Value) {
            ((global::Jaltario.Common.Models.ProductMini)instance).Value = (global::Jaltario.Common.Models.Money)Value;
        }

        private object get_298_ProductMini_ProductId(object instance) {
            return ((global::Jaltario.Common.Models.ProductMini)instance).ProductId;
        }

        private void set_298_ProductMini_ProductId(object instance, object Value) {
            ((global::Jaltario.Common.Models.ProductMini)instance).ProductId = (global::System.String)Value;
        }

        private object get_299_ProductMini_ProductType(object instance) {
            return ((global::Jaltario.Common.Models.ProductMini)instance).ProductType;
        }

        private void set_299_ProductMini_ProductType(object instance, object Value) {
            ((global::Jaltario.Common.Models.ProductMini)instance).ProductType = (global::Jaltario.Common.Models.ProductType)Value;
        }

        private object get_300_ProductMini_BalanceInDouble(object instance) {
            return ((global::Jaltario.Common.Models.ProductMini)instance).BalanceInDouble;
        }

        private void set_300_ProductMini_BalanceInDouble(object instance, object Value) {
            ((global::Jaltario.Common.Models.ProductMini)instance).BalanceInDouble = (global::System.Double)Value;
        }

        private object get_301_ProductMini_IsCredit(object instance) {
            return ((global::Jaltario.Common.Models.ProductMini)instance).IsCredit;
        }

        private void set_301_ProductMini_IsCredit(object instance, object Value) {
            ((global::Jaltario.Common.Models.ProductMini)instance).IsCredit = (global::System.Boolean)Value;
        }

        private object get_302_PieChart_CurrentItem(object instance) {
            return ((global::Jaltario.Pages.Alf.PieChart)instance).CurrentItem;
        }

        private void set_302_PieChart_CurrentItem(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.PieChart)instance).CurrentItem = (global::Jaltario.Common.Models.IProduct)Value;
        }

        private object get_303_PieChart_TotalAmountString(object instance) {
            return ((global::Jaltario.Pages.Alf.PieChart)instance).TotalAmountString;
        }

        private void set_303_PieChart_TotalAmountString(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.PieChart)instance).TotalAmountString = (global::System.String)Value;
        }

        private object get_304_PieChart_ShowCredits(object instance) {
            return ((global::Jaltario.Pages.Alf.PieChart)instance).ShowCredits;
        }

        private void set_304_PieChart_ShowCredits(object instance, object Value) {
            ((global::Jaltario.Pages.Alf.PieChart)instance).ShowCredits = (global::System.Boolean)Value;
        }

        private object get_305_SelectionHub_SelectedIndex(object instance) {
            return ((global::Jaltario.Components.Controls.SelectionHub)instance).SelectedIndex;
        }

        private void set_305_SelectionHub_SelectedIndex(object instance, object Value) {
            ((global::Jaltario.Components.Controls.SelectionHub)instance).SelectedIndex = (global::System.Int32)Value;
        }
        private object get_306_ProductTemplateSelector_AccTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).AccTemplate;
        }

        private void set_306_ProductTemplateSelector_AccTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).AccTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_307_ProductTemplateSelector_CardTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).CardTemplate;
        }

        private void set_307_ProductTemplateSelector_CardTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).CardTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_308_ProductTemplateSelector_ImaTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).ImaTemplate;
        }

        private void set_308_ProductTemplateSelector_ImaTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).ImaTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_309_ProductTemplateSelector_ListProductTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).ListProductTemplate;
        }

        private void set_309_ProductTemplateSelector_ListProductTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).ListProductTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_310_ProductTemplateSelector_LoanTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).LoanTemplate;
        }

        private void set_310_ProductTemplateSelector_LoanTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).LoanTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_311_ProductTemplateSelector_TargetTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).TargetTemplate;
        }

        private void set_311_ProductTemplateSelector_TargetTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).TargetTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }
        private object get_312_ProductTemplateSelector_LoanCardOfferTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).LoanCardOfferTemplate;
        }

        private void set_312_ProductTemplateSelector_LoanCardOfferTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).LoanCardOfferTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_313_ProductTemplateSelector_ProductEmptyTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).ProductEmptyTemplate;
        }

        private void set_313_ProductTemplateSelector_ProductEmptyTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelector)instance).ProductEmptyTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_314_AuthAnimateControl_State(object instance) {
            return ((global::Jaltario.Pages.Auth.Controls.AuthAnimateControl)instance).State;
        }

        private void set_314_AuthAnimateControl_State(object instance, object Value) {
            ((global::Jaltario.Pages.Auth.Controls.AuthAnimateControl)instance).State = (global::Jaltario.Pages.Auth.Controls.AuthAnimateControlState)Value;
        }

        private object get_315_AuthStepControl_StepsType(object instance) {
            return ((global::Jaltario.Pages.Auth.Controls.AuthStepControl)instance).StepsType;
        }

        private void set_315_AuthStepControl_StepsType(object instance, object Value) {
            ((global::Jaltario.Pages.Auth.Controls.AuthStepControl)instance).StepsType = (global::Jaltario.Pages.Auth.Controls.AuthStepControlType)Value;
        }

        private object get_316_AuthStepControl_SelectedStep(object instance) {
            return ((global::Jaltario.Pages.Auth.Controls.AuthStepControl)instance).SelectedStep;
        }

        private void set_316_AuthStepControl_SelectedStep(object instance, object Value) {
            ((global::Jaltario.Pages.Auth.Controls.AuthStepControl)instance).SelectedStep = (global::Jaltario.Pages.Auth.Controls.AuthStepControlStates)Value;
        }

        private object get_317_PinInputKeyboard_ShowForgotButton(object instance) {
            return ((global::Jaltario.Pages.Auth.Controls.PinInputKeyboard)instance).ShowForgotButton;
        }

        private void set_317_PinInputKeyboard_ShowForgotButton(object instance, object Value) {
            ((global::Jaltario.Pages.Auth.Controls.PinInputKeyboard)instance).ShowForgotButton = (global::System.Boolean)Value;
        }

        private object get_318_AuthPinPointsControl_State(object instance) {
            return ((global::Jaltario.Pages.Auth.Controls.AuthPinPointsControl)instance).State;
        }

        private void set_318_AuthPinPointsControl_State(object instance, object Value) {
            ((global::Jaltario.Pages.Auth.Controls.AuthPinPointsControl)instance).State = (global::Jaltario.Pages.Auth.Controls.AuthPinPointsControlState)Value;
        }

        private object get_319_AuthPinPointsControl_PinString(object instance) {
            return ((global::Jaltario.Pages.Auth.Controls.AuthPinPointsControl)instance).PinString;
        }

        private void set_319_AuthPinPointsControl_PinString(object instance, object Value) {
            ((global::Jaltario.Pages.Auth.Controls.AuthPinPointsControl)instance).PinString = (global::System.String)Value;
        }

        private object get_320_TextBoxValidationBehavior_Type(object instance) {
            return ((global::Jaltario.Components.Behaviors.TextBoxValidationBehavior)instance).Type;
        }

        private void set_320_TextBoxValidationBehavior_Type(object instance, object Value) {
            ((global::Jaltario.Components.Behaviors.TextBoxValidationBehavior)instance).Type = (global::Jaltario.Components.Controls.TextBoxValidationType)Value;
        }

        private object get_321_TextBoxValidationBehavior_IsUpperCase(object instance) {
            return ((global::Jaltario.Components.Behaviors.TextBoxValidationBehavior)instance).IsUpperCase;
        }

        private void set_321_TextBoxValidationBehavior_IsUpperCase(object instance, object Value) {
            ((global::Jaltario.Components.Behaviors.TextBoxValidationBehavior)instance).IsUpperCase = (global::System.Boolean)Value;
        }

        private object get_322_TextBoxValidationBehavior_AutoType(object instance) {
            return ((global::Jaltario.Components.Behaviors.TextBoxValidationBehavior)instance).AutoType;
        }

        private object get_323_TextBoxValidationBehavior_AutoSubType(object instance) {
            return ((global::Jaltario.Components.Behaviors.TextBoxValidationBehavior)instance).AutoSubType;
        }

        private void set_323_TextBoxValidationBehavior_AutoSubType(object instance, object Value) {
            ((global::Jaltario.Components.Behaviors.TextBoxValidationBehavior)instance).AutoSubType = (global::Jaltario.Common.Utils.CardSubType)Value;
        }

        private object get_324_SelfRegistrationPage_SplashPopupIsOpen(object instance) {
            return ((global::Jaltario.Pages.Auth.SelfRegistrationPage)instance).SplashPopupIsOpen;
        }

        private void set_324_SelfRegistrationPage_SplashPopupIsOpen(object instance, object Value) {
            ((global::Jaltario.Pages.Auth.SelfRegistrationPage)instance).SplashPopupIsOpen = (global::System.Boolean)Value;
        }

        private object get_325_Behavior_AssociatedObject(object instance) {
            return ((global::WinRTXamlToolkit.Interactivity.Behavior<Windows.UI.Xaml.Controls.Pivot>)instance).AssociatedObject;
        }

        private object get_326_GeneralItemStyleSelector_ClickedItemStyle(object instance) {
            return ((global::Jaltario.Pages.Menu.GeneralItemStyleSelector)instance).ClickedItemStyle;
        }

        private void set_326_GeneralItemStyleSelector_ClickedItemStyle(object instance, object Value) {
            ((global::Jaltario.Pages.Menu.GeneralItemStyleSelector)instance).ClickedItemStyle = (global::Windows.UI.Xaml.Style)Value;
        }

        private object get_327_GeneralItemStyleSelector_NotClickedItemStyle(object instance) {
            return ((global::Jaltario.Pages.Menu.GeneralItemStyleSelector)instance).NotClickedItemStyle;
        }

        private void set_327_GeneralItemStyleSelector_NotClickedItemStyle(object instance, object Value) {
            ((global::Jaltario.Pages.Menu.GeneralItemStyleSelector)instance).NotClickedItemStyle = (global::Windows.UI.Xaml.Style)Value;
        }

        private object get_328_GeneralItemStyleSelector_Templates(object instance) {
            return ((global::Jaltario.Pages.Menu.GeneralItemStyleSelector)instance).Templates;
        }

        private void set_328_GeneralItemStyleSelector_Templates(object instance, object Value) {
            ((global::Jaltario.Pages.Menu.GeneralItemStyleSelector)instance).Templates = (global::Windows.UI.Xaml.ResourceDictionary)Value;
        }

        private object get_329_MessageTemplateSelector_MeMessageTemplate(object instance) {
            return ((global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector)instance).MeMessageTemplate;
        }

        private void set_329_MessageTemplateSelector_MeMessageTemplate(object instance, object Value) {
            ((global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector)instance).MeMessageTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_330_MessageTemplateSelector_OtherMessageTemplate(object instance) {
            return ((global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector)instance).OtherMessageTemplate;
        }

        private void set_330_MessageTemplateSelector_OtherMessageTemplate(object instance, object Value) {
            ((global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector)instance).OtherMessageTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_331_MessageTemplateSelector_SystemMessageTemplate(object instance) {
            return ((global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector)instance).SystemMessageTemplate;
        }

        private void set_331_MessageTemplateSelector_SystemMessageTemplate(object instance, object Value) {
            ((global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector)instance).SystemMessageTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_332_MessageTemplateSelector_DateTemplate(object instance) {
            return ((global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector)instance).DateTemplate;
        }

        private void set_332_MessageTemplateSelector_DateTemplate(object instance, object Value) {
            ((global::Jaltario.Components.TemplateSelectors.MessageTemplateSelector)instance).DateTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }
        private object get_333_DepositInfoTemplateSelector_TableTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.DepositInfoTemplateSelector)instance).TableTemplate;
        }

        private void set_333_DepositInfoTemplateSelector_TableTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.DepositInfoTemplateSelector)instance).TableTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_334_DepositInfoTemplateSelector_TextTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.DepositInfoTemplateSelector)instance).TextTemplate;
        }

        private void set_334_DepositInfoTemplateSelector_TextTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.DepositInfoTemplateSelector)instance).TextTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_335_DepositTemplateSelector_NormalTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.DepositTemplateSelector)instance).NormalTemplate;
        }

        private void set_335_DepositTemplateSelector_NormalTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.DepositTemplateSelector)instance).NormalTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_336_DepositTemplateSelector_SavingTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.DepositTemplateSelector)instance).SavingTemplate;
        }

        private void set_336_DepositTemplateSelector_SavingTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.DepositTemplateSelector)instance).SavingTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_337_DepositTemplateSelector_WithMinimalBalanceTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.DepositTemplateSelector)instance).WithMinimalBalanceTemplate;
        }

        private void set_337_DepositTemplateSelector_WithMinimalBalanceTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.DepositTemplateSelector)instance).WithMinimalBalanceTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }
        private object get_338_ServiceItemTemplateSelector_Operation(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ServiceItemTemplateSelector)instance).Operation;
        }

        private void set_338_ServiceItemTemplateSelector_Operation(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ServiceItemTemplateSelector)instance).Operation = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_339_ServiceItemTemplateSelector_ButtonMore(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.ServiceItemTemplateSelector)instance).ButtonMore;
        }

        private void set_339_ServiceItemTemplateSelector_ButtonMore(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.ServiceItemTemplateSelector)instance).ButtonMore = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_340_TemplatePaymentTemplateSelector_ContactItemTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector)instance).ContactItemTemplate;
        }

        private void set_340_TemplatePaymentTemplateSelector_ContactItemTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector)instance).ContactItemTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_341_TemplatePaymentTemplateSelector_EribTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector)instance).EribTemplate;
        }

        private void set_341_TemplatePaymentTemplateSelector_EribTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector)instance).EribTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_342_TemplatePaymentTemplateSelector_SmsTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector)instance).SmsTemplate;
        }

        private void set_342_TemplatePaymentTemplateSelector_SmsTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector)instance).SmsTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_343_TemplatePaymentTemplateSelector_EmptyTemplate(object instance) {
            return ((global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector)instance).EmptyTemplate;
        }

        private void set_343_TemplatePaymentTemplateSelector_EmptyTemplate(object instance, object Value) {
            ((global::Jaltario.Utils.TemplateSelectors.TemplatePaymentTemplateSelector)instance).EmptyTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }
        private object get_344_MobileBankItemTemplateSelector_CardTemplate(object instance) {
            return ((global::Jaltario.Pages.Products.MobileBankItemTemplateSelector)instance).CardTemplate;
        }

        private void set_344_MobileBankItemTemplateSelector_CardTemplate(object instance, object Value) {
            ((global::Jaltario.Pages.Products.MobileBankItemTemplateSelector)instance).CardTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_345_MobileBankItemTemplateSelector_FooterTemplate(object instance) {
            return ((global::Jaltario.Pages.Products.MobileBankItemTemplateSelector)instance).FooterTemplate;
        }

        private void set_345_MobileBankItemTemplateSelector_FooterTemplate(object instance, object Value) {
            ((global::Jaltario.Pages.Products.MobileBankItemTemplateSelector)instance).FooterTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_346_MobileBankItemTemplateSelector_PhoneTemplate(object instance) {
            return ((global::Jaltario.Pages.Products.MobileBankItemTemplateSelector)instance).PhoneTemplate;
        }

        private void set_346_MobileBankItemTemplateSelector_PhoneTemplate(object instance, object Value) {
            ((global::Jaltario.Pages.Products.MobileBankItemTemplateSelector)instance).PhoneTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }
        private object get_347_CreditCardDebtDetailsTemplateSelector_BaseItemTemplate(object instance) {
            return ((global::Jaltario.Pages.Products.CreditCardDebtDetailsTemplateSelector)instance).BaseItemTemplate;
        }

        private void set_347_CreditCardDebtDetailsTemplateSelector_BaseItemTemplate(object instance, object Value) {
            ((global::Jaltario.Pages.Products.CreditCardDebtDetailsTemplateSelector)instance).BaseItemTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_348_CreditCardDebtDetailsTemplateSelector_HelpTemplate(object instance) {
            return ((global::Jaltario.Pages.Products.CreditCardDebtDetailsTemplateSelector)instance).HelpTemplate;
        }

        private void set_348_CreditCardDebtDetailsTemplateSelector_HelpTemplate(object instance, object Value) {
            ((global::Jaltario.Pages.Products.CreditCardDebtDetailsTemplateSelector)instance).HelpTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        private object get_349_CreditCardDebtDetailsTemplateSelector_PayButtonTemplate(object instance) {
            return ((global::Jaltario.Pages.Products.CreditCardDebtDetailsTemplateSelector)instance).PayButtonTemplate;
        }
    }
}
