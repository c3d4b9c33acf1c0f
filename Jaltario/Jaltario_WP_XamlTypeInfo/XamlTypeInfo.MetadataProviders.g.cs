#pragma warning disable 1591

namespace Jaltario.Jaltario_WP_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::System.Collections.Generic.List<global::Windows.UI.Xaml.Markup.IXamlMetadataProvider> OtherProviders
        {
            get
            {
                if (_otherProviders == null)
                {
                    _otherProviders = new global::System.Collections.Generic.List<global::Windows.UI.Xaml.Markup.IXamlMetadataProvider>();
                    global::Windows.UI.Xaml.Markup.IXamlMetadataProvider p;
                    p = new global::Caliburn.Micro.XamlMetadataProvider();
                    _otherProviders.Add(p);
                    p = new global::WinRTXamlToolkit.WinRTXamlToolkit_WindowsPhone_XamlTypeInfo.XamlMetaDataProvider();
                    _otherProviders.Add(p);
                   
                }
                return _otherProviders;
            }
        }

        private global::Windows.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForName(string typeName)
        {
            global::Windows.UI.Xaml.Markup.IXamlType itype = null;
            global::Windows.UI.Xaml.Markup.IXamlType ntype = null;
            foreach (global::Windows.UI.Xaml.Markup.IXamlMetadataProvider provider in OtherProviders)
            {
                itype = provider.GetXamlType(typeName);
                if (itype != null)
                { 
                    if (itype.IsConstructible) 
                    { 
                        return itype; 
                    }
                    else 
                    { 
                        ntype = itype; 
                    }
                }
            }
            return ntype;
        }
        private global::Windows.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForType(global::System.Type type)
        {
            global::Windows.UI.Xaml.Markup.IXamlType itype = null;
            global::Windows.UI.Xaml.Markup.IXamlType ntype = null;
            foreach (global::Windows.UI.Xaml.Markup.IXamlMetadataProvider provider in OtherProviders)
            {
                itype = provider.GetXamlType(type);
                if (itype != null)
                { 
                    if (itype.IsConstructible) 
                    { 
                        return itype; 
                    }
                    else 
                    { 
                        ntype = itype; 
                    }
                }
            }
            return ntype;
        }

        // Property Getters 

        internal object get_0_Color_A(object instance)
        {
            global::Windows.UI.Color that = (global::Windows.UI.Color)instance;
            return (object)(that.A);
        }

        internal object get_1_Color_B(object instance)
        {
            global::Windows.UI.Color that = (global::Windows.UI.Color)instance;
            return (object)(that.B);
        }

        internal object get_2_Color_G(object instance)
        {
            global::Windows.UI.Color that = (global::Windows.UI.Color)instance;
            return (object)(that.G);
        }

        internal object get_3_Color_R(object instance)
        {
            global::Windows.UI.Color that = (global::Windows.UI.Color)instance;
            return (object)(that.R);
        }

        internal object get_4_IsEmptyListToVisibilityConverter_Reverse(object instance)
        {
            global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter that = (global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter)instance;
            return (object)(that.Reverse);
        }

        internal object get_5_IsEmptyListToVisibilityConverter_NullSensetive(object instance)
        {
            global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter that = (global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter)instance;
            return (object)(that.NullSensetive);
        }

        internal object get_6_ContactTypeToIcon_EnableIcon(object instance)
        {
            global::Jaltario.Utils.Converters.ContactTypeToIcon that = (global::Jaltario.Utils.Converters.ContactTypeToIcon)instance;
            return (object)(that.EnableIcon);
        }

        internal object get_7_ContactTypeToIcon_UndefinedIcon(object instance)
        {
            global::Jaltario.Utils.Converters.ContactTypeToIcon that = (global::Jaltario.Utils.Converters.ContactTypeToIcon)instance;
            return (object)(that.UndefinedIcon);
        }

        internal object get_8_NewAppBarButton_Visibility(object instance)
        {
            global::Jaltario.Components.Controls.NewAppBarButton that = (global::Jaltario.Components.Controls.NewAppBarButton)instance;
            return (object)(that.Visibility);
        }

        internal object get_9_CalculatorInputPane_InputBlockYCoord(object instance)
        {
            global::Jaltario.Components.Controls.CalculatorInputPane that = (global::Jaltario.Components.Controls.CalculatorInputPane)instance;
            return (object)(that.InputBlockYCoord);
        }

        internal object get_10_CalculatorInputPane_TextString(object instance)
        {
            global::Jaltario.Components.Controls.CalculatorInputPane that = (global::Jaltario.Components.Controls.CalculatorInputPane)instance;
            return (object)(that.TextString);
        }

        internal object get_11_CalculatorInputPane_IsCalculatorPaneOpen(object instance)
        {
            global::Jaltario.Components.Controls.CalculatorInputPane that = (global::Jaltario.Components.Controls.CalculatorInputPane)instance;
            return (object)(that.IsCalculatorPaneOpen);
        }

        internal object get_12_CachedImage_Stretch(object instance)
        {
            global::Jaltario.Components.Controls.CachedImage that = (global::Jaltario.Components.Controls.CachedImage)instance;
            return (object)(that.Stretch);
        }

        internal object get_13_CachedImage_ImageSource(object instance)
        {
            global::Jaltario.Components.Controls.CachedImage that = (global::Jaltario.Components.Controls.CachedImage)instance;
            return (object)(that.ImageSource);
        }

        internal object get_14_Interaction_Behaviors(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Microsoft.Xaml.Interactivity.Interaction.GetBehaviors(that));
        }

        internal object get_15_EventTriggerBehavior_Actions(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior)instance;
            return (object)(that.Actions);
        }

        internal object get_16_EventTriggerBehavior_EventName(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior)instance;
            return (object)(that.EventName);
        }

        internal object get_17_EventTriggerBehavior_SourceObject(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior)instance;
            return (object)(that.SourceObject);
        }

        internal object get_18_EventTriggerBehavior_AssociatedObject(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior)instance;
            return (object)(that.AssociatedObject);
        }

        internal object get_19_OpenMenuFlyoutAction_IsEnabled(object instance)
        {
            global::Jaltario.Components.Behaviors.OpenMenuFlyoutAction that = (global::Jaltario.Components.Behaviors.OpenMenuFlyoutAction)instance;
            return (object)(that.IsEnabled);
        }

        internal object get_20_LiveSearchListView_ItemsSource(object instance)
        {
            global::Jaltario.Components.Controls.LiveSearchListView that = (global::Jaltario.Components.Controls.LiveSearchListView)instance;
            return (object)(that.ItemsSource);
        }

        internal object get_21_LiveSearchListView_SearchText(object instance)
        {
            global::Jaltario.Components.Controls.LiveSearchListView that = (global::Jaltario.Components.Controls.LiveSearchListView)instance;
            return (object)(that.SearchText);
        }

        internal object get_22_LiveSearchListView_VisibleItemsCount(object instance)
        {
            global::Jaltario.Components.Controls.LiveSearchListView that = (global::Jaltario.Components.Controls.LiveSearchListView)instance;
            return (object)(that.VisibleItemsCount);
        }

        internal object get_23_LocalizeStringProperties_Text(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetText(that));
        }

        internal object get_24_LocalizeStringProperties_Value(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetValue(that));
        }

        internal object get_25_LocalizeStringProperties_PlaceholderText(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetPlaceholderText(that));
        }

        internal object get_26_LocalizeStringProperties_Header(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetHeader(that));
        }

        internal object get_27_LocalizeStringProperties_Label(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetLabel(that));
        }

        internal object get_28_LocalizeStringProperties_Content(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetContent(that));
        }

        internal object get_29_LocalizeStringProperties_OnContent(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetOnContent(that));
        }

        internal object get_30_LocalizeStringProperties_OffContent(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetOffContent(that));
        }

        internal object get_31_LocalizeStringProperties_Tag(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetTag(that));
        }

        internal object get_32_LocalizeStringProperties_Footer(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.LocalizeStringProperties.GetFooter(that));
        }

        internal object get_33_ContactsListControl_AccessSetting(object instance)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            return (object)(that.AccessSetting);
        }

        internal object get_34_ContactsListControl_SelectionMode(object instance)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            return (object)(that.SelectionMode);
        }

        internal object get_35_ContactsListControl_ItemTemplate(object instance)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            return (object)(that.ItemTemplate);
        }

        internal object get_36_ContactsListControl_ItemsSource(object instance)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            return (object)(that.ItemsSource);
        }

        internal object get_37_ContactsListControl_Filter(object instance)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            return (object)(that.Filter);
        }

        internal object get_38_ContactsListControl_VisibleItemsCount(object instance)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            return (object)(that.VisibleItemsCount);
        }

        internal object get_39_CropControl_Source(object instance)
        {
            global::Jaltario.Components.Controls.Crop.CropControl that = (global::Jaltario.Components.Controls.Crop.CropControl)instance;
            return (object)(that.Source);
        }

        internal object get_40_CropControl_ImageSource(object instance)
        {
            global::Jaltario.Components.Controls.Crop.CropControl that = (global::Jaltario.Components.Controls.Crop.CropControl)instance;
            return (object)(that.ImageSource);
        }

        internal object get_41_CropControl_MaxCropSize(object instance)
        {
            global::Jaltario.Components.Controls.Crop.CropControl that = (global::Jaltario.Components.Controls.Crop.CropControl)instance;
            return (object)(that.MaxCropSize);
        }

        internal object get_42_DataTriggerBehavior_Actions(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior)instance;
            return (object)(that.Actions);
        }

        internal object get_43_DataTriggerBehavior_Binding(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior)instance;
            return (object)(that.Binding);
        }

        internal object get_44_DataTriggerBehavior_Value(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior)instance;
            return (object)(that.Value);
        }

        internal object get_45_DataTriggerBehavior_ComparisonCondition(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior)instance;
            return (object)(that.ComparisonCondition);
        }

        internal object get_46_DataTriggerBehavior_AssociatedObject(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior)instance;
            return (object)(that.AssociatedObject);
        }

        internal object get_47_ChangePropertyAction_PropertyName(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction that = (global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction)instance;
            return (object)(that.PropertyName);
        }

        internal object get_48_ChangePropertyAction_TargetObject(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction that = (global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction)instance;
            return (object)(that.TargetObject);
        }

        internal object get_49_ChangePropertyAction_Value(object instance)
        {
            global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction that = (global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction)instance;
            return (object)(that.Value);
        }

        internal object get_50_VisualState_Value(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Utils.VisualState.GetValue(that));
        }

        internal object get_51_Message_Attach(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Caliburn.Micro.Message.GetAttach(that));
        }

        internal object get_52_Message_Handler(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Caliburn.Micro.Message.GetHandler(that));
        }

        internal object get_53_PaymentHeaderControl_Source(object instance)
        {
            global::Jaltario.Components.Controls.PaymentHeaderControl that = (global::Jaltario.Components.Controls.PaymentHeaderControl)instance;
            return (object)(that.Source);
        }

        internal object get_54_BarcodeReader_AssistantLightEnabled(object instance)
        {
            global::Jaltario.Pages.Payments.ServicesPayment.Controls.BarcodeReader that = (global::Jaltario.Pages.Payments.ServicesPayment.Controls.BarcodeReader)instance;
            return (object)(that.AssistantLightEnabled);
        }

        internal object get_55_TextBoxAdvanced_AdditionalTemplate(object instance)
        {
            global::Jaltario.Components.Controls.TextBoxAdvanced that = (global::Jaltario.Components.Controls.TextBoxAdvanced)instance;
            return (object)(that.AdditionalTemplate);
        }

        internal object get_56_TextBoxAdvanced_AdditionalTemplatePlace(object instance)
        {
            global::Jaltario.Components.Controls.TextBoxAdvanced that = (global::Jaltario.Components.Controls.TextBoxAdvanced)instance;
            return (object)(that.AdditionalTemplatePlace);
        }

        internal object get_57_TextBoxAdvanced_Postfix(object instance)
        {
            global::Jaltario.Components.Controls.TextBoxAdvanced that = (global::Jaltario.Components.Controls.TextBoxAdvanced)instance;
            return (object)(that.Postfix);
        }

        internal object get_58_TextBoxAdvanced_PostfixForeground(object instance)
        {
            global::Jaltario.Components.Controls.TextBoxAdvanced that = (global::Jaltario.Components.Controls.TextBoxAdvanced)instance;
            return (object)(that.PostfixForeground);
        }

        internal object get_59_Interaction_Behaviors(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::WinRTXamlToolkit.Interactivity.Interaction.GetBehaviors(that));
        }

        internal object get_60_NumericTextBoxBehavior_MaxLength(object instance)
        {
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior that = (global::Jaltario.Components.Behaviors.NumericTextBoxBehavior)instance;
            return (object)(that.MaxLength);
        }

        internal object get_61_NumericTextBoxBehavior_MaxCountDigitsAfterPoint(object instance)
        {
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior that = (global::Jaltario.Components.Behaviors.NumericTextBoxBehavior)instance;
            return (object)(that.MaxCountDigitsAfterPoint);
        }

        internal object get_62_NumericTextBoxBehavior_EmptyValue(object instance)
        {
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior that = (global::Jaltario.Components.Behaviors.NumericTextBoxBehavior)instance;
            return (object)(that.EmptyValue);
        }

        internal object get_63_Behavior_AssociatedObject(object instance)
        {
            global::WinRTXamlToolkit.Interactivity.Behavior<global::Windows.UI.Xaml.Controls.TextBox> that = (global::WinRTXamlToolkit.Interactivity.Behavior<global::Windows.UI.Xaml.Controls.TextBox>)instance;
            return (object)(that.AssociatedObject);
        }

        internal object get_64_NumericTextBoxBehavior_AllowDecimal(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Components.Behaviors.NumericTextBoxBehavior.GetAllowDecimal(that));
        }

        internal object get_65_NumericTextBoxBehavior_DefaultValue(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Components.Behaviors.NumericTextBoxBehavior.GetDefaultValue(that));
        }

        internal object get_66_NumericTextBoxBehavior_MaxValue(object instance)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            return (object)(global::Jaltario.Components.Behaviors.NumericTextBoxBehavior.GetMaxValue(that));
        }

        internal object get_67_HistoryTemplateSelector_HistoryOperationTemplate(object instance)
        {
            global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector that = (global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector)instance;
            return (object)(that.HistoryOperationTemplate);
        }

        internal object get_68_HistoryTemplateSelector_SeparatorTemplate(object instance)
        {
            global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector that = (global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector)instance;
            return (object)(that.SeparatorTemplate);
        }

        internal object get_69_HistoryTemplateSelector_InvisibleTemplate(object instance)
        {
            global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector that = (global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector)instance;
            return (object)(that.InvisibleTemplate);
        }

        internal object get_70_ActionMessage_Parameters(object instance)
        {
            global::Caliburn.Micro.ActionMessage that = (global::Caliburn.Micro.ActionMessage)instance;
            return (object)(that.Parameters);
        }

        internal object get_71_ActionMessage_MethodName(object instance)
        {
            global::Caliburn.Micro.ActionMessage that = (global::Caliburn.Micro.ActionMessage)instance;
            return (object)(that.MethodName);
        }

        internal object get_72_TriggerAction_AssociatedObject(object instance)
        {
            global::Caliburn.Micro.TriggerAction<global::Windows.UI.Xaml.FrameworkElement> that = (global::Caliburn.Micro.TriggerAction<global::Windows.UI.Xaml.FrameworkElement>)instance;
            return (object)(that.AssociatedObject);
        }

        internal object get_73_Parameter_Value(object instance)
        {
            global::Caliburn.Micro.Parameter that = (global::Caliburn.Micro.Parameter)instance;
            return (object)(that.Value);
        }

        internal object get_74_SearchResultTemplateSelector_HistoryOperationTemplate(object instance)
        {
            global::Jaltario.Pages.Search.SearchResultTemplateSelector that = (global::Jaltario.Pages.Search.SearchResultTemplateSelector)instance;
            return (object)(that.HistoryOperationTemplate);
        }

        internal object get_75_SearchResultTemplateSelector_ServicePaymentTemplate(object instance)
        {
            global::Jaltario.Pages.Search.SearchResultTemplateSelector that = (global::Jaltario.Pages.Search.SearchResultTemplateSelector)instance;
            return (object)(that.ServicePaymentTemplate);
        }

        internal object get_76_SearchResultTemplateSelector_SeparatorTemplate(object instance)
        {
            global::Jaltario.Pages.Search.SearchResultTemplateSelector that = (global::Jaltario.Pages.Search.SearchResultTemplateSelector)instance;
            return (object)(that.SeparatorTemplate);
        }

        internal object get_77_HideKeyboardOrNextOnEnterBehavior_IsNextTextBox(object instance)
        {
            global::Jaltario.Components.Behaviors.HideKeyboardOrNextOnEnterBehavior that = (global::Jaltario.Components.Behaviors.HideKeyboardOrNextOnEnterBehavior)instance;
            return (object)(that.IsNextTextBox);
        }

        internal object get_78_StatusWidgetControl_State(object instance)
        {
            global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl that = (global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl)instance;
            return (object)(that.State);
        }

        internal object get_79_StatusWidgetControl_Title(object instance)
        {
            global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl that = (global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl)instance;
            return (object)(that.Title);
        }

        internal object get_80_WorkflowHeaderControl_Title(object instance)
        {
            global::Jaltario.Pages.Workflow.Controls.WorkflowHeaderControl that = (global::Jaltario.Pages.Workflow.Controls.WorkflowHeaderControl)instance;
            return (object)(that.Title);
        }

        // Property Setters 

        internal void set_0_Color_A(object instance, object Value)
        {
            global::Windows.UI.Color that = (global::Windows.UI.Color)instance;
            that.A = (byte)Value;
        }

        internal void set_1_Color_B(object instance, object Value)
        {
            global::Windows.UI.Color that = (global::Windows.UI.Color)instance;
            that.B = (byte)Value;
        }

        internal void set_2_Color_G(object instance, object Value)
        {
            global::Windows.UI.Color that = (global::Windows.UI.Color)instance;
            that.G = (byte)Value;
        }

        internal void set_3_Color_R(object instance, object Value)
        {
            global::Windows.UI.Color that = (global::Windows.UI.Color)instance;
            that.R = (byte)Value;
        }

        internal void set_4_IsEmptyListToVisibilityConverter_Reverse(object instance, object Value)
        {
            global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter that = (global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter)instance;
            that.Reverse = (bool)Value;
        }

        internal void set_5_IsEmptyListToVisibilityConverter_NullSensetive(object instance, object Value)
        {
            global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter that = (global::Jaltario.Utils.Converters.IsEmptyListToVisibilityConverter)instance;
            that.NullSensetive = (bool)Value;
        }

        internal void set_6_ContactTypeToIcon_EnableIcon(object instance, object Value)
        {
            global::Jaltario.Utils.Converters.ContactTypeToIcon that = (global::Jaltario.Utils.Converters.ContactTypeToIcon)instance;
            that.EnableIcon = (global::Windows.UI.Xaml.Media.ImageSource)Value;
        }

        internal void set_7_ContactTypeToIcon_UndefinedIcon(object instance, object Value)
        {
            global::Jaltario.Utils.Converters.ContactTypeToIcon that = (global::Jaltario.Utils.Converters.ContactTypeToIcon)instance;
            that.UndefinedIcon = (global::Windows.UI.Xaml.Media.ImageSource)Value;
        }

        internal void set_8_NewAppBarButton_Visibility(object instance, object Value)
        {
            global::Jaltario.Components.Controls.NewAppBarButton that = (global::Jaltario.Components.Controls.NewAppBarButton)instance;
            that.Visibility = (global::Windows.UI.Xaml.Visibility)Value;
        }

        internal void set_9_CalculatorInputPane_InputBlockYCoord(object instance, object Value)
        {
            global::Jaltario.Components.Controls.CalculatorInputPane that = (global::Jaltario.Components.Controls.CalculatorInputPane)instance;
            that.InputBlockYCoord = (double)Value;
        }

        internal void set_10_CalculatorInputPane_TextString(object instance, object Value)
        {
            global::Jaltario.Components.Controls.CalculatorInputPane that = (global::Jaltario.Components.Controls.CalculatorInputPane)instance;
            that.TextString = (string)Value;
        }

        internal void set_12_CachedImage_Stretch(object instance, object Value)
        {
            global::Jaltario.Components.Controls.CachedImage that = (global::Jaltario.Components.Controls.CachedImage)instance;
            that.Stretch = (global::Windows.UI.Xaml.Media.Stretch)Value;
        }

        internal void set_13_CachedImage_ImageSource(object instance, object Value)
        {
            global::Jaltario.Components.Controls.CachedImage that = (global::Jaltario.Components.Controls.CachedImage)instance;
            that.ImageSource = (string)Value;
        }

        internal void set_14_Interaction_Behaviors(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Microsoft.Xaml.Interactivity.Interaction.SetBehaviors(that, (global::Microsoft.Xaml.Interactivity.BehaviorCollection)Value);
        }

        internal void set_16_EventTriggerBehavior_EventName(object instance, object Value)
        {
            global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior)instance;
            that.EventName = (string)Value;
        }

        internal void set_17_EventTriggerBehavior_SourceObject(object instance, object Value)
        {
            global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.EventTriggerBehavior)instance;
            that.SourceObject = Value;
        }

        internal void set_19_OpenMenuFlyoutAction_IsEnabled(object instance, object Value)
        {
            global::Jaltario.Components.Behaviors.OpenMenuFlyoutAction that = (global::Jaltario.Components.Behaviors.OpenMenuFlyoutAction)instance;
            that.IsEnabled = (bool)Value;
        }

        internal void set_20_LiveSearchListView_ItemsSource(object instance, object Value)
        {
            global::Jaltario.Components.Controls.LiveSearchListView that = (global::Jaltario.Components.Controls.LiveSearchListView)instance;
            that.ItemsSource = Value;
        }

        internal void set_21_LiveSearchListView_SearchText(object instance, object Value)
        {
            global::Jaltario.Components.Controls.LiveSearchListView that = (global::Jaltario.Components.Controls.LiveSearchListView)instance;
            that.SearchText = (string)Value;
        }

        internal void set_23_LocalizeStringProperties_Text(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetText(that, (string)Value);
        }

        internal void set_24_LocalizeStringProperties_Value(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetValue(that, (string)Value);
        }

        internal void set_25_LocalizeStringProperties_PlaceholderText(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetPlaceholderText(that, (string)Value);
        }

        internal void set_26_LocalizeStringProperties_Header(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetHeader(that, (string)Value);
        }

        internal void set_27_LocalizeStringProperties_Label(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetLabel(that, (string)Value);
        }

        internal void set_28_LocalizeStringProperties_Content(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetContent(that, (string)Value);
        }

        internal void set_29_LocalizeStringProperties_OnContent(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetOnContent(that, (string)Value);
        }

        internal void set_30_LocalizeStringProperties_OffContent(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetOffContent(that, (string)Value);
        }

        internal void set_31_LocalizeStringProperties_Tag(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetTag(that, (string)Value);
        }

        internal void set_32_LocalizeStringProperties_Footer(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.LocalizeStringProperties.SetFooter(that, (string)Value);
        }

        internal void set_33_ContactsListControl_AccessSetting(object instance, object Value)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            that.AccessSetting = (bool)Value;
        }

        internal void set_34_ContactsListControl_SelectionMode(object instance, object Value)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            that.SelectionMode = (global::Windows.UI.Xaml.Controls.ListViewSelectionMode)Value;
        }

        internal void set_35_ContactsListControl_ItemTemplate(object instance, object Value)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            that.ItemTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        internal void set_36_ContactsListControl_ItemsSource(object instance, object Value)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            that.ItemsSource = Value;
        }

        internal void set_37_ContactsListControl_Filter(object instance, object Value)
        {
            global::Jaltario.Components.Controls.ContactsListControl that = (global::Jaltario.Components.Controls.ContactsListControl)instance;
            that.Filter = (string)Value;
        }

        internal void set_39_CropControl_Source(object instance, object Value)
        {
            global::Jaltario.Components.Controls.Crop.CropControl that = (global::Jaltario.Components.Controls.Crop.CropControl)instance;
            that.Source = (global::Windows.UI.Xaml.Media.ImageSource)Value;
        }

        internal void set_40_CropControl_ImageSource(object instance, object Value)
        {
            global::Jaltario.Components.Controls.Crop.CropControl that = (global::Jaltario.Components.Controls.Crop.CropControl)instance;
            that.ImageSource = Value;
        }

        internal void set_41_CropControl_MaxCropSize(object instance, object Value)
        {
            global::Jaltario.Components.Controls.Crop.CropControl that = (global::Jaltario.Components.Controls.Crop.CropControl)instance;
            that.MaxCropSize = (global::Windows.Foundation.Size)Value;
        }

        internal void set_43_DataTriggerBehavior_Binding(object instance, object Value)
        {
            global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior)instance;
            that.Binding = Value;
        }

        internal void set_44_DataTriggerBehavior_Value(object instance, object Value)
        {
            global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior)instance;
            that.Value = Value;
        }

        internal void set_45_DataTriggerBehavior_ComparisonCondition(object instance, object Value)
        {
            global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior that = (global::Microsoft.Xaml.Interactions.Core.DataTriggerBehavior)instance;
            that.ComparisonCondition = (global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType)Value;
        }

        internal void set_47_ChangePropertyAction_PropertyName(object instance, object Value)
        {
            global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction that = (global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction)instance;
            that.PropertyName = (string)Value;
        }

        internal void set_48_ChangePropertyAction_TargetObject(object instance, object Value)
        {
            global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction that = (global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction)instance;
            that.TargetObject = Value;
        }

        internal void set_49_ChangePropertyAction_Value(object instance, object Value)
        {
            global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction that = (global::Microsoft.Xaml.Interactions.Core.ChangePropertyAction)instance;
            that.Value = Value;
        }

        internal void set_50_VisualState_Value(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Utils.VisualState.SetValue(that, (string)Value);
        }

        internal void set_51_Message_Attach(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Caliburn.Micro.Message.SetAttach(that, (string)Value);
        }

        internal void set_52_Message_Handler(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Caliburn.Micro.Message.SetHandler(that, Value);
        }

        internal void set_53_PaymentHeaderControl_Source(object instance, object Value)
        {
            global::Jaltario.Components.Controls.PaymentHeaderControl that = (global::Jaltario.Components.Controls.PaymentHeaderControl)instance;
            that.Source = (global::Jaltario.Payments.Models.PaymentHeaderViewModel)Value;
        }

        internal void set_54_BarcodeReader_AssistantLightEnabled(object instance, object Value)
        {
            global::Jaltario.Pages.Payments.ServicesPayment.Controls.BarcodeReader that = (global::Jaltario.Pages.Payments.ServicesPayment.Controls.BarcodeReader)instance;
            that.AssistantLightEnabled = (bool)Value;
        }

        internal void set_55_TextBoxAdvanced_AdditionalTemplate(object instance, object Value)
        {
            global::Jaltario.Components.Controls.TextBoxAdvanced that = (global::Jaltario.Components.Controls.TextBoxAdvanced)instance;
            that.AdditionalTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        internal void set_56_TextBoxAdvanced_AdditionalTemplatePlace(object instance, object Value)
        {
            global::Jaltario.Components.Controls.TextBoxAdvanced that = (global::Jaltario.Components.Controls.TextBoxAdvanced)instance;
            that.AdditionalTemplatePlace = (global::Jaltario.Components.Controls.AdditionalTemplatePlace)Value;
        }

        internal void set_57_TextBoxAdvanced_Postfix(object instance, object Value)
        {
            global::Jaltario.Components.Controls.TextBoxAdvanced that = (global::Jaltario.Components.Controls.TextBoxAdvanced)instance;
            that.Postfix = (string)Value;
        }

        internal void set_58_TextBoxAdvanced_PostfixForeground(object instance, object Value)
        {
            global::Jaltario.Components.Controls.TextBoxAdvanced that = (global::Jaltario.Components.Controls.TextBoxAdvanced)instance;
            that.PostfixForeground = (global::Windows.UI.Xaml.Media.Brush)Value;
        }

        internal void set_60_NumericTextBoxBehavior_MaxLength(object instance, object Value)
        {
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior that = (global::Jaltario.Components.Behaviors.NumericTextBoxBehavior)instance;
            that.MaxLength = (int)Value;
        }

        internal void set_61_NumericTextBoxBehavior_MaxCountDigitsAfterPoint(object instance, object Value)
        {
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior that = (global::Jaltario.Components.Behaviors.NumericTextBoxBehavior)instance;
            that.MaxCountDigitsAfterPoint = (int)Value;
        }

        internal void set_62_NumericTextBoxBehavior_EmptyValue(object instance, object Value)
        {
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior that = (global::Jaltario.Components.Behaviors.NumericTextBoxBehavior)instance;
            that.EmptyValue = (bool)Value;
        }

        internal void set_64_NumericTextBoxBehavior_AllowDecimal(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior.SetAllowDecimal(that, (bool)Value);
        }

        internal void set_65_NumericTextBoxBehavior_DefaultValue(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior.SetDefaultValue(that, (double)Value);
        }

        internal void set_66_NumericTextBoxBehavior_MaxValue(object instance, object Value)
        {
            global::Windows.UI.Xaml.DependencyObject that = (global::Windows.UI.Xaml.DependencyObject)instance;
            global::Jaltario.Components.Behaviors.NumericTextBoxBehavior.SetMaxValue(that, (double)Value);
        }

        internal void set_67_HistoryTemplateSelector_HistoryOperationTemplate(object instance, object Value)
        {
            global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector that = (global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector)instance;
            that.HistoryOperationTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        internal void set_68_HistoryTemplateSelector_SeparatorTemplate(object instance, object Value)
        {
            global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector that = (global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector)instance;
            that.SeparatorTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        internal void set_69_HistoryTemplateSelector_InvisibleTemplate(object instance, object Value)
        {
            global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector that = (global::Jaltario.Utils.TemplateSelectors.HistoryTemplateSelector)instance;
            that.InvisibleTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        internal void set_71_ActionMessage_MethodName(object instance, object Value)
        {
            global::Caliburn.Micro.ActionMessage that = (global::Caliburn.Micro.ActionMessage)instance;
            that.MethodName = (string)Value;
        }

        internal void set_72_TriggerAction_AssociatedObject(object instance, object Value)
        {
            global::Caliburn.Micro.TriggerAction<global::Windows.UI.Xaml.FrameworkElement> that = (global::Caliburn.Micro.TriggerAction<global::Windows.UI.Xaml.FrameworkElement>)instance;
            that.AssociatedObject = (global::Windows.UI.Xaml.FrameworkElement)Value;
        }

        internal void set_73_Parameter_Value(object instance, object Value)
        {
            global::Caliburn.Micro.Parameter that = (global::Caliburn.Micro.Parameter)instance;
            that.Value = Value;
        }

        internal void set_74_SearchResultTemplateSelector_HistoryOperationTemplate(object instance, object Value)
        {
            global::Jaltario.Pages.Search.SearchResultTemplateSelector that = (global::Jaltario.Pages.Search.SearchResultTemplateSelector)instance;
            that.HistoryOperationTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        internal void set_75_SearchResultTemplateSelector_ServicePaymentTemplate(object instance, object Value)
        {
            global::Jaltario.Pages.Search.SearchResultTemplateSelector that = (global::Jaltario.Pages.Search.SearchResultTemplateSelector)instance;
            that.ServicePaymentTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        internal void set_76_SearchResultTemplateSelector_SeparatorTemplate(object instance, object Value)
        {
            global::Jaltario.Pages.Search.SearchResultTemplateSelector that = (global::Jaltario.Pages.Search.SearchResultTemplateSelector)instance;
            that.SeparatorTemplate = (global::Windows.UI.Xaml.DataTemplate)Value;
        }

        internal void set_77_HideKeyboardOrNextOnEnterBehavior_IsNextTextBox(object instance, object Value)
        {
            global::Jaltario.Components.Behaviors.HideKeyboardOrNextOnEnterBehavior that = (global::Jaltario.Components.Behaviors.HideKeyboardOrNextOnEnterBehavior)instance;
            that.IsNextTextBox = (bool)Value;
        }

        internal void set_78_StatusWidgetControl_State(object instance, object Value)
        {
            global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl that = (global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl)instance;
            that.State = (global::Jaltario.Pages.Workflow.Controls.StatusWidgetState)Value;
        }

        internal void set_79_StatusWidgetControl_Title(object instance, object Value)
        {
            global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl that = (global::Jaltario.Pages.Workflow.Controls.StatusWidgetControl)instance;
            that.Title = (string)Value;
        }
    }
}
