/*
 * Controls a timer through start, reset and remove calls, none of which return a value.
 */
namespace Jaltario.Stands
{
    public interface IUnAuthTimerManager
    {
        void StartTimer();

        void ResetTimer();

        void RemoveTimer();
    }
}
