/*
 * Profile state for the user: person type, the HaveUdbo flag, the selected region and the
 * authentication time, plus async loaders for the avatar path, the phone number and region lists.
 * SetSelectedRegion reports its outcome as a bool, and GetSubRegions takes a region id.
 */
using System;
using Jaltario.Common.Models;

namespace Jaltario.Common
{
    public interface IProfileManager
    {
        PersonType Person { get; set; }
        bool HaveUdbo { get; }
        Region SelectedRegion { get; }
        DateTimeOffset AuthTime { get; set; }

        System.Threading.Tasks.Task<string> GetAvatarPathAsync();

        System.Threading.Tasks.Task<string> GetPhoneNumber();

        System.Threading.Tasks.Task<System.Collections.Generic.List<Region>> GetRegions();

        System.Threading.Tasks.Task<System.Collections.Generic.List<Region>> GetSubRegions(string id);

        System.Threading.Tasks.Task<bool> SetSelectedRegion(Region region);

        void ClearCachedBanners();


    }
}
