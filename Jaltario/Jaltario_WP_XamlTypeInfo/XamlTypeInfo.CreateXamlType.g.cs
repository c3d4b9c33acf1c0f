#pragma warning disable 1591
namespace Jaltario.Jaltario_WP_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Windows.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            XamlSystemBaseType xamlType = null;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type userType = _typeTable[typeIndex];
            switch (typeIndex)
            {

                case 0:
                    xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Application"));
                    break;
                case 1:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 2:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                        userXamlType.AddMemberName("A");
                        userXamlType.AddMemberName("B");
                        userXamlType.AddMemberName("G");
                        userXamlType.AddMemberName("R");
                        xamlType = userXamlType;
                    }
                    break;
                case 3:
                    xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    break;
                case 4:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 5:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 6:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_6_IsEmptyStringToVisibilityConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 7:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_7_IsEmptyStringToBooleanConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 8:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_8_StringLenghtToBooleanConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 9:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_9_AlfOperationVisibilityConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 10:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_10_AlfCategoryListVisibilityConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 11:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_11_BoolToVisibleConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 12:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_12_BoolToStateConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 13:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_13_StringToTitleCase;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 14:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_14_StringToUpperCase;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 15:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_15_StringToLowerCase;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 16:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_16_ImagePathConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 17:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_17_StringAddString;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 18:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_18_StringToIntConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 19:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_19_InvertBoolConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 20:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_20_BinaryToImageSourceConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 21:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_21_IsEmptyListToVisibilityConverter;
                        userXamlType.AddMemberName("Reverse");
                        userXamlType.AddMemberName("NullSensetive");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 22:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 23:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_23_IsNotEmptyListToVisibilityConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 24:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_24_DateFormatConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 25:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_25_ContactTypeToIcon;
                        userXamlType.AddMemberName("EnableIcon");
                        userXamlType.AddMemberName("UndefinedIcon");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 26:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 27:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_27_IsEmptyStringToForegroundConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 28:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_28_MultyValueToSelectedIndexConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 29:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ListView"));
                        userXamlType.Activator = Activate_29_NewAppBar;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 30:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 31:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 32:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.AppBarButton"));
                        userXamlType.Activator = Activate_32_NewAppBarButton;
                        userXamlType.AddMemberName("Visibility");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 33:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 34:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 35:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 36:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_36_CalculatorInputPane;
                        userXamlType.AddMemberName("InputBlockYCoord");
                        userXamlType.AddMemberName("TextString");
                        userXamlType.AddMemberName("IsCalculatorPaneOpen");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 37:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 38:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 39:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 40:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_40_CachedImage;
                        userXamlType.AddMemberName("Stretch");
                        userXamlType.AddMemberName("ImageSource");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 41:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 42:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("Behaviors");
                        xamlType = userXamlType;
                    }
                    break;
                case 43:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObjectCollection"));
                        userXamlType.CollectionAdd = VectorAdd_43_BehaviorCollection;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 44:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 45:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 46:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userXamlType.Activator = Activate_46_EventTriggerBehavior;
                        userXamlType.SetContentPropertyName("Microsoft.Xaml.Interactions.Core.EventTriggerBehavior.Actions");
                        userXamlType.AddMemberName("Actions");
                        userXamlType.AddMemberName("EventName");
                        userXamlType.AddMemberName("SourceObject");
                        userXamlType.AddMemberName("AssociatedObject");
                        xamlType = userXamlType;
                    }
                    break;
                case 47:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObjectCollection"));
                        userXamlType.CollectionAdd = VectorAdd_47_ActionCollection;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 48:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userXamlType.Activator = Activate_48_OpenMenuFlyoutAction;
                        userXamlType.AddMemberName("IsEnabled");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 49:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ListView"));
                        userXamlType.Activator = Activate_49_LiveSearchListView;
                        userXamlType.AddMemberName("ItemsSource");
                        userXamlType.AddMemberName("SearchText");
                        userXamlType.AddMemberName("VisibleItemsCount");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 50:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 51:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("Text");
                        userXamlType.AddMemberName("Value");
                        userXamlType.AddMemberName("PlaceholderText");
                        userXamlType.AddMemberName("Header");
                        userXamlType.AddMemberName("Label");
                        userXamlType.AddMemberName("Content");
                        userXamlType.AddMemberName("OnContent");
                        userXamlType.AddMemberName("OffContent");
                        userXamlType.AddMemberName("Tag");
                        userXamlType.AddMemberName("Footer");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 52:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_52_ContactsListControl;
                        userXamlType.AddMemberName("AccessSetting");
                        userXamlType.AddMemberName("SelectionMode");
                        userXamlType.AddMemberName("ItemTemplate");
                        userXamlType.AddMemberName("ItemsSource");
                        userXamlType.AddMemberName("Filter");
                        userXamlType.AddMemberName("VisibleItemsCount");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 53:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 54:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 55:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_55_CropControl;
                        userXamlType.AddMemberName("Source");
                        userXamlType.AddMemberName("ImageSource");
                        userXamlType.AddMemberName("MaxCropSize");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 56:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 57:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_57_StandInView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 58:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 59:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_59_LongClickButton;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 60:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.TimePicker"));
                        userXamlType.Activator = Activate_60_TimePickerAdvanced;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 61:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 62:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userXamlType.Activator = Activate_62_DataTriggerBehavior;
                        userXamlType.SetContentPropertyName("Microsoft.Xaml.Interactions.Core.DataTriggerBehavior.Actions");
                        userXamlType.AddMemberName("Actions");
                        userXamlType.AddMemberName("Binding");
                        userXamlType.AddMemberName("Value");
                        userXamlType.AddMemberName("ComparisonCondition");
                        userXamlType.AddMemberName("AssociatedObject");
                        xamlType = userXamlType;
                    }
                    break;
                case 63:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("Equal", global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.Equal);
                        userXamlType.AddEnumValue("NotEqual", global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.NotEqual);
                        userXamlType.AddEnumValue("LessThan", global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.LessThan);
                        userXamlType.AddEnumValue("LessThanOrEqual", global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.LessThanOrEqual);
                        userXamlType.AddEnumValue("GreaterThan", global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.GreaterThan);
                        userXamlType.AddEnumValue("GreaterThanOrEqual", global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.GreaterThanOrEqual);
                        xamlType = userXamlType;
                    }
                    break;
                case 64:
                    xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    break;
                case 65:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userXamlType.Activator = Activate_65_ChangePropertyAction;
                        userXamlType.AddMemberName("PropertyName");
                        userXamlType.AddMemberName("TargetObject");
                        userXamlType.AddMemberName("Value");
                        xamlType = userXamlType;
                    }
                    break;
                case 66:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("Value");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 67:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("Attach");
                        userXamlType.AddMemberName("Handler");
                        xamlType = userXamlType;
                    }
                    break;
                case 68:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_68_PromoActivationPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 69:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_69_AccountTermsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 70:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_70_PaymentHeaderControl;
                        userXamlType.AddMemberName("Source");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 71:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Common.Models.ModelBase"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 72:
                    xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Caliburn.Micro.PropertyChangedBase"));
                    break;
                case 73:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_73_PropertyChangedBase;
                        userXamlType.AddMemberName("IsNotifying");
                        xamlType = userXamlType;
                    }
                    break;
                case 74:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_74_TargetStatusPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 75:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_75_BarcodeReader;
                        userXamlType.AddMemberName("AssistantLightEnabled");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 76:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_76_PromotionBarcodePage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 77:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_77_PromotionFailBarcodePage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 78:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.TextBox"));
                        userXamlType.Activator = Activate_78_TextBoxAdvanced;
                        userXamlType.AddMemberName("AdditionalTemplate");
                        userXamlType.AddMemberName("AdditionalTemplatePlace");
                        userXamlType.AddMemberName("Postfix");
                        userXamlType.AddMemberName("PostfixForeground");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 79:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 80:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("RightIn", global::Jaltario.Components.Controls.AdditionalTemplatePlace.RightIn);
                        userXamlType.AddEnumValue("RightOut", global::Jaltario.Components.Controls.AdditionalTemplatePlace.RightOut);
                        userXamlType.AddEnumValue("LeftIn", global::Jaltario.Components.Controls.AdditionalTemplatePlace.LeftIn);
                        userXamlType.AddEnumValue("LeftOut", global::Jaltario.Components.Controls.AdditionalTemplatePlace.LeftOut);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 81:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 82:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("Behaviors");
                        xamlType = userXamlType;
                    }
                    break;
                case 83:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<WinRTXamlToolkit.Interactivity.Behavior>"));
                        userXamlType.CollectionAdd = VectorAdd_83_BehaviorCollection;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 84:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<WinRTXamlToolkit.Interactivity.Behavior>"));
                        userXamlType.Activator = Activate_84_ObservableCollection;
                        userXamlType.CollectionAdd = VectorAdd_84_ObservableCollection;
                        xamlType = userXamlType;
                    }
                    break;
                case 85:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_85_Collection;
                        userXamlType.CollectionAdd = VectorAdd_85_Collection;
                        xamlType = userXamlType;
                    }
                    break;
                case 86:
                    xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.FrameworkElement"));
                    break;
                case 87:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 88:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior`1<Windows.UI.Xaml.Controls.TextBox>"));
                        userXamlType.Activator = Activate_88_NumericTextBoxBehavior;
                        userXamlType.AddMemberName("MaxLength");
                        userXamlType.AddMemberName("MaxCountDigitsAfterPoint");
                        userXamlType.AddMemberName("EmptyValue");
                        userXamlType.AddMemberName("AllowDecimal");
                        userXamlType.AddMemberName("DefaultValue");
                        userXamlType.AddMemberName("MaxValue");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 89:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior"));
                        userXamlType.AddMemberName("AssociatedObject");
                        xamlType = userXamlType;
                    }
                    break;
                case 90:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_90_PromotionRegistrationPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 91:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_91_HistoryTemplateSelector;
                        userXamlType.AddMemberName("HistoryOperationTemplate");
                        userXamlType.AddMemberName("SeparatorTemplate");
                        userXamlType.AddMemberName("InvisibleTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 92:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Caliburn.Micro.TriggerAction`1<Windows.UI.Xaml.FrameworkElement>"));
                        userXamlType.Activator = Activate_92_ActionMessage;
                        userXamlType.SetContentPropertyName("Caliburn.Micro.ActionMessage.Parameters");
                        userXamlType.AddMemberName("Parameters");
                        userXamlType.AddMemberName("MethodName");
                        xamlType = userXamlType;
                    }
                    break;
                case 93:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userXamlType.AddMemberName("AssociatedObject");
                        xamlType = userXamlType;
                    }
                    break;
                case 94:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObjectCollection"));
                        userXamlType.CollectionAdd = VectorAdd_94_AttachedCollection;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 95:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userXamlType.Activator = Activate_95_Parameter;
                        userXamlType.AddMemberName("Value");
                        xamlType = userXamlType;
                    }
                    break;
                case 96:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_96_SearchHistoryPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 97:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_97_SearchResultTemplateSelector;
                        userXamlType.AddMemberName("HistoryOperationTemplate");
                        userXamlType.AddMemberName("ServicePaymentTemplate");
                        userXamlType.AddMemberName("SeparatorTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 98:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_98_SearchServicePage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 99:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_99_ShowcaseMainPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 100:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_100_AnalyticsAgreementTutorialView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 101:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Components.Behaviors.BaseHideKeyboardBehavior"));
                        userXamlType.Activator = Activate_101_HideKeyboardOrNextOnEnterBehavior;
                        userXamlType.AddMemberName("IsNextTextBox");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 102:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior`1<Windows.UI.Xaml.Controls.TextBox>"));
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 103:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_103_PopUpEmailView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 104:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_104_StatusWidgetControl;
                        userXamlType.AddMemberName("State");
                        userXamlType.AddMemberName("Title");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 105:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("Empty", global::Jaltario.Pages.Workflow.Controls.StatusWidgetState.Empty);
                        userXamlType.AddEnumValue("Done", global::Jaltario.Pages.Workflow.Controls.StatusWidgetState.Done);
                        userXamlType.AddEnumValue("Error", global::Jaltario.Pages.Workflow.Controls.StatusWidgetState.Error);
                        userXamlType.AddEnumValue("Waiting", global::Jaltario.Pages.Workflow.Controls.StatusWidgetState.Waiting);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 106:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_106_WorkflowHeaderControl;
                        userXamlType.AddMemberName("Title");
                        userXamlType.AddMemberName("Description");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 107:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_107_BannerInfoView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 108:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_108_InterviewControl;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 109:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_109_RatingControl;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 110:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_110_SendMessageButtonControl;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 111:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.DataTemplateSelector"));
                        userXamlType.Activator = Activate_111_MessengerTemplateSelector;
                        userXamlType.AddMemberName("MeMessageTemplate");
                        userXamlType.AddMemberName("OtherMessageTemplate");
                        userXamlType.AddMemberName("SystemMessageTemplate");
                        userXamlType.AddMemberName("DateTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 112:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 113:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_113_WhiteSpaceStringToBooleanConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 114:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_114_MessengerNewPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 115:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior`1<Windows.UI.Xaml.Controls.Page>"));
                        userXamlType.Activator = Activate_115_OpenKeyboardBehavior;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 116:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior"));
                        userXamlType.AddMemberName("AssociatedObject");
                        xamlType = userXamlType;
                    }
                    break;
                case 117:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_117_RatingControl;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 118:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_118_InterviewControl;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 119:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_119_RatingNewView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 120:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_120_CropView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 121:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_121_ShowLogButton;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 122:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_122_PaymentHeaderTemplateControl;
                        userXamlType.AddMemberName("TemplateName");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 123:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Slider"));
                        userXamlType.Activator = Activate_123_SliderSelectorAdvanced;
                        userXamlType.AddMemberName("StartText");
                        userXamlType.AddMemberName("EndText");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 124:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 125:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.TextBox"));
                        userXamlType.Activator = Activate_125_TextBoxPhone;
                        userXamlType.AddMemberName("ShowContactBook");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 126:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_126_RatesPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 127:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_127_MessengerTutorialView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 128:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_128_MobileBankTutorialView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 129:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_129_ServicePaymentTutorialView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 130:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_130_InstantMoneyTransferTutorialView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 131:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_131_GoalTutorialView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 132:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_132_CreateCategoryPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 133:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_133_ProductsListPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 134:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("TargetWithoutContext");
                        userXamlType.AddMemberName("Target");
                        xamlType = userXamlType;
                    }
                    break;
                case 135:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_135_UserCategoriesPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 136:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_136_CustomAutoSuggestBox;
                        userXamlType.AddMemberName("DefaultLoadingText");
                        userXamlType.AddMemberName("DefaultNoResultsText");
                        userXamlType.AddMemberName("ItemsSource");
                        userXamlType.AddMemberName("Header");
                        userXamlType.AddMemberName("IsOnlyFromList");
                        userXamlType.AddMemberName("PlaceholderText");
                        userXamlType.AddMemberName("Text");
                        userXamlType.AddMemberName("IsFind");
                        userXamlType.AddMemberName("MinFindCharCount");
                        userXamlType.AddMemberName("MaxSuggestionListHeight");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 137:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_137_ListDraftsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 138:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_138_PromoPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 139:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_139_DemoView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 140:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_140_LoadingView;
                        userXamlType.AddMemberName("Text");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 141:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.DataTemplateSelector"));
                        userXamlType.Activator = Activate_141_StatusMessageTemplateSelector;
                        userXamlType.AddMemberName("DialogTemplate");
                        userXamlType.AddMemberName("StandartMessageTemplate");
                        userXamlType.AddMemberName("RatingTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 142:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_142_StatusMessageView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 143:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.DataTemplateSelector"));
                        userXamlType.Activator = Activate_143_BillFieldTemplateSelector;
                        userXamlType.AddMemberName("BillBaseTemplate");
                        userXamlType.AddMemberName("BillFooterTemplate");
                        userXamlType.AddMemberName("BillHeaderTemplate");
                        userXamlType.AddMemberName("EmptyTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 144:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_144_PaymentBillPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 145:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_145_ContactsTextBox;
                        userXamlType.AddMemberName("SelectedContacts");
                        userXamlType.AddMemberName("SearchedText");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 146:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Jaltario.Contacts.ContactItem>"));
                        userXamlType.CollectionAdd = VectorAdd_146_ObservableCollection;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 147:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_147_Collection;
                        userXamlType.CollectionAdd = VectorAdd_147_Collection;
                        xamlType = userXamlType;
                    }
                    break;
                case 148:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Common.Models.ModelBase"));
                        userXamlType.Activator = Activate_148_ContactItem;
                        userXamlType.AddMemberName("Name");
                        userXamlType.AddMemberName("OriginalContact");
                        userXamlType.AddMemberName("PhoneNumber");
                        userXamlType.AddMemberName("ServerId");
                        userXamlType.AddMemberName("ServerUrl");
                        userXamlType.AddMemberName("LocalUrl");
                        userXamlType.AddMemberName("ImageUrl");
                        userXamlType.AddMemberName("IsFavorite");
                        userXamlType.AddMemberName("MenuItemText");
                        userXamlType.AddMemberName("IsChecked");
                        userXamlType.AddMemberName("IsFavoriteSync");
                        userXamlType.AddMemberName("IsExistInDb");
                        userXamlType.AddMemberName("SyncType");
                        userXamlType.AddMemberName("FirstNameKey");
                        userXamlType.AddMemberName("StateIcon");
                        userXamlType.AddMemberName("Visibiity");
                        userXamlType.AddMemberName("TemplateListItemType");
                        userXamlType.AddMemberName("PaymentParameters");
                        userXamlType.AddMemberName("StaticImageUrl");
                        userXamlType.AddMemberName("DynamicImageUrl");
                        xamlType = userXamlType;
                    }
                    break;
                case 149:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 150:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("none", global::Jaltario.Contacts.PhoneSyncType.None);
                        userXamlType.AddEnumValue("noPermission", global::Jaltario.Contacts.PhoneSyncType.NoPermission);
                        userXamlType.AddEnumValue("client", global::Jaltario.Contacts.PhoneSyncType.Client);
                        userXamlType.AddEnumValue("noclient", global::Jaltario.Contacts.PhoneSyncType.Noclient);
                        userXamlType.AddEnumValue("incognito", global::Jaltario.Contacts.PhoneSyncType.Incognito);
                        xamlType = userXamlType;
                    }
                    break;
                case 151:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 152:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("none", global::Jaltario.TemplatePayment.TemplateListItemType.None);
                        userXamlType.AddEnumValue("erib", global::Jaltario.TemplatePayment.TemplateListItemType.Erib);
                        userXamlType.AddEnumValue("sms", global::Jaltario.TemplatePayment.TemplateListItemType.Sms);
                        userXamlType.AddEnumValue("contact", global::Jaltario.TemplatePayment.TemplateListItemType.Contact);
                        xamlType = userXamlType;
                    }
                    break;
                case 153:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 154:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.DatePicker"));
                        userXamlType.Activator = Activate_154_DatePickerAdvanced;
                        userXamlType.AddMemberName("DateFormat");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 155:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 156:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_156_DemoCloseButton;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 157:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_157_MainMenuControl;
                        userXamlType.AddMemberName("State");
                        userXamlType.AddMemberName("MainPageState");
                        userXamlType.AddMemberName("ShowDebitCard");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 158:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("None", global::Jaltario.Components.Controls.MenuState.None);
                        userXamlType.AddEnumValue("Registration", global::Jaltario.Components.Controls.MenuState.Registration);
                        userXamlType.AddEnumValue("Auth", global::Jaltario.Components.Controls.MenuState.Auth);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 159:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("NotificationsState", global::Jaltario.ViewModels.MainPageState.NotificationsState);
                        userXamlType.AddEnumValue("EnterState", global::Jaltario.ViewModels.MainPageState.EnterState);
                        userXamlType.AddEnumValue("RegistrationState", global::Jaltario.ViewModels.MainPageState.RegistrationState);
                        userXamlType.AddEnumValue("BetaConfirm", global::Jaltario.ViewModels.MainPageState.BetaConfirm);
                        userXamlType.AddEnumValue("BetaTimeOut", global::Jaltario.ViewModels.MainPageState.BetaTimeOut);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 160:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_160_NewVersionDialog;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 161:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_161_PaymentsListControl;
                        userXamlType.AddMemberName("CrowdgiftingUnreadCount");
                        userXamlType.AddMemberName("ServicePaymentIds");
                        userXamlType.AddMemberName("ShowСraudgifting");
                        userXamlType.AddMemberName("FromProductId");
                        userXamlType.AddMemberName("IsAutoPayment");
                        userXamlType.AddMemberName("ShowAutoTransfer");
                        userXamlType.AddMemberName("Marketplace");
                        userXamlType.AddMemberName("QrCode");
                        userXamlType.AddMemberName("IsGosuslugi");
                        userXamlType.AddMemberName("IsPensionTransfer");
                        userXamlType.AddMemberName("IsPensionReport");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 162:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, null);
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 163:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_163_P2PTransferControl;
                        userXamlType.AddMemberName("SearchText");
                        userXamlType.AddMemberName("FormattedText");
                        userXamlType.AddMemberName("ValidationType");
                        userXamlType.AddMemberName("AutoType");
                        userXamlType.AddMemberName("CardSubType");
                        userXamlType.AddMemberName("TextComplete");
                        userXamlType.AddMemberName("ShowAccount");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 164:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("Auto", global::Jaltario.Components.Controls.TextBoxValidationType.Auto);
                        userXamlType.AddEnumValue("Numeric", global::Jaltario.Components.Controls.TextBoxValidationType.Numeric);
                        userXamlType.AddEnumValue("CardNumber", global::Jaltario.Components.Controls.TextBoxValidationType.CardNumber);
                        userXamlType.AddEnumValue("PhoneNumber", global::Jaltario.Components.Controls.TextBoxValidationType.PhoneNumber);
                        userXamlType.AddEnumValue("AccountNumber", global::Jaltario.Components.Controls.TextBoxValidationType.AccountNumber);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 165:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("None", global::Jaltario.Common.Utils.CardSubType.None);
                        userXamlType.AddEnumValue("Mir", global::Jaltario.Common.Utils.CardSubType.Mir);
                        userXamlType.AddEnumValue("Visa", global::Jaltario.Common.Utils.CardSubType.Visa);
                        userXamlType.AddEnumValue("VisaSign", global::Jaltario.Common.Utils.CardSubType.VisaSign);
                        userXamlType.AddEnumValue("MasterCard", global::Jaltario.Common.Utils.CardSubType.MasterCard);
                        userXamlType.AddEnumValue("Pro100", global::Jaltario.Common.Utils.CardSubType.Pro100);
                        userXamlType.AddEnumValue("Maestro", global::Jaltario.Common.Utils.CardSubType.Maestro);
                        userXamlType.AddEnumValue("Uek", global::Jaltario.Common.Utils.CardSubType.Uek);
                        xamlType = userXamlType;
                    }
                    break;
                case 166:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Components.Controls.DatePickerAdvanced"));
                        userXamlType.Activator = Activate_166_PeriodPicker;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 167:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_167_PeriodSelector;
                        userXamlType.AddMemberName("IsSliderEnable");
                        userXamlType.AddMemberName("IsPickerEnable");
                        userXamlType.AddMemberName("Periods");
                        userXamlType.AddMemberName("SelectedPeriod");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 168:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Jaltario.DepositOpening.Period>"));
                        userXamlType.CollectionAdd = VectorAdd_168_ObservableCollection;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 169:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_169_Collection;
                        userXamlType.CollectionAdd = VectorAdd_169_Collection;
                        xamlType = userXamlType;
                    }
                    break;
                case 170:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("Years");
                        userXamlType.AddMemberName("Months");
                        userXamlType.AddMemberName("Days");
                        userXamlType.AddMemberName("TotalDays");
                        userXamlType.AddMemberName("TotalMonths");
                        xamlType = userXamlType;
                    }
                    break;
                case 171:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_171_PhoneChooserControl;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 172:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior`1<Windows.UI.Xaml.Controls.Page>"));
                        userXamlType.Activator = Activate_172_PopupFocusBehavior;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 173:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_173_RatingView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 174:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_174_LoanCardOfferDetailsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 175:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_175_MapFilter;
                        userXamlType.AddMemberName("Setting");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 176:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("none", global::Jaltario.Map.ObjType.None);
                        userXamlType.AddEnumValue("atm", global::Jaltario.Map.ObjType.Atm);
                        userXamlType.AddEnumValue("ipk", global::Jaltario.Map.ObjType.Ipk);
                        userXamlType.AddEnumValue("branch", global::Jaltario.Map.ObjType.Branch);
                        xamlType = userXamlType;
                    }
                    break;
                case 177:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_177_NearPushpin;
                        userXamlType.AddMemberName("PushPin");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 178:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Map.BasePushPin`1<Jaltario.Map.Cashmachine>"));
                        userXamlType.Activator = Activate_178_MapPushPin;
                        userXamlType.AddMemberName("PinImage");
                        userXamlType.AddMemberName("ListImage");
                        userXamlType.AddMemberName("ElementOpacity");
                        xamlType = userXamlType;
                    }
                    break;
                case 179:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_179_BasePushPin;
                        userXamlType.AddMemberName("ObjectsList");
                        userXamlType.AddMemberName("Location");
                        userXamlType.AddMemberName("Distance");
                        userXamlType.AddMemberName("DistanceInt");
                        xamlType = userXamlType;
                    }
                    break;
                case 180:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_180_PushpinList;
                        userXamlType.AddMemberName("Pushpins");
                        userXamlType.AddMemberName("UserLocation");
                        userXamlType.AddMemberName("IsOpen");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 181:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.CollectionAdd = VectorAdd_181_List;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 182:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.CollectionAdd = VectorAdd_182_List;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 183:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_183_Cashmachine;
                        userXamlType.AddMemberName("ObjType");
                        userXamlType.AddMemberName("Area");
                        userXamlType.AddMemberName("Locality");
                        userXamlType.AddMemberName("CompanyId");
                        userXamlType.AddMemberName("Name");
                        userXamlType.AddMemberName("Street");
                        userXamlType.AddMemberName("House");
                        userXamlType.AddMemberName("WorkingTime");
                        userXamlType.AddMemberName("ActualizationDate");
                        userXamlType.AddMemberName("Phone");
                        userXamlType.AddMemberName("Url");
                        userXamlType.AddMemberName("Coordinate");
                        userXamlType.AddMemberName("State");
                        userXamlType.AddMemberName("AccessMode");
                        userXamlType.AddMemberName("Options");
                        userXamlType.AddMemberName("Address");
                        userXamlType.AddMemberName("TypeString");
                        userXamlType.AddMemberName("NearTypeString");
                        userXamlType.AddMemberName("IsActive");
                        xamlType = userXamlType;
                    }
                    break;
                case 184:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 185:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 186:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 187:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 188:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_188_RegionsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 189:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_189_PartnerDetailInfo;
                        userXamlType.AddMemberName("UserPosition");
                        userXamlType.AddMemberName("PushPin");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 190:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Map.BasePushPin`1<Jaltario.Map.PartnerOffice>"));
                        userXamlType.Activator = Activate_190_PartnerOfficePushPinVM;
                        xamlType = userXamlType;
                    }
                    break;
                case 191:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_191_BasePushPin;
                        userXamlType.AddMemberName("ObjectsList");
                        userXamlType.AddMemberName("Location");
                        userXamlType.AddMemberName("Distance");
                        userXamlType.AddMemberName("DistanceInt");
                        xamlType = userXamlType;
                    }
                    break;
                case 192:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_192_PartnersPushpinList;
                        userXamlType.AddMemberName("Pushpins");
                        userXamlType.AddMemberName("UserLocation");
                        userXamlType.AddMemberName("IsOpen");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 193:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.CollectionAdd = VectorAdd_193_List;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 194:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.CollectionAdd = VectorAdd_194_List;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 195:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_195_PartnerOffice;
                        userXamlType.AddMemberName("OfficeId");
                        userXamlType.AddMemberName("Country");
                        userXamlType.AddMemberName("LocalityName");
                        userXamlType.AddMemberName("Street");
                        userXamlType.AddMemberName("HouseNumber");
                        userXamlType.AddMemberName("PartnerId");
                        userXamlType.AddMemberName("PointId");
                        userXamlType.AddMemberName("Discounts");
                        userXamlType.AddMemberName("Partners");
                        userXamlType.AddMemberName("Points");
                        userXamlType.AddMemberName("Longitude");
                        userXamlType.AddMemberName("Latitude");
                        userXamlType.AddMemberName("Distance");
                        userXamlType.AddMemberName("DistanceInt");
                        userXamlType.AddMemberName("PartnerName");
                        userXamlType.AddMemberName("FullAddress");
                        userXamlType.AddMemberName("OfficeLocation");
                        xamlType = userXamlType;
                    }
                    break;
                case 196:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Array"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 197:
                    xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    break;
                case 198:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_198_Discount;
                        userXamlType.AddMemberName("OfficeId");
                        userXamlType.AddMemberName("DiscountId");
                        userXamlType.AddMemberName("Type");
                        userXamlType.AddMemberName("DiscountString");
                        xamlType = userXamlType;
                    }
                    break;
                case 199:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Array"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 200:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_200_Partner;
                        userXamlType.AddMemberName("PartnerId");
                        userXamlType.AddMemberName("CategoryId");
                        userXamlType.AddMemberName("Name");
                        userXamlType.AddMemberName("Brand");
                        userXamlType.AddMemberName("Info");
                        userXamlType.AddMemberName("PartnerOffices");
                        xamlType = userXamlType;
                    }
                    break;
                case 201:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Array"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 202:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Array"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 203:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_203_PartnerPoint;
                        userXamlType.AddMemberName("PointId");
                        userXamlType.AddMemberName("Longitude");
                        userXamlType.AddMemberName("Latitude");
                        userXamlType.AddMemberName("Distance");
                        userXamlType.AddMemberName("PartnerOffices");
                        xamlType = userXamlType;
                    }
                    break;
                case 204:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_204_PartnerMapPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 205:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_205_PartnersListTemplateSelector;
                        userXamlType.AddMemberName("Item");
                        userXamlType.AddMemberName("Separator");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 206:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_206_CreateCrowdgiftingPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 207:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("FocusTarget");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 208:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 209:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("CalculatorMaxValue");
                        userXamlType.AddMemberName("IsCalculator");
                        userXamlType.AddMemberName("Currency");
                        userXamlType.AddMemberName("IsFocused");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 210:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_210_CreateCrowdgiftingSecondPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 211:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_211_CrowdgiftingMiddleStepPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 212:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_212_CachedPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 213:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_213_CrowdgiftingArhiveTemplateSelector;
                        userXamlType.AddMemberName("CraudgiftingIncomingTemplate");
                        userXamlType.AddMemberName("CraudgiftingOutgoingTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 214:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Pages.CachedPage"));
                        userXamlType.Activator = Activate_214_CrowdgiftingPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 215:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior`1<Windows.UI.Xaml.Controls.TextBox>"));
                        userXamlType.Activator = Activate_215_PaymentFieldFocusBehavior;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 216:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_216_IncomingDetailsCrowdgiftingPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 217:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_217_OutgoingDetailsCrowdgiftingPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 218:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("AdditionalTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 219:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_219_ImaBuySellPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 220:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_220_BuySellCurrencyPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 221:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_221_P2PTransferAccountPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 222:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_222_SelectBankPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 223:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_223_CategoryListPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 224:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_224_PartnersPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 225:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_225_DetailInfo;
                        userXamlType.AddMemberName("PushPin");
                        userXamlType.AddMemberName("UserLocation");
                        userXamlType.AddMemberName("IsFullMode");
                        userXamlType.AddMemberName("IsChooseOfficeMode");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 226:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_226_SelectPaymentPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 227:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_227_RecommendedCategoriesPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 228:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_228_RecommendedProvidersPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 229:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_229_BarcodeReaderPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 230:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_230_SelectTargetTypePage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 231:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("HtmlText");
                        userXamlType.AddMemberName("NavigateToUrl");
                        userXamlType.AddMemberName("FontSize");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 232:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_232_TermsView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 233:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_233_TargetCreatingPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 234:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_234_ArrestedInfoView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 235:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_235_DeliveryStepItem;
                        userXamlType.AddMemberName("Title");
                        userXamlType.AddMemberName("Number");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 236:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_236_DeliveryControl;
                        userXamlType.AddMemberName("Info");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 237:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.SetIsReturnTypeStub();
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 238:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_238_SumSelector;
                        userXamlType.AddMemberName("Header");
                        userXamlType.AddMemberName("IsFixSums");
                        userXamlType.AddMemberName("IsSumSliderEnable");
                        userXamlType.AddMemberName("Sum");
                        userXamlType.AddMemberName("ListSums");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 239:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.CollectionAdd = VectorAdd_239_List;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 240:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Grid"));
                        userXamlType.Activator = Activate_240_LooplessPivot;
                        userXamlType.AddMemberName("SelectedIndex");
                        userXamlType.AddMemberName("TransitionDuration");
                        userXamlType.AddMemberName("ItemTemplate");
                        userXamlType.AddMemberName("EasingFunction");
                        userXamlType.AddMemberName("Depth");
                        userXamlType.AddMemberName("TranslateX");
                        userXamlType.AddMemberName("TranslateY");
                        userXamlType.AddMemberName("Rotation");
                        userXamlType.AddMemberName("MaxVisibleItems");
                        userXamlType.AddMemberName("ItemsSource");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 241:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 242:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 243:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 244:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_244_TutorialDialog;
                        userXamlType.AddMemberName("ItemsSource");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 245:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.CollectionAdd = VectorAdd_245_List;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 246:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_246_TutorialItem;
                        userXamlType.AddMemberName("Id");
                        userXamlType.AddMemberName("IsPreLogin");
                        userXamlType.AddMemberName("View");
                        userXamlType.AddMemberName("ViewModel");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 247:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 248:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, null);
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 249:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_249_PushTutorialView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 250:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.TextBox"));
                        userXamlType.Activator = Activate_250_ValidateTextBox;
                        userXamlType.AddMemberName("ValidationText");
                        userXamlType.AddMemberName("InfoValidation");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 251:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, null);
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 252:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Components.Controls.Validation.ValidateTextBox"));
                        userXamlType.Activator = Activate_252_ValidateTextBoxStar;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 253:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_253_AlfOperationTemplateSelector;
                        userXamlType.AddMemberName("OperationTemplate");
                        userXamlType.AddMemberName("SeparatorTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 254:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_254_AlfOperationsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 255:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_255_AlfPieChart;
                        userXamlType.AddMemberName("Data");
                        userXamlType.AddMemberName("Segments");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 256:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Caliburn.Micro.PropertyChangedBase"));
                        userXamlType.SetIsReturnTypeStub();
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 257:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Jaltario.Pages.Alf.AlfSegment>"));
                        userXamlType.CollectionAdd = VectorAdd_257_ObservableCollection;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 258:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_258_Collection;
                        userXamlType.CollectionAdd = VectorAdd_258_Collection;
                        xamlType = userXamlType;
                    }
                    break;
                case 259:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_259_AlfSegment;
                        userXamlType.AddMemberName("Id");
                        userXamlType.AddMemberName("Index");
                        userXamlType.AddMemberName("Amount");
                        userXamlType.AddMemberName("AmountNew");
                        userXamlType.AddMemberName("AmountString");
                        userXamlType.AddMemberName("Name");
                        userXamlType.AddMemberName("Color");
                        userXamlType.AddMemberName("Icon");
                        userXamlType.AddMemberName("Percent");
                        userXamlType.AddMemberName("PercentInternal");
                        userXamlType.AddMemberName("IsAnimate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 260:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_260_AlfPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 261:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_261_PieChart;
                        userXamlType.AddMemberName("ItemsSource");
                        userXamlType.AddMemberName("CurrentItem");
                        userXamlType.AddMemberName("TotalAmountString");
                        userXamlType.AddMemberName("ShowCredits");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 262:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Jaltario.Common.Models.ProductMini>"));
                        userXamlType.CollectionAdd = VectorAdd_262_ObservableCollection;
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 263:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_263_Collection;
                        userXamlType.CollectionAdd = VectorAdd_263_Collection;
                        xamlType = userXamlType;
                    }
                    break;
                case 264:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Common.Models.ModelBase"));
                        userXamlType.Activator = Activate_264_ProductMini;
                        userXamlType.AddMemberName("Id");
                        userXamlType.AddMemberName("Balance");
                        userXamlType.AddMemberName("Value");
                        userXamlType.AddMemberName("ProductId");
                        userXamlType.AddMemberName("ProductType");
                        userXamlType.AddMemberName("BalanceInDouble");
                        userXamlType.AddMemberName("IsCredit");
                        xamlType = userXamlType;
                    }
                    break;
                case 265:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Common.Models.ModelBase"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 266:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("none", global::Jaltario.Common.Models.ProductType.None);
                        userXamlType.AddEnumValue("cards", global::Jaltario.Common.Models.ProductType.Card);
                        userXamlType.AddEnumValue("accounts", global::Jaltario.Common.Models.ProductType.Account);
                        userXamlType.AddEnumValue("ima", global::Jaltario.Common.Models.ProductType.Ima);
                        userXamlType.AddEnumValue("imaccounts", global::Jaltario.Common.Models.ProductType.Ima);
                        userXamlType.AddEnumValue("targets", global::Jaltario.Common.Models.ProductType.Target);
                        userXamlType.AddEnumValue("loans", global::Jaltario.Common.Models.ProductType.Loan);
                        userXamlType.AddEnumValue("autopayments", global::Jaltario.Common.Models.ProductType.AutoPayment);
                        userXamlType.AddEnumValue("autosubscriptions", global::Jaltario.Common.Models.ProductType.AutoSubscription);
                        userXamlType.AddEnumValue("longOffers", global::Jaltario.Common.Models.ProductType.LongOffer);
                        userXamlType.AddEnumValue("telecomPhone", global::Jaltario.Common.Models.ProductType.TelecomPhone);
                        xamlType = userXamlType;
                    }
                    break;
                case 267:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, null);
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 268:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Hub"));
                        userXamlType.Activator = Activate_268_SelectionHub;
                        userXamlType.AddMemberName("SelectedIndex");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 269:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 270:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_270_DashboardPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 271:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_271_MyFinancesPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 272:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_272_ProductTemplateSelector;
                        userXamlType.AddMemberName("AccTemplate");
                        userXamlType.AddMemberName("CardTemplate");
                        userXamlType.AddMemberName("ImaTemplate");
                        userXamlType.AddMemberName("ListProductTemplate");
                        userXamlType.AddMemberName("LoanTemplate");
                        userXamlType.AddMemberName("TargetTemplate");
                        userXamlType.AddMemberName("LoanCardOfferTemplate");
                        userXamlType.AddMemberName("ProductEmptyTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 273:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_273_AuthAnimateControl;
                        userXamlType.AddMemberName("State");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 274:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("Hide", global::Jaltario.Pages.Auth.Controls.AuthAnimateControlState.Hide);
                        userXamlType.AddEnumValue("Show", global::Jaltario.Pages.Auth.Controls.AuthAnimateControlState.Show);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 275:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_275_AuthStepControl;
                        userXamlType.AddMemberName("StepsType");
                        userXamlType.AddMemberName("SelectedStep");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 276:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("With3Steps", global::Jaltario.Pages.Auth.Controls.AuthStepControlType.With3Steps);
                        userXamlType.AddEnumValue("With4Steps", global::Jaltario.Pages.Auth.Controls.AuthStepControlType.With4Steps);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 277:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("None", global::Jaltario.Pages.Auth.Controls.AuthStepControlStates.None);
                        userXamlType.AddEnumValue("Step1", global::Jaltario.Pages.Auth.Controls.AuthStepControlStates.Step1);
                        userXamlType.AddEnumValue("Step1_1", global::Jaltario.Pages.Auth.Controls.AuthStepControlStates.Step1_1);
                        userXamlType.AddEnumValue("Step2", global::Jaltario.Pages.Auth.Controls.AuthStepControlStates.Step2);
                        userXamlType.AddEnumValue("Step3", global::Jaltario.Pages.Auth.Controls.AuthStepControlStates.Step3);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 278:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_278_PinInputKeyboard;
                        userXamlType.AddMemberName("ShowForgotButton");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 279:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                        userXamlType.Activator = Activate_279_AuthPinPointsControl;
                        userXamlType.AddMemberName("State");
                        userXamlType.AddMemberName("PinString");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 280:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("Normal", global::Jaltario.Pages.Auth.Controls.AuthPinPointsControlState.Normal);
                        userXamlType.AddEnumValue("Animate", global::Jaltario.Pages.Auth.Controls.AuthPinPointsControlState.Animate);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 281:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior`1<Windows.UI.Xaml.Controls.TextBox>"));
                        userXamlType.Activator = Activate_281_TextBoxValidationBehavior;
                        userXamlType.AddMemberName("Type");
                        userXamlType.AddMemberName("IsUpperCase");
                        userXamlType.AddMemberName("AutoType");
                        userXamlType.AddMemberName("AutoSubType");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 282:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_282_RegistrationPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 283:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_283_SelfRegistrationPage;
                        userXamlType.AddMemberName("SplashPopupIsOpen");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 284:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_284_MailPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 285:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_285_NewMailPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 286:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_286_ViewMailPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 287:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_287_MainPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 288:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Pages.CachedPage"));
                        userXamlType.Activator = Activate_288_MapPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 289:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_289_IndexConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 290:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior`1<Windows.UI.Xaml.Controls.Pivot>"));
                        userXamlType.Activator = Activate_290_PivotSelectedItemBehavior;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 291:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior"));
                        userXamlType.AddMemberName("AssociatedObject");
                        xamlType = userXamlType;
                    }
                    break;
                case 292:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 293:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.StyleSelector"));
                        userXamlType.Activator = Activate_293_GeneralItemStyleSelector;
                        userXamlType.AddMemberName("ClickedItemStyle");
                        userXamlType.AddMemberName("NotClickedItemStyle");
                        userXamlType.AddMemberName("Templates");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 294:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 295:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 296:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 297:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Pages.CachedPage"));
                        userXamlType.Activator = Activate_297_MenuPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 298:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.DataTemplateSelector"));
                        userXamlType.Activator = Activate_298_MessageTemplateSelector;
                        userXamlType.AddMemberName("MeMessageTemplate");
                        userXamlType.AddMemberName("OtherMessageTemplate");
                        userXamlType.AddMemberName("SystemMessageTemplate");
                        userXamlType.AddMemberName("DateTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 299:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_299_MessengerPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 300:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_300_AboutPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 301:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_301_SelectPhonePage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 302:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_302_AutopaymentDetailsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 303:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_303_AutoPaymentsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 304:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_304_DepositInfoTemplateSelector;
                        userXamlType.AddMemberName("TableTemplate");
                        userXamlType.AddMemberName("TextTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 305:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_305_DepositInfoPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 306:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.Activator = Activate_306_PeriodDateTimeOffsetConverter;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 307:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_307_DepositTemplateSelector;
                        userXamlType.AddMemberName("NormalTemplate");
                        userXamlType.AddMemberName("SavingTemplate");
                        userXamlType.AddMemberName("WithMinimalBalanceTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 308:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Pages.CachedPage"));
                        userXamlType.Activator = Activate_308_DepositOpeningPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 309:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_309_ImaOfficeChoicePage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 310:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_310_SelectImaTypePage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 311:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_311_P2PTransferFirstStepPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 312:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_312_PaymentPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 313:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_313_ServiceItemTemplateSelector;
                        userXamlType.AddMemberName("Operation");
                        userXamlType.AddMemberName("ButtonMore");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 314:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_314_ServicesPaymentPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 315:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.DataTemplateSelector"));
                        userXamlType.Activator = Activate_315_TemplatePaymentTemplateSelector;
                        userXamlType.AddMemberName("ContactItemTemplate");
                        userXamlType.AddMemberName("EribTemplate");
                        userXamlType.AddMemberName("SmsTemplate");
                        userXamlType.AddMemberName("EmptyTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 316:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Pages.CachedPage"));
                        userXamlType.Activator = Activate_316_TemplatesListPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 317:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_317_BankDetailsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 318:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_318_DebtDetailsHelpPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 319:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_319_MobileBankItemTemplateSelector;
                        userXamlType.AddMemberName("CardTemplate");
                        userXamlType.AddMemberName("FooterTemplate");
                        userXamlType.AddMemberName("PhoneTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 320:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_320_MobileBankPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 321:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_321_ProductRenameView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 322:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_322_CreditCardDebtDetailsTemplateSelector;
                        userXamlType.AddMemberName("BaseItemTemplate");
                        userXamlType.AddMemberName("HelpTemplate");
                        userXamlType.AddMemberName("PayButtonTemplate");
                        userXamlType.AddMemberName("SeparatorTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 323:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_323_ProductDetailsPivotItemTemplateSelector;
                        userXamlType.AddMemberName("DebtTemplate");
                        userXamlType.AddMemberName("DetailsTemplate");
                        userXamlType.AddMemberName("OperationsTemplate");
                        userXamlType.AddMemberName("Type");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 324:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("Details", global::Jaltario.Pages.Products.ProductDetailsPivotItemType.Details);
                        userXamlType.AddEnumValue("Operations", global::Jaltario.Pages.Products.ProductDetailsPivotItemType.Operations);
                        userXamlType.AddEnumValue("Debt", global::Jaltario.Pages.Products.ProductDetailsPivotItemType.Debt);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 325:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_325_ProductDetailsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 326:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_326_ProductDetailsHeaderTemplateSelector;
                        userXamlType.AddMemberName("Account");
                        userXamlType.AddMemberName("ArrestedProductInfoTemplate");
                        userXamlType.AddMemberName("Card");
                        userXamlType.AddMemberName("CreditCard");
                        userXamlType.AddMemberName("DeliveryCardTemplate");
                        userXamlType.AddMemberName("EmptyTemplate");
                        userXamlType.AddMemberName("Ima");
                        userXamlType.AddMemberName("Loan");
                        userXamlType.AddMemberName("Target");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 327:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Canvas"));
                        userXamlType.Activator = Activate_327_Arc;
                        userXamlType.AddMemberName("Fill");
                        userXamlType.AddMemberName("PercentValue");
                        userXamlType.AddMemberName("Radius");
                        userXamlType.AddMemberName("Thickness");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 328:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 329:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_329_SettingsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 330:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Pages.Profile.SettingsPage"));
                        userXamlType.Activator = Activate_330_LoginedSettingsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 331:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.AddMemberName("ScrollTarget");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 332:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_332_ProfilePage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 333:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_333_PushListPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 334:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_334_RegionsListPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 335:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Jaltario.Pages.Profile.SettingsPage"));
                        userXamlType.Activator = Activate_335_BeforLoginedSettingsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 336:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userXamlType.Activator = Activate_336_ControlStoryboardAction;
                        userXamlType.AddMemberName("Storyboard");
                        userXamlType.AddMemberName("ControlStoryboardOption");
                        xamlType = userXamlType;
                    }
                    break;
                case 337:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 338:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("Play", global::Microsoft.Xaml.Interactions.Media.ControlStoryboardOption.Play);
                        userXamlType.AddEnumValue("Stop", global::Microsoft.Xaml.Interactions.Media.ControlStoryboardOption.Stop);
                        userXamlType.AddEnumValue("TogglePlayPause", global::Microsoft.Xaml.Interactions.Media.ControlStoryboardOption.TogglePlayPause);
                        userXamlType.AddEnumValue("Pause", global::Microsoft.Xaml.Interactions.Media.ControlStoryboardOption.Pause);
                        userXamlType.AddEnumValue("Resume", global::Microsoft.Xaml.Interactions.Media.ControlStoryboardOption.Resume);
                        userXamlType.AddEnumValue("SkipToFill", global::Microsoft.Xaml.Interactions.Media.ControlStoryboardOption.SkipToFill);
                        xamlType = userXamlType;
                    }
                    break;
                case 339:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_339_WelcomeSettingsPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 340:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_340_TelecomInfoPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 341:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_341_PopUpPicTextMessageView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 342:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_342_PopUpTextMessageView;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 343:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ListView"));
                        userXamlType.Activator = Activate_343_PullToRefreshListView;
                        userXamlType.AddMemberName("HasToRefresh");
                        userXamlType.AddMemberName("RefreshHeaderHeight");
                        userXamlType.AddMemberName("RefreshingContent");
                        userXamlType.AddMemberName("RefreshingContentTemplate");
                        userXamlType.AddMemberName("ReadyToRefreshContent");
                        userXamlType.AddMemberName("ReadyToRefreshContentTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 344:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_344_WorkflowTemplateSelector;
                        userXamlType.AddMemberName("DefaultFieldTemplate");
                        userXamlType.AddMemberName("FieldResources");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 345:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        userXamlType.Activator = Activate_345_WorkflowPage;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 346:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Grid"));
                        userXamlType.Activator = Activate_346_ListViewRootGrid;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 347:
                    xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    break;
                case 348:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.Canvas"));
                        userXamlType.Activator = Activate_348_ComboBoxCanvas;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 349:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_349_DepositFullInfoTemplateSelectorContent;
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 350:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_350_FieldTemplateSelector;
                        userXamlType.AddMemberName("FieldAcceptAggreementTemplate");
                        userXamlType.AddMemberName("FieldAutoTransferCardPhoneTemplate");
                        userXamlType.AddMemberName("FieldBankInfoTemplate");
                        userXamlType.AddMemberName("FieldButtonNext");
                        userXamlType.AddMemberName("FieldCheckboxTemplate");
                        userXamlType.AddMemberName("FieldColorMoneyTemplate");
                        userXamlType.AddMemberName("FieldCurrencyTemplate");
                        userXamlType.AddMemberName("FieldCustomStringTemplate");
                        userXamlType.AddMemberName("FieldDateTemplate");
                        userXamlType.AddMemberName("FieldDocumentWithAutocompletionTemplate");
                        userXamlType.AddMemberName("FieldEmptyTemplate");
                        userXamlType.AddMemberName("FieldImaMassTemplate");
                        userXamlType.AddMemberName("FieldImage");
                        userXamlType.AddMemberName("FieldInformTemplate");
                        userXamlType.AddMemberName("FieldInternalTemplate");
                        userXamlType.AddMemberName("FieldItunesNominalTemplate");
                        userXamlType.AddMemberName("FieldListTemplate");
                        userXamlType.AddMemberName("FieldLoanCardOfferOtherDetailsTemplate");
                        userXamlType.AddMemberName("FieldLoanCardOfferTemplate");
                        userXamlType.AddMemberName("FieldMapImageTemplate");
                        userXamlType.AddMemberName("FieldMoneyTemplate");
                        userXamlType.AddMemberName("FieldMoneyWithCalculatorTemplate");
                        userXamlType.AddMemberName("FieldMoneyWithComissionTemplate");
                        userXamlType.AddMemberName("FieldNotVisibleTemplate");
                        userXamlType.AddMemberName("FieldNumberTemplate");
                        userXamlType.AddMemberName("FieldP2PHeaderTemplate");
                        userXamlType.AddMemberName("FieldP2PMessageTemplate");
                        userXamlType.AddMemberName("FieldPhoneAndAccountTemplate");
                        userXamlType.AddMemberName("FieldPhoneTemplate");
                        userXamlType.AddMemberName("FieldQrButtonTemplate");
                        userXamlType.AddMemberName("FieldResourseTemplate");
                        userXamlType.AddMemberName("FieldSelectOfficeTemplate");
                        userXamlType.AddMemberName("FieldServicePaymentElementTemplate");
                        userXamlType.AddMemberName("FieldStringTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 351:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_351_ProductTemplateSelectorPayment;
                        userXamlType.AddMemberName("AccTemplate");
                        userXamlType.AddMemberName("CardTemplate");
                        userXamlType.AddMemberName("ImaTemplate");
                        userXamlType.AddMemberName("LoanTemplate");
                        userXamlType.AddMemberName("ProductEmptyTemplate");
                        userXamlType.AddMemberName("TargetTemplate");
                        userXamlType.AddMemberName("Test");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 352:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_352_PushTemplateSelector;
                        userXamlType.AddMemberName("LocalPushTemplate");
                        userXamlType.AddMemberName("OperationTemplate");
                        userXamlType.AddMemberName("Separator");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 353:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_353_KladrTemplateSelector;
                        userXamlType.AddMemberName("SelectKladrTemplate");
                        userXamlType.AddMemberName("TextKladrTemplate");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 354:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("WinRTXamlToolkit.Interactivity.Behavior`1<Windows.UI.Xaml.Controls.TextBox>"));
                        userXamlType.Activator = Activate_354_TextBoxInputMaskBehavior;
                        userXamlType.AddMemberName("InputMask");
                        userXamlType.AddMemberName("IsHideKeyboard");
                        userXamlType.AddMemberName("ShowMaskType");
                        userXamlType.AddMemberName("PromptChar");
                        userXamlType.AddMemberName("ResetOnSpace");
                        userXamlType.AddMemberName("InputValidationRegexString");
                        userXamlType.AddMemberName("Provider");
                        userXamlType.AddMemberName("ShowMaskOnFocusOnly");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 355:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        userXamlType.AddEnumValue("FullMask", global::Jaltario.Components.Behaviors.ShowMaskType.FullMask);
                        userXamlType.AddEnumValue("EmptyWithoutMask", global::Jaltario.Components.Behaviors.ShowMaskType.EmptyWithoutMask);
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
                case 356:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        userXamlType.SetIsReturnTypeStub();
                        xamlType = userXamlType;
                    }
                    break;
                case 357:
                    {
                        XamlUserType userXamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userXamlType.Activator = Activate_357_SelectResourceFieldTemplateSelector;
                        userXamlType.AddMemberName("Account");
                        userXamlType.AddMemberName("Card");
                        userXamlType.SetIsLocalType();
                        xamlType = userXamlType;
                    }
                    break;
            }
            return xamlType;
        }
    }
}

#pragma warning restore 1591
