/*
 * Loads one outgoing crowdgifting request and turns it into bindable view state: the request, a
 * member-count label, a list of sender rows, two progress-bar column widths and the grid's
 * visibility. OnActivate runs SetupOutgoing through AddTask and goes back whenever loading fails,
 * finds no requests or is cancelled. A request that is no longer active and not yet archived is
 * archived as soon as it loads. Arhive first closes the request on the server and then runs the
 * same local archiving. ArchiveTask relies on Item and SendersList, which SetupOutgoing assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Api;
using Jaltario.Common;
using Jaltario.Common.Extensions;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Crowdgifting;
using Jaltario.Identification;
using Jaltario.Contacts;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
	public class OutgoingDetailsCrowdgiftingViewModel : BaseCrowdgiftingViewModel
	{
		private readonly ICrowdgiftingManager _crowdgiftingManager;
		private readonly IImageManager _imageManager;
		private readonly IProfileManager _profileManager;
		private readonly ISystemComponentsManager _systemComponentManager;
		private readonly ICrowdgiftingDataSource _crowdgiftingDataSorce;
		private readonly IResourcesManager _resourceManager;

		/// <summary>
		/// Stays collapsed until SetupOutgoing has assigned every other bound value.
		/// </summary>
		private Visibility _gridVisibility = Visibility.Collapsed;
		private OutgoingCrowdgiftingRequest _item;

		public OutgoingCrowdgiftingRequest Item
		{
			get { return _item; }
			set
			{
				if (Equals(_item, value)) return;
				_item = value;
				NotifyOfPropertyChange("Item");
			}
		}

		private List<CrowdgiftingContactItem> _sendersList;

		public List<CrowdgiftingContactItem> SendersList
		{
			get { return _sendersList; }
			set
			{
				if (Equals(_sendersList, value)) return;
				_sendersList = value;
				NotifyOfPropertyChange("SendersList");
			}
		}

		private GridLength _leftSumColumnWidth;

		public GridLength LeftSumColumnWidth
		{
			get { return _leftSumColumnWidth; }
			set
			{
				if (Equals(_leftSumColumnWidth, value)) return;
				_leftSumColumnWidth = value;
				NotifyOfPropertyChange("LeftSumColumnWidth");
			}
		}

		private GridLength _rightSumColumnWidth;

		public GridLength RightSumColumnWidth
		{
			get { return _rightSumColumnWidth; }
			set
			{
				if (Equals(_rightSumColumnWidth, value)) return;
				_rightSumColumnWidth = value;
				NotifyOfPropertyChange("RightSumColumnWidth");
			}
		}

		/// <summary>
		/// Holds display text, not a number: the count followed by a localized word form.
		/// </summary>
		private string _membersCount;

		public string MembersCount
		{
			get { return _membersCount; }
			set
			{
				if (string.Equals(_membersCount, value, StringComparison.Ordinal)) return;
				_membersCount = value;
				NotifyOfPropertyChange("MembersCount");
			}
		}

		public Visibility GridVisibility
		{
			get { return _gridVisibility; }
			set
			{
				if (_gridVisibility == value) return;
				_gridVisibility = value;
				NotifyOfPropertyChange("GridVisibility");
			}
		}

		public OutgoingDetailsCrowdgiftingViewModel(ICrowdgiftingManager crowdgiftingManager,
			IImageManager imageManager,
			IProfileManager profileManager,
			ISystemComponentsManager systemComponentManager,
			ICrowdgiftingDataSource crowdgiftingDataSorce,
			IResourcesManager resourceManager,
			IEventAggregator eventAggregator)
			: base(eventAggregator)
		{
			_crowdgiftingManager = crowdgiftingManager;
			_imageManager = imageManager;
			_profileManager = profileManager;
			_systemComponentManager = systemComponentManager;
			_crowdgiftingDataSorce = crowdgiftingDataSorce;
			_resourceManager = resourceManager;
		}

		/// <summary>
		/// Any outcome other than a successful load leaves the page. This covers a null Parameter,
		/// an empty id, a cancelled task and a false result.
		/// </summary>
		protected override async void OnActivate()
		{
			base.OnActivate();

			if (!string.IsNullOrEmpty(Parameter?.CrowdgiftingId))
			{
				var result = await AddTask<bool>(token => SetupOutgoing(Parameter.CrowdgiftingId, token));
				if (!result.IsCanceled && result.Result)
					return;
			}
			NavigationService.SafeGoBack(this);
		}

		/// <summary>
		/// Returns true only after a full load where the request is active, was already archived,
		/// or was archived successfully. Cancellation is checked after each await, so a cancelled
		/// load may leave Item assigned but the other properties unset.
		/// </summary>
		private async Task<bool> SetupOutgoing(string id, CancellationToken token = default(CancellationToken))
		{
			var item = await _crowdgiftingManager.GetCrowdgiftingOutgoingDetails(id);
			// A null item, or an item whose Requests yield IsEmpty, sends the page back without
			// touching any property.
			if ((item?.Requests).IsEmpty() || token.IsCancellationRequested)
				return false;
			Item = item;
			var avatarPath = await _profileManager.GetAvatarPathAsync();
			if (token.IsCancellationRequested)
				return false;
			Item.AvatarLocalUrl = !string.IsNullOrEmpty(avatarPath) ? avatarPath : ImageUrlHelper.DefaultContactAvatarPath;
			// With three requests the label is "3 " followed by the word form LocalizeStrings.Get
			// returns for 3.
			MembersCount = string.Format("{0} {1}", Item.Requests.Length, LocalizeStrings.Get(Item.Requests.Length, "участник"));
			var sendersList = new List<CrowdgiftingContactItem>();
			// Rows are built one after another with awaits, so they keep the order of
			// Item.Requests.
			foreach (var request in Item.Requests)
			{
				var crowdgiftingContactItem = await CreateCrowdgiftingContactItem(request);
				if (token.IsCancellationRequested)
					return false;
				sendersList.Add(crowdgiftingContactItem);
			}
			var leftColumnWidth = Item.AccumulatedSum;
			// Remaining share of the progress bar; e.g. 300 required and 120 collected gives stars
			// 120 and 180, so the filled column takes 40%. A collected sum above the required one
			// gives zero here.
			var rightColumnWidth = Math.Max(0, Item.RequiredSum - Item.AccumulatedSum);
			LeftSumColumnWidth = new GridLength(leftColumnWidth, GridUnitType.Star);
			RightSumColumnWidth = new GridLength(rightColumnWidth, GridUnitType.Star);
			// The list is assigned once, after all rows are built, so the view is notified once
			// rather than once per row.
			SendersList = sendersList;
			GridVisibility = Visibility.Visible;

			// AvatarLocalUrl was changed on the object already stored in Item, which the Item
			// setter would not report.
			NotifyOfPropertyChange("Item");

			// When the archive write is cancelled, the whole setup returns false and the page goes
			// back.
			if (!Item.IsActive && !Item.IsContainsInArchive)
			{
				var result = await ArchiveTask(token);
				if (result)
					return true;
			}
			else return true;
			return false;
		}

		/// <summary>
		/// Reads Item.IsActive, so Item must be assigned before this is called.
		/// </summary>
		public async Task<CrowdgiftingContactItem> CreateCrowdgiftingContactItem(CrowdgiftingSender sender)
		{
			var localUrl = await _imageManager.Get(sender.StaticImageUrl);
			if(string.IsNullOrEmpty(localUrl))
				localUrl = ImageUrlHelper.DefaultContactAvatarPath;
			// NumberFormated needs an exact match with the localized state, but the three helpers
			// below only test Contains. A state that merely contains that text gets colors and a
			// mark but the lower-cased state as its label.
			return new CrowdgiftingContactItem
			{
				Name = sender.Fio,
				PhoneNumber = new PhoneItem
				{
					Number = sender.Phone,
					NumberFormated =
						sender.State == LocalizeStrings.Get("Удовлетворен") 
							? LocalizeStrings.Get("Внесено").ToLower() + (sender.Sum != null ? sender.Sum + " ₽" : "")
							: sender.State.ToLower().Trim(),
				},
				ServerUrl = sender.AvatarPath,
				ServerId = GetStringColor(sender.State),
				CrowdfindingStateColor = GetStateColor(sender.State),
				CrowdfindingState = GetState(sender.State),
				CrowdgiftingIsActive = Item.IsActive,
				LocalUrl = localUrl
			};
		}

		/// <summary>
		/// A null item is ignored; otherwise the fixed localized invitation goes to the contact's
		/// stored number.
		/// </summary>
		public void SendSms(CrowdgiftingContactItem item)
		{
			if (item == null)
				return;

			var defaultMessage =
				LocalizeStrings.Get("Привет! Посмотри мой запрос денег в мобильном приложении Сбербанк Онлайн. Скачать официальное приложение можно здесь http://jaltario.ru/appfriends");
			_systemComponentManager.SendSms(item.PhoneNumber.Number, defaultMessage);
		}

		/// <summary>
		/// On success GoBackHandler gets the first chance to navigate and SafeGoBack is the
		/// fallback. On failure or cancellation the page stays.
		/// </summary>
		public async void Arhive()
		{
			var result = await AddTask<bool>(CloseOutgoingRequest);
			if (!result.IsCanceled && result.Result)
			{
				if (!GoBackHandler())
					NavigationService.SafeGoBack(this);
				return;
			}
		}

		/// <summary>
		/// Local archiving runs only after the server reports the close succeeded and the token is
		/// not cancelled.
		/// </summary>
		private async Task<bool> CloseOutgoingRequest(CancellationToken token = default(CancellationToken))
		{
			var result = await _crowdgiftingManager.CrowdgiftingOutgoingRequestClose(Item.Id);
			if (!token.IsCancellationRequested && result)
				return await ArchiveTask(token);
			return false;
		}

		/// <summary>
		/// Only for a page reached from pre-login. It replaces this page with
		/// CrowdgiftingViewModel, passes the same Parameter and returns that navigation's result.
		/// </summary>
		protected override bool GoBackHandler()
		{
			if (Parameter != null && Parameter.IsNavigatedFromPreLogin)
				return NavigationService.NavigateToViewModelAndDeletePrevious<CrowdgiftingViewModel>(Parameter);
			return false;
		}

		/// <summary>
		/// Each sender row is switched to inactive after the id is stored, so SendersList must
		/// already be set. WasNewOutgoingRequest is set on the shared manager.
		/// </summary>
		protected async Task<bool> ArchiveTask(CancellationToken token = default(CancellationToken))
		{
			await _crowdgiftingDataSorce.InsertItemAsync(Item.Id);

			if (token.IsCancellationRequested)
				return false;

			Item.IsContainsInArchive = true;
			_crowdgiftingManager.WasNewOutgoingRequest = true;
			foreach (var i in SendersList)
				i.CrowdgiftingIsActive = false;

			NotifyOfPropertyChange("Item");
			return true;
		}

		/// <summary>
		/// The first key is checked before the second, so a state containing both gets the green
		/// resource. Any other state gets the fixed fallback color string.
		/// </summary>
		private string GetStringColor(string state)
		{
			if (state.Contains(LocalizeStrings.Get("Удовлетворен")))
				return _resourceManager.SbGreenColor;
			if (state.Contains(LocalizeStrings.Get("Отклонен")))
				return _resourceManager.SbColorOr;
			return "#8c8c8c";
		}

		/// <summary>
		/// Same matching as GetStringColor; only the fallback string differs.
		/// </summary>
		private string GetStateColor(string state)
		{
			if (state.Contains(LocalizeStrings.Get("Удовлетворен")))
				return _resourceManager.SbGreenColor;
			if (state.Contains(LocalizeStrings.Get("Отклонен")))
				return _resourceManager.SbColorOr;
			return "#00ffffff";
		}

		/// <summary>
		/// Yields a check or cross mark for the two known states and an empty string for anything
		/// else.
		/// </summary>
		private string GetState(string state)
		{
			if (state.Contains(LocalizeStrings.Get("Удовлетворен")))
				return "✓";
			if (state.Contains(LocalizeStrings.Get("Отклонен")))
				return "×";
			return "";
		}
	}
}
