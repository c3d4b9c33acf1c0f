// Stand-in for the WinRT Windows.Foundation async types, event delegates and geometry value types;
// hands on to System.Threading.Tasks (an IAsyncOperation/IAsyncAction here wraps a Task).
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public enum AsyncStatus
    {
        Started = 0,
        Completed = 1,
        Canceled = 2,
        Error = 3
    }

    public interface IAsyncInfo
    {
        uint Id { get; }
        AsyncStatus Status { get; }
        Exception ErrorCode { get; }
        void Cancel();
        void Close();
    }

    public delegate void AsyncActionCompletedHandler(IAsyncAction asyncInfo, AsyncStatus asyncStatus);

    public delegate void AsyncOperationCompletedHandler<TResult>(IAsyncOperation<TResult> asyncInfo, AsyncStatus asyncStatus);

    public interface IAsyncAction : IAsyncInfo
    {
        AsyncActionCompletedHandler Completed { get; set; }
        void GetResults();
    }

    public interface IAsyncOperation<TResult> : IAsyncInfo
    {
        AsyncOperationCompletedHandler<TResult> Completed { get; set; }
        TResult GetResults();
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    /// <summary>
    /// An async operation over a Task; Cancel signals the token the task was started with.
    /// </summary>
    internal class TaskAsyncInfo
    {
        private static int _lastId;
        protected readonly Task TaskCore;
        private readonly CancellationTokenSource _cancellation;

        protected TaskAsyncInfo(Task task, CancellationTokenSource cancellation)
        {
            TaskCore = task;
            _cancellation = cancellation;
            Id = (uint)Interlocked.Increment(ref _lastId);
        }

        public uint Id { get; }

        public AsyncStatus Status
        {
            get
            {
                if (TaskCore.IsCanceled) return AsyncStatus.Canceled;
                if (TaskCore.IsFaulted) return AsyncStatus.Error;
                return TaskCore.IsCompleted ? AsyncStatus.Completed : AsyncStatus.Started;
            }
        }

        public Exception ErrorCode => TaskCore.Exception?.GetBaseException();

        public Task Task => TaskCore;

        public void Cancel()
        {
            _cancellation?.Cancel();
        }

        /// <summary>
        /// Close does nothing here, so the operation stays usable afterwards. In WinRT, later calls
        /// on a closed operation fail.
        /// </summary>
        public void Close()
        {
        }
    }

    internal sealed class TaskAsyncAction : TaskAsyncInfo, IAsyncAction
    {
        private AsyncActionCompletedHandler _completed;

        public TaskAsyncAction(Task task, CancellationTokenSource cancellation = null) : base(task, cancellation)
        {
        }

        public AsyncActionCompletedHandler Completed
        {
            get { return _completed; }
            // Every assignment adds one more continuation, so a second assignment is accepted and
            // both handlers run. WinRT lets Completed be set only once and throws on a second
            // assignment.
            set
            {
                _completed = value;
                if (value != null)
                    TaskCore.ContinueWith(t => value(this, Status), TaskScheduler.Default);
            }
        }

        /// <summary>
        /// This blocks until the task ends, and it rethrows the task's failure. WinRT throws
        /// instead when GetResults is called before the operation has completed.
        /// </summary>
        public void GetResults()
        {
            TaskCore.GetAwaiter().GetResult();
        }
    }

    internal sealed class TaskAsyncOperation<TResult> : TaskAsyncInfo, IAsyncOperation<TResult>
    {
        private AsyncOperationCompletedHandler<TResult> _completed;

        public TaskAsyncOperation(Task<TResult> task, CancellationTokenSource cancellation = null) : base(task, cancellation)
        {
        }

        public new Task<TResult> Task => (Task<TResult>)TaskCore;

        public AsyncOperationCompletedHandler<TResult> Completed
        {
            get { return _completed; }
            set
            {
                _completed = value;
                if (value != null)
                    TaskCore.ContinueWith(t => value(this, Status), TaskScheduler.Default);
            }
        }

        /// <summary>
        /// Like the action's GetResults, this waits for an unfinished task instead of throwing as
        /// WinRT does.
        /// </summary>
        public TResult GetResults()
        {
            return Task.GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// Helpers the stand-ins use to hand out async operations.
    /// </summary>
    internal static class AsyncOps
    {
        public static IAsyncOperation<T> From<T>(Task<T> task)
        {
            return new TaskAsyncOperation<T>(task);
        }

        public static IAsyncOperation<T> From<T>(Func<CancellationToken, Task<T>> start)
        {
            var cancellation = new CancellationTokenSource();
            return new TaskAsyncOperation<T>(start(cancellation.Token), cancellation);
        }

        public static IAsyncOperation<T> Result<T>(T value)
        {
            return new TaskAsyncOperation<T>(global::System.Threading.Tasks.Task.FromResult(value));
        }

        public static IAsyncOperation<T> Run<T>(Func<T> func)
        {
            return new TaskAsyncOperation<T>(RunNow(func));
        }

        public static IAsyncAction Action(Task task)
        {
            return new TaskAsyncAction(task);
        }

        public static IAsyncAction Action(Action action)
        {
            return new TaskAsyncAction(RunNow(() => { action(); return true; }));
        }

        public static IAsyncAction Done()
        {
            return new TaskAsyncAction(global::System.Threading.Tasks.Task.CompletedTask);
        }

        // Runs synchronously and captures the result or the exception in the task, as WinRT file
        // and crypto calls report failures through the operation rather than at the call.
        private static Task<T> RunNow<T>(Func<T> func)
        {
            try
            {
                return global::System.Threading.Tasks.Task.FromResult(func());
            }
            catch (Exception ex)
            {
                return global::System.Threading.Tasks.Task.FromException<T>(ex);
            }
        }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public override string ToString()
        {
            return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", X, Y);
        }
    }

    public struct Size
    {
        public Size(double width, double height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Width and height must be non-negative.");
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }

        public static Size Empty => new Size { Width = double.NegativeInfinity, Height = double.NegativeInfinity };

        public bool IsEmpty => Width < 0;

        public override string ToString()
        {
            return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", Width, Height);
        }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Width and height must be non-negative.");
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rect(Point point, Size size) : this(point.X, point.Y, size.Width, size.Height)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public double Left => X;
        public double Top => Y;
        public double Right => X + Width;
        public double Bottom => Y + Height;

        public bool IsEmpty => Width < 0;

        public bool Contains(Point point)
        {
            return point.X >= X && point.X <= X + Width && point.Y >= Y && point.Y <= Y + Height;
        }

        public override string ToString()
        {
            return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", X, Y, Width, Height);
        }
    }
}


/// <summary>
/// Stand-in for the .NET-for-WinRT bridge (System.WindowsRuntimeSystemExtensions): awaits and
/// converts WinRT async operations. It lies in the global namespace so that an operation can be
/// awaited in files that do not import System, as app files here do.
/// </summary>
public static class WindowsRuntimeSystemExtensions
{
    public static Task AsTask(this IAsyncAction source)
    {
        return AsTask(source, CancellationToken.None);
    }

    public static Task AsTask(this IAsyncAction source, CancellationToken cancellationToken)
    {
        Task task;
        if (source is TaskAsyncInfo info)
        {
            task = info.Task;
        }
        else
        {
            var completion = new TaskCompletionSource<bool>();
            source.Completed = (op, status) => Complete(completion, op, status, () => { op.GetResults(); return true; });
            task = completion.Task;
        }
        if (!cancellationToken.CanBeCanceled || task.IsCompleted)
            return task;
        cancellationToken.Register(source.Cancel);
        return WaitOrCancel(task, cancellationToken);
    }

    public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source)
    {
        return AsTask(source, CancellationToken.None);
    }

    public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source, CancellationToken cancellationToken)
    {
        Task<TResult> task;
        if (source is TaskAsyncOperation<TResult> operation)
        {
            task = operation.Task;
        }
        else
        {
            var completion = new TaskCompletionSource<TResult>();
            source.Completed = (op, status) => Complete(completion, op, status, op.GetResults);
            task = completion.Task;
        }
        if (!cancellationToken.CanBeCanceled || task.IsCompleted)
            return task;
        // A token cancels the WinRT operation, and the returned task ends as cancelled at once.
        cancellationToken.Register(source.Cancel);
        return WaitOrCancel(task, cancellationToken);
    }

    public static TaskAwaiter GetAwaiter(this IAsyncAction source)
    {
        return source.AsTask().GetAwaiter();
    }

    public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source)
    {
        return source.AsTask().GetAwaiter();
    }

    public static IAsyncAction AsAsyncAction(this Task source)
    {
        return new TaskAsyncAction(source);
    }

    public static IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source)
    {
        return new TaskAsyncOperation<TResult>(source);
    }

    private static void Complete<T>(TaskCompletionSource<T> completion, IAsyncInfo info, AsyncStatus status, Func<T> results)
    {
        switch (status)
        {
            case AsyncStatus.Canceled:
                completion.TrySetCanceled();
                break;
            case AsyncStatus.Error:
                completion.TrySetException(info.ErrorCode ?? new Exception("The operation failed."));
                break;
            default:
                try
                {
                    completion.TrySetResult(results());
                }
                catch (Exception ex)
                {
                    completion.TrySetException(ex);
                }
                break;
        }
    }

    private static async Task<T> WaitOrCancel<T>(Task<T> task, CancellationToken cancellationToken)
    {
        var cancelled = new TaskCompletionSource<T>();
        using (cancellationToken.Register(() => cancelled.TrySetCanceled(cancellationToken)))
        {
            return await await Task.WhenAny(task, cancelled.Task).ConfigureAwait(false);
        }
    }

    private static async Task WaitOrCancel(Task task, CancellationToken cancellationToken)
    {
        var cancelled = new TaskCompletionSource<bool>();
        using (cancellationToken.Register(() => cancelled.TrySetCanceled(cancellationToken)))
        {
            await await Task.WhenAny(task, cancelled.Task).ConfigureAwait(false);
        }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    using global::Windows.Foundation;

    /// <summary>
    /// Stand-in for the .NET-for-WinRT AsyncInfo factory; hands on to Task.
    /// </summary>
    public static class AsyncInfo
    {
        public static IAsyncAction Run(Func<CancellationToken, Task> taskProvider)
        {
            var cancellation = new CancellationTokenSource();
            return new TaskAsyncAction(taskProvider(cancellation.Token), cancellation);
        }

        public static IAsyncOperation<TResult> Run<TResult>(Func<CancellationToken, Task<TResult>> taskProvider)
        {
            return AsyncOps.From(taskProvider);
        }
    }
}
