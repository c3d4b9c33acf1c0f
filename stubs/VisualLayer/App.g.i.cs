// The XAML-generated part of App (Jaltario/App.xaml), written as the XAML compiler generates App.g.i.cs:
// InitializeComponent loads App.xaml (embedded in the assembly) into the application, and in a DEBUG build an
// unhandled exception breaks into an attached debugger. The phone's Main (Application.Start) is the host's part.
namespace Jaltario
{
    partial class App : global::Caliburn.Micro.CaliburnApplication
    {
        private bool _contentLoaded;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///App.xaml"));

#if DEBUG && !DISABLE_XAML_GENERATED_BREAK_ON_UNHANDLED_EXCEPTION
            UnhandledException += (sender, e) =>
            {
                if (global::System.Diagnostics.Debugger.IsAttached) global::System.Diagnostics.Debugger.Break();
            };
#endif
        }
    }
}
