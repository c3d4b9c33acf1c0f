// Generated part of Jaltario/Pages/MessengerNew/MessengerPage.xaml, as the XAML compiler writes it:
// InitializeComponent builds the elements the .xaml declares (the work of the XAML loader) and sets the x:Name fields.
// Its two resources (a converter the first commit does not hold and an empty style) serve only the markup's bindings
// and are not built.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Jaltario.Components.Controls;

namespace Jaltario.Pages.MessengerNew
{
    partial class MessengerNewPage : global::Windows.UI.Xaml.Controls.Page
    {
        private Page page;
        private Grid Body;
        private ListView Messages;
        private TextBoxAdvanced messageBox;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            page = this;
            Messages = new ListView();
            messageBox = new TextBoxAdvanced();
            Grid.SetRow(messageBox, 1);
            Body = new Grid();
            Body.Children.Add(Messages);
            Body.Children.Add(messageBox);
            Content = Body;

            RegisterName("page", page);
            RegisterName("Body", Body);
            RegisterName("Messages", Messages);
            RegisterName("messageBox", messageBox);
        }
    }
}
