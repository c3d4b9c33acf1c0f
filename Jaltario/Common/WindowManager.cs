using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Components;
using Jaltario.ViewModels;

namespace Jaltario.Common
{
    /// <summary>
    /// Вид диалога: основной экран поверх страницы или служебное окно (загрузка).
    /// </summary>
    public enum DialogType
    {
        Main,
        Stuff
    }

    /// <summary>
    /// A view model shown as a dialog; while open it receives the hardware Back presses.
    /// </summary>
    public interface IDialogViewModel : IHandle<BackPressedMessage>
    {
        DialogType DialogType { get; }
    }

    /// <summary>
    /// Показ диалогов поверх текущего экрана.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Shows a new view model of the type and completes when it is closed.
        /// </summary>
        Task<TViewModel> ShowViewModelAsync<TViewModel>();

        /// <summary>
        /// Shows the view model and completes with it when it is closed or the token is cancelled.
        /// </summary>
        Task<TViewModel> ShowViewModelAsync<TViewModel>(TViewModel viewModel, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Shows a view that has no view model; it closes itself through Close.
        /// </summary>
        Task ShowViewAsync<TView>();

        bool HasShow<TViewModel>(TViewModel viewModel);

        /// <summary>
        /// True while any dialog is shown.
        /// </summary>
        bool IsOpen { get; }

        void Close<TViewModel>(TViewModel viewModel);

        /// <summary>
        /// Closes every open dialog of the type.
        /// </summary>
        void Close<TViewModel>();

        WindowManagerHelper<TViewModel> ForViewModel<TViewModel>() where TViewModel : ViewModelBase, IDialogViewModel;
    }

    /// <summary>
    /// Keeps the open dialogs in the order they were shown; each is activated when shown and
    /// closed (deactivated) when removed.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly List<KeyValuePair<object, TaskCompletionSource<object>>> _dialogs = new List<KeyValuePair<object, TaskCompletionSource<object>>>();

        public WindowManager(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public Task<TViewModel> ShowViewModelAsync<TViewModel>()
        {
            return ShowViewModelAsync(IoC.Get<TViewModel>());
        }

        public async Task<TViewModel> ShowViewModelAsync<TViewModel>(TViewModel viewModel, CancellationToken cancellationToken = default(CancellationToken))
        {
            var closed = Open(viewModel);
            using (cancellationToken.Register(() => Execute.OnUIThread(() => Close(viewModel))))
            {
                await closed;
            }

            return viewModel;
        }

        public Task ShowViewAsync<TView>()
        {
            return Open(Activator.CreateInstance<TView>());
        }

        public bool HasShow<TViewModel>(TViewModel viewModel)
        {
            return Find(viewModel) != null;
        }

        public bool IsOpen
        {
            get { return _dialogs.Count > 0; }
        }

        /// <summary>
        /// The open dialogs, oldest first, for the host that shows them.
        /// </summary>
        public IList<object> Dialogs
        {
            get { return _dialogs.Select(x => x.Key).ToList(); }
        }

        public void Close<TViewModel>(TViewModel viewModel)
        {
            var dialog = Find(viewModel);
            if (dialog == null)
            {
                return;
            }

            _dialogs.Remove(dialog.Value);

            _eventAggregator.Unsubscribe(dialog.Value.Key);
            ScreenExtensions.TryDeactivate(dialog.Value.Key, true);
            dialog.Value.Value.TrySetResult(dialog.Value.Key);
        }

        public void Close<TViewModel>()
        {
            foreach (var dialog in _dialogs.Where(x => x.Key is TViewModel).ToList())
            {
                Close(dialog.Key);
            }
        }

        public WindowManagerHelper<TViewModel> ForViewModel<TViewModel>() where TViewModel : ViewModelBase, IDialogViewModel
        {
            return new WindowManagerHelper<TViewModel>(this);
        }

        /// <summary>
        /// A dialog already open is not shown twice; its pending task is returned.
        /// </summary>
        private Task Open(object content)
        {
            var dialog = Find(content);
            if (dialog != null)
            {
                return dialog.Value.Value.Task;
            }

            var completion = new TaskCompletionSource<object>();
            _dialogs.Add(new KeyValuePair<object, TaskCompletionSource<object>>(content, completion));

            if (content is IDialogViewModel)
            {
                _eventAggregator.Subscribe(content);
            }

            ScreenExtensions.TryActivate(content);
            return completion.Task;
        }

        private KeyValuePair<object, TaskCompletionSource<object>>? Find(object content)
        {
            foreach (var dialog in _dialogs)
            {
                if (ReferenceEquals(dialog.Key, content))
                {
                    return dialog;
                }
            }

            return null;
        }
    }
}
