namespace Jaltario.Jaltario_WP_XamlTypeInfo
{
    using System;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Automation;
    using Windows.UI.Xaml.Shapes;
    using Windows.UI.Xaml.Documents;
    
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", "4.0.0.0")]
    internal partial class XamlTypeInfoProvider
    {
        private object Activate_327_Arc()
        {
            return new global::Jaltario.Components.Controls.Arc();
        }
        private object Activate_329_SettingsPage()
        {
            return new global::Jaltario.Pages.Profile.SettingsPage();
        }
        private object Activate_330_LoginedSettingsPage()
        {
            return new global::Jaltario.Pages.Profile.LoginedSettingsPage();
        }
        private object Activate_332_ProfilePage()
        {
            return new global::Jaltario.Pages.Profile.ProfilePage();
        }
        private object Activate_333_PushListPage()
        {
            return new global::Jaltario.Pages.Profile.PushListPage();
        }
        private object Activate_334_RegionsListPage()
        {
            return new global::Jaltario.Pages.Profile.RegionsListPage();
        }
        private object Activate_335_BeforLoginedSettingsPage()
        {
            return new global::Jaltario.Pages.Profile.BeforLoginedSettingsPage();
        }
        private object Activate_336_ControlStoryboardAction()
        {
            return new global::Microsoft.Xaml.Interactions.Media.ControlStoryboardAction();
        }
        private object Activate_339_WelcomeSettingsPage()
        {
            return new global::Jaltario.Pages.Profile.WelcomeSettingsPage();
        }
        private object Activate_340_TelecomInfoPage()
        {
            return new global::Jaltario.Pages.Telecom.TelecomInfoPage();
        }
        private object Activate_341_PopUpPicTextMessageView()
        {
            return new global::Jaltario.Pages.Workflow.Fields.Widgets.PopUpPicTextMessageView();
        }
        private object Activate_342_PopUpTextMessageView()
        {
            return new global::Jaltario.Pages.Workflow.Fields.Widgets.PopUpTextMessageView();
        }
        private object Activate_343_PullToRefreshListView()
        {
            return new global::Jaltario.Pages.Workflow.Controls.PullToRefreshListView();
        }
        private object Activate_344_WorkflowTemplateSelector()
        {
            return new global::Jaltario.Components.TemplateSelectors.WorkflowTemplateSelector();
        }
        private object Activate_345_WorkflowPage()
        {
            return new global::Jaltario.Pages.Workflow.WorkflowPage();
        }
        private object Activate_346_ListViewRootGrid()
        {
            return new global::Jaltario.Components.Controls.ListViewRootGrid();
        }
        private object Activate_348_ComboBoxCanvas()
        {
            return new global::Jaltario.Components.Controls.ComboBoxCanvas();
        }
        private object Activate_349_DepositFullInfoTemplateSelectorContent()
        {
            return new global::Jaltario.Utils.TemplateSelectors.DepositFullInfoTemplateSelectorContent();
        }
        private object Activate_350_FieldTemplateSelector()
        {
            return new global::Jaltario.Components.TemplateSelectors.FieldTemplateSelector();
        }
        private object Activate_351_ProductTemplateSelectorPayment()
        {
            return new global::Jaltario.Utils.TemplateSelectors.ProductTemplateSelectorPayment();
        }
        private object Activate_352_PushTemplateSelector()
        {
            return new global::Jaltario.Utils.TemplateSelectors.PushTemplateSelector();
        }
        private object Activate_353_KladrTemplateSelector()
        {
            return new global::Jaltario.Pages.Workflow.Fields.Widgets.Kladr.KladrTemplateSelector();
        }
        private object Activate_354_TextBoxInputMaskBehavior()
        {
            return new global::Jaltario.Components.Behaviors.TextBoxInputMaskBehavior();
        }
        private object Activate_357_SelectResourceFieldTemplateSelector()
        {
            return new global::Jaltario.Pages.Workflow.Fields.Widgets.Core.SelectResourceFieldTemplateSelector();
        }
        private void VectorAdd_43_BehaviorCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Windows.UI.Xaml.DependencyObject> col = (global::System.Collections.Generic.ICollection<global::Windows.UI.Xaml.DependencyObject>)instance;
            global::Windows.UI.Xaml.DependencyObject obj = (global::Windows.UI.Xaml.DependencyObject)item;
            col.Add(obj);
        }
        private void VectorAdd_47_ActionCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Windows.UI.Xaml.DependencyObject> col = (global::System.Collections.Generic.ICollection<global::Windows.UI.Xaml.DependencyObject>)instance;
            global::Windows.UI.Xaml.DependencyObject obj = (global::Windows.UI.Xaml.DependencyObject)item;
            col.Add(obj);
        }
        private void VectorAdd_83_BehaviorCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::WinRTXamlToolkit.Interactivity.Behavior> col = (global::System.Collections.Generic.ICollection<global::WinRTXamlToolkit.Interactivity.Behavior>)instance;
            global::WinRTXamlToolkit.Interactivity.Behavior obj = (global::WinRTXamlToolkit.Interactivity.Behavior)item;
            col.Add(obj);
        }
        private void VectorAdd_84_ObservableCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::WinRTXamlToolkit.Interactivity.Behavior> col = (global::System.Collections.Generic.ICollection<global::WinRTXamlToolkit.Interactivity.Behavior>)instance;
            global::WinRTXamlToolkit.Interactivity.Behavior obj = (global::WinRTXamlToolkit.Interactivity.Behavior)item;
            col.Add(obj);
        }
        private void VectorAdd_85_Collection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::WinRTXamlToolkit.Interactivity.Behavior> col = (global::System.Collections.Generic.ICollection<global::WinRTXamlToolkit.Interactivity.Behavior>)instance;
            global::WinRTXamlToolkit.Interactivity.Behavior obj = (global::WinRTXamlToolkit.Interactivity.Behavior)item;
            col.Add(obj);
        }
        private void VectorAdd_94_AttachedCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Windows.UI.Xaml.DependencyObject> col = (global::System.Collections.Generic.ICollection<global::Windows.UI.Xaml.DependencyObject>)instance;
            global::Windows.UI.Xaml.DependencyObject obj = (global::Windows.UI.Xaml.DependencyObject)item;
            col.Add(obj);
        }
        private void VectorAdd_146_ObservableCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Contacts.ContactItem> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Contacts.ContactItem>)instance;
            global::Jaltario.Contacts.ContactItem obj = (global::Jaltario.Contacts.ContactItem)item;
            col.Add(obj);
        }
        private void VectorAdd_147_Collection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Contacts.ContactItem> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Contacts.ContactItem>)instance;
            global::Jaltario.Contacts.ContactItem obj = (global::Jaltario.Contacts.ContactItem)item;
            col.Add(obj);
        }
        private void VectorAdd_168_ObservableCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.DepositOpening.Period> col = (global::System.Collections.Generic.ICollection<global::Jaltario.DepositOpening.Period>)instance;
            global::Jaltario.DepositOpening.Period obj = (global::Jaltario.DepositOpening.Period)item;
            col.Add(obj);
        }
        private void VectorAdd_169_Collection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.DepositOpening.Period> col = (global::System.Collections.Generic.ICollection<global::Jaltario.DepositOpening.Period>)instance;
            global::Jaltario.DepositOpening.Period obj = (global::Jaltario.DepositOpening.Period)item;
            col.Add(obj);
        }
        private void VectorAdd_181_List(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Map.MapPushPin> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Map.MapPushPin>)instance;
            global::Jaltario.Map.MapPushPin obj = (global::Jaltario.Map.MapPushPin)item;
            col.Add(obj);
        }
        private void VectorAdd_182_List(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Map.Cashmachine> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Map.Cashmachine>)instance;
            global::Jaltario.Map.Cashmachine obj = (global::Jaltario.Map.Cashmachine)item;
            col.Add(obj);
        }
        private void VectorAdd_193_List(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Map.PartnerOfficePushPinVM> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Map.PartnerOfficePushPinVM>)instance;
            global::Jaltario.Map.PartnerOfficePushPinVM obj = (global::Jaltario.Map.PartnerOfficePushPinVM)item;
            col.Add(obj);
        }
        private void VectorAdd_194_List(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Map.PartnerOffice> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Map.PartnerOffice>)instance;
            global::Jaltario.Map.PartnerOffice obj = (global::Jaltario.Map.PartnerOffice)item;
            col.Add(obj);
        }
        private void VectorAdd_239_List(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::System.Int32> col = (global::System.Collections.Generic.ICollection<global::System.Int32>)instance;
            global::System.Int32 obj = (global::System.Int32)item;
            col.Add(obj);
        }
        private void VectorAdd_245_List(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Components.Controls.TutorialItem> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Components.Controls.TutorialItem>)instance;
            global::Jaltario.Components.Controls.TutorialItem obj = (global::Jaltario.Components.Controls.TutorialItem)item;
            col.Add(obj);
        }
        private void VectorAdd_257_ObservableCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Pages.Alf.AlfSegment> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Pages.Alf.AlfSegment>)instance;
            global::Jaltario.Pages.Alf.AlfSegment obj = (global::Jaltario.Pages.Alf.AlfSegment)item;
            col.Add(obj);
        }
        private void VectorAdd_258_Collection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Pages.Alf.AlfSegment> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Pages.Alf.AlfSegment>)instance;
            global::Jaltario.Pages.Alf.AlfSegment obj = (global::Jaltario.Pages.Alf.AlfSegment)item;
            col.Add(obj);
        }
        private void VectorAdd_262_ObservableCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Common.Models.ProductMini> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Common.Models.ProductMini>)instance;
            global::Jaltario.Common.Models.ProductMini obj = (global::Jaltario.Common.Models.ProductMini)item;
            col.Add(obj);
        }
        private void VectorAdd_263_Collection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Jaltario.Common.Models.ProductMini> col = (global::System.Collections.Generic.ICollection<global::Jaltario.Common.Models.ProductMini>)instance;
            global::Jaltario.Common.Models.ProductMini obj = (global::Jaltario.Common.Models.ProductMini)item;
            col.Add(obj);
        }
    }
}
