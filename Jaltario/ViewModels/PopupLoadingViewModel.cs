/*
 * Adds a popup loading indicator to LoadingViewModelBase. Each AddTask overload records the text
 * to show, defaulting to a localized loading string, then hands the task to the base class.
 * SetIsLoading starts or stops the indicator on the UI thread using that text. _loadingText is one
 * shared field, so Start shows the text from the most recent AddTask or UpdateLoadingText call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.ViewModels
{
    public abstract class PopupLoadingViewModel : LoadingViewModelBase
    {
        private readonly ILoadingService _loadingService;
        /// <summary>
        /// Looked up once, when the class is first used.
        /// </summary>
        private static readonly string LoadTextDefault = LocalizeStrings.Get("Загрузка...");

        private string _loadingText;
        /// <summary>
        /// Lets one SetIsLoading call at a time reach the UI thread. The lock is released inside
        /// the UI-thread callback, after the base state changes, so start and stop calls do not
        /// overlap.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        protected PopupLoadingViewModel()
        {
            // Resolved from Caliburn's IoC container when the instance is built.
            _loadingService = Caliburn.Micro.IoC.Get<ILoadingService>();
        }

        protected override Task<bool> AddTask(Task task)
        {
            return AddTask(task, LoadTextDefault);
        }

        protected override Task<bool> AddTask(Func<CancellationToken, Task> taskForCancel)
        {
            return AddTask(taskForCancel, LoadTextDefault);
        }

        protected Task<bool> AddTask(Task task, string loadingText)
        {
            _loadingText = loadingText;

            return base.AddTask(task);
        }

        protected Task<bool> AddTask(Func<CancellationToken, Task> taskForCancel, string loadingText)
        {
            _loadingText = loadingText;

            return base.AddTask(taskForCancel);
        }

        protected override Task<TaskCancellable<T>> AddTask<T>(Task<T> task)
        {
            return AddTask(task, LoadTextDefault);
        }

        protected override Task<TaskCancellable<T>> AddTask<T>(Func<CancellationToken, Task<T>> taskForCancel)
        {
              return AddTask(taskForCancel, LoadTextDefault);
        }

        protected Task<TaskCancellable<T>> AddTask<T>(Task<T> task, string loadingText)
        {
            _loadingText = loadingText;

            return base.AddTask(task);
        }

        protected Task<TaskCancellable<T>> AddTask<T>(Func<CancellationToken, Task<T>> taskForCancel, string loadingText)
        {
            _loadingText = loadingText;

            return base.AddTask(taskForCancel);
        }

        protected override async void SetIsLoading(bool value)
        {
            await _lock.WaitAsync();

            bool isLoading = value;

            await Caliburn.Micro.Execute.OnUIThreadAsync(() =>
            {
                if (isLoading)
                    _loadingService.Start(_loadingText);
                else
                    _loadingService.Stop();

                base.SetIsLoading(value);
                _lock.Release();
            });
        }

        protected void UpdateLoadingText(string loadingText)
        {
            _loadingText = loadingText;
            // Also pushes the text to the indicator at once, unlike AddTask, whose text is shown
            // only when loading starts.
            _loadingService.UpdateText(_loadingText);
        }
    }
}
