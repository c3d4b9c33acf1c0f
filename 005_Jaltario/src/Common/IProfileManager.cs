using System;
using Jaltario.Common.Models;

namespace Jaltario.Common
{
    /// <summary>
    /// Profile data for the current session.
    /// </summary>
    public interface IProfileManager
    {
        PersonType Person { get; set; }
        bool HaveUdbo { get; }
        Region SelectedRegion { get; }
        DateTimeOffset AuthTime { get; set; }


    }
}
