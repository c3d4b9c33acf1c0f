using System.Collections.Generic;
using Jaltario.Common.Models;

namespace Jaltario.Common.Interfaces
{
    /// <summary>
    /// Shows status messages to the user; AlfManager sends the status of the request here.
    /// </summary>
    public interface IStatusMessageService
    {
        void SetDataToShow(string message);
        void SetDataToShow(Status status);
        void SetDataToShow(IStatusMessage message);
        void SetDataToShow(IEnumerable<IStatusMessage> list);
    }
}
