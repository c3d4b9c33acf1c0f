/*
 * Resolves the local avatar image for an incoming crowdgifting request, falling back to the
 * default contact avatar when the request has no avatar path or the image manager returns nothing
 * usable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Models.Crowdgifting;
using Jaltario.Common.Utils;

namespace Jaltario.Crowdgifting
{
	public partial class IncomingCrowdgiftingRequest : CrowdgiftingRequest, IImageUrlsProvider, IEqualityComparer<IncomingCrowdgiftingRequest>
	{
        public async Task LoadImage(IImageManager imageManager)
        {
            if (string.IsNullOrEmpty(this.AvatarPath))
            {
                this.AvatarLocalUrl = ImageUrlHelper.DefaultContactAvatarPath;
            }
            else
            {
                // The request itself is passed with the path, and an empty or null result is
                // replaced below, so AvatarLocalUrl never keeps an empty manager result.
                var imagePath = await imageManager.Get(this, this.AvatarPath);
                this.AvatarLocalUrl = imagePath;
                if (string.IsNullOrEmpty(this.AvatarLocalUrl))
                {
                    this.AvatarLocalUrl = ImageUrlHelper.DefaultContactAvatarPath;
                }
            }
		}
	}
}
