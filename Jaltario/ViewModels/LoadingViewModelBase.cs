using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Core.Services;

namespace Jaltario.ViewModels
{
    /// <summary>
    /// Вью-модель для экрана, который подгружает данные с сервиса.
    /// </summary>
    public class LoadingViewModelBase : ViewModelBase
    {
        private CancellationTokenSource _cancellationTokenSource;
        private int _loadingCount;
        private bool _isLoading;

        public bool IsLoading
        {
            get { return _isLoading; }

            set
            {
                // Skips notifying when the value is unchanged.
                if (_isLoading == value)
                    return;

                SetIsLoading(value);
                NotifyOfPropertyChange("IsLoading");
            }
        }

        protected LoadingViewModelBase()
        {
            _cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Метод вызывается для загрузки данных с сервера и сохранению их в класс данных.
        /// </summary>
        /// <param name="isMustUpdate">Принудительное обновление данных, если истек срок их хранения</param>
        /// <param name="token">Токен отмены</param>
        public virtual Task Load(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
        {
            // Base version does nothing and returns null; awaiting it directly would fail, so
            // screens that load override it.
            return null;
        }

        public void StopLoad()
        {
            _cancellationTokenSource.Cancel();
            // A cancelled source cannot be reused, so a fresh one lets later loads run after a
            // stop.
            _cancellationTokenSource = new CancellationTokenSource();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Leaving or closing the screen cancels every pending wait so results are not applied
            // to a screen that is gone.
            StopLoad();
        }

        private async Task<bool> AddTaskInternal(Task task)
        {
            if (task == null)
                return false;
            var tcs = new TaskCompletionSource<bool>();
            // Only the first of several overlapping loads raises the flag; later ones just bump
            // the counter, so the flag stays on until the last finishes.
            if (Interlocked.Increment(ref _loadingCount) == 1)
                SetIsLoading(true);

            var token = _cancellationTokenSource.Token;
            Task.Run(() =>
            {
                var isAdd = false;
                try
                {
                    // Waits on the token captured when the load is added, so StopLoad ends the wait
                    // without stopping the task itself; the caller then gets false.
                    task.Wait(token);
                    isAdd = true;
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    Log.Debug("BaseLoadingViewModel.AddTaskInternal", e);
                    // A failure faults the returned task, so the awaiting caller sees the
                    // exception instead of a false result.
                    tcs.TrySetException(e);
                }
                finally
                {
                    // Runs on a worker thread, so the counter change and the flag reset happen off
                    // the UI thread.
                    if (Interlocked.Decrement(ref _loadingCount) == 0)
                        SetIsLoading(false);
                    // Keeps a fault set above from being overwritten; cancellation and success
                    // both end as a plain result.
                    if (!tcs.Task.IsFaulted)
                        tcs.TrySetResult(isAdd);
                }
            });
            return await tcs.Task;

        }
        protected virtual async Task<bool> AddTask(Task task)
        {
            return await AddTaskInternal(task);
        }

        protected virtual async Task<bool> AddTask(Func<CancellationToken, Task> taskForCancel)
        {
            return await AddTaskInternal(taskForCancel(_cancellationTokenSource.Token));
        }

        protected virtual async Task<TaskCancellable<T>> AddTask<T>(Task<T> task)
        {
            // Result is read only after a successful wait, so the task has finished and this does
            // not block.
            return await AddTaskInternal(task) ? new TaskCancellable<T>(task.Result) : new TaskCancellable<T>();
        }

        protected virtual async Task<TaskCancellable<T>> AddTask<T>(Func<CancellationToken, Task<T>> taskForCancel)
        {
            var task = taskForCancel(_cancellationTokenSource.Token);
            return await AddTaskInternal(task) ? new TaskCancellable<T>(task.Result) : new TaskCancellable<T>();
        }

        /// <summary>
        /// Метод для переопределения. Позволяет не использовать у себя свойтсво IsLoading, а использовать презентаторское
        /// </summary>
        protected virtual void SetIsLoading(bool value)
        {
            // Overrides may send the flag elsewhere, in which case IsLoading here is not updated.
            Set(ref _isLoading, value, "IsLoading");
        }
    }
}
