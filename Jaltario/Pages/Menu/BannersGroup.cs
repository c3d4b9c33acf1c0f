/*
 * Supplies a menu group of banners read from app configuration, shown only when the feature is on,
 * valid banners exist and the user is logged in to the wallet. Initialize turns the valid
 * configured banners into list items once; after that the visible list is filled or emptied by
 * state changes alone, since loading does no work. Selecting a banner opens its dialog if it has
 * one, otherwise runs its action.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;

namespace Jaltario.Pages.Menu
{
    public class BannersGroup : GeneralGroupBase
    {
        private readonly IWindowManager _windowManager;
        private readonly IUserConfigurations _userConfigurations;
        private readonly AppConfigSetting.BannersGroupInfo _data;
        private List<IGeneralListItem> _items;

        /// <summary>
        /// Together with UseDefaultPriorityValue, pins this group to the highest possible priority
        /// value.
        /// </summary>
        protected override double DefaultPriorityValue { get { return double.MaxValue; } }
        protected override bool UseDefaultPriorityValue { get { return true; } }

        public override bool IsEnabled
        {
            get { return _appConfigurations.BannersGroupEnabled && _data.HaveValidBanners() && _userConfigurations.WalletLogin; }
        }

        public BannersGroup(IWindowManager windowManager, IUserConfigurations userConfigurations)
        {
            _windowManager = windowManager;
            _userConfigurations = userConfigurations;
            // Missing configuration is replaced by an empty info object so later reads of _data
            // need no null checks.
            _data = _appConfigurations.BannersGroupInfo ?? new AppConfigSetting.BannersGroupInfo();
        }

        public override void Initialize()
        {
            // OnStateChanged copies _items into Items, so the list is built before handing over to
            // the base initialisation.
            _items = GenerateItems(_data.Banners);
            base.Initialize();
        }

        private List<IGeneralListItem> GenerateItems(IEnumerable<AppConfigSetting.Banner> banners)
        {
            // No configured banners yields an empty list; invalid banners are skipped below.
            if (banners == null)
            {
                return new List<IGeneralListItem>();
            }
            return banners
            .Where(x => x.IsValid())
            .Select(banner =>
            {
                var group = this;
                return (IGeneralListItem)new BannerGroupItem(
                    new BannerViewModel(banner, AnalyticsManager, _appConfigurations, _windowManager, SystemComponentsManager, NavigationService),
                    group);
            })
            .ToList();
        }

        protected override GroupHeaderContent GetHeaderContent()
        {
            return new GroupHeaderContent
            {
                Label = _data.GroupHeader ?? LocalizeStrings.Get("Важная информация")
            };
        }

        protected override void SelectItemInternal(object item)
        {
            var banner = item as BannerViewModel;
            if (banner == null)
            {
                return;
            }
            // A dialog takes precedence; the banner action runs only when there is none.
            if (banner.HasDialog)
            {
                banner.ShowBannerDialog();
                return;
            }
            banner.BannerAction();
        }

        public override Task<bool> LoadIgnoreState(bool isMustUpdate = false, CancellationToken token = default(CancellationToken))
        {
            // Banners come from configuration already in memory, so loading completes at once with
            // success.
            return Task.FromResult(true);
        }

        public override void Clean(CleaningState state)
        {

        }

        protected override void OnStateChanged(GroupState oldValue, GroupState newValue)
        {
            // Entering the available state adds the prebuilt items; any other state empties the
            // list.
            if (newValue == GroupState.Доступен)
            {
                Items.AddRange(_items);
                return;
            }
            Items.Clear();
        }

        /// <summary>
        /// Fixed list entry that always uses the banner template and the ordinary item type.
        /// </summary>
        private class BannerGroupItem : IGeneralListItem
        {
            public object Content { get; private set; }
            public IGeneralGroup Group { get; private set; }
            public GeneralListItemType Type { get { return GeneralListItemType.Обычный; } }
            public string TemplateKey { get { return "BannerTemplate"; } }

            public BannerGroupItem(BannerViewModel banner, BannersGroup group)
            {
                Content = banner;
                Group = group;
            }
        }
    }
}
