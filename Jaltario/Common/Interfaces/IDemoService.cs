/*
 * Controls demo mode: IsDemo reports it, StartDemoMode starts it asynchronously with a
 * cancellation token, and EndDemoMode, CheckDemoMode and ShowDemoModeBlockMessage are synchronous.
 */
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.RequestManagers.Promoter;

namespace Jaltario.Common.Interfaces
{
    public interface IDemoService
    {
        bool IsDemo { get; }
        void EndDemoMode();
        void CheckDemoMode();
        void ShowDemoModeBlockMessage();
        System.Threading.Tasks.Task StartDemoMode(System.Threading.CancellationToken cancellation);
    }
}
