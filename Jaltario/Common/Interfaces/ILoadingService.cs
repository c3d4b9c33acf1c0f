/*
 * Contract for a loading indicator: start with or without text, update the text, then stop.
 */
namespace Jaltario.Common.Interfaces
{
    public interface ILoadingService
    {
        void Start();
        void Start(string text);
        void UpdateText(string text);
        void Stop();
    }
}
