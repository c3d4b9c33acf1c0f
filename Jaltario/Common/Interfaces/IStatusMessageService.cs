/*
 * Shows status messages given as a string, a Status, one or many IStatusMessage items, or a list
 * of strings. Each synchronous overload has an async twin that takes the same parameter and
 * returns a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Models;

namespace Jaltario.Common.Interfaces
{
    public interface IStatusMessageService
    {
        void SetDataToShow(string message);
        void SetDataToShow(Status status);
        void SetDataToShow(IStatusMessage message);
        void SetDataToShow(IEnumerable<IStatusMessage> list);
        void SetDataToShow(List<string> messageList);
        Task SetDataToShowAsync(string message);
        Task SetDataToShowAsync(Status status);
        Task SetDataToShowAsync(IStatusMessage message);
        Task SetDataToShowAsync(IEnumerable<IStatusMessage> list);
        Task SetDataToShowAsync(List<string> messageList);
    }
}
