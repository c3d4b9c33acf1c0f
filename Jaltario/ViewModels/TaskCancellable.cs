/*
 * Pairs a result with a cancel flag; the parameterless constructor leaves Result at the type's
 * default and sets IsCanceled to true.
 */
namespace Jaltario.ViewModels
{
    public class TaskCancellable<T>
    {
        public T Result { get; private set; }

        public bool IsCanceled { get; private set; }

        public TaskCancellable(T result)
        {
            Result = result;
            IsCanceled = false;
        }

        public TaskCancellable()
        {
            Result = default(T);
            IsCanceled = true;
        }
    }
}
