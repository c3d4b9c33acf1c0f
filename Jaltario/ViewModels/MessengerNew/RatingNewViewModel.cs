/*
 * Backs a chat rating dialog. Picking a star rating locks further star selection and moves Steps
 * to the second step. Leaving by refusal or by the back key clears the current chat session id and
 * then navigates back. Every bindable setter returns early on an equal value, so change
 * notifications fire only on real changes, and the header starts as a localized default set in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Caliburn.Micro.Portable.Extensions;
using Jaltario.Common.Configuration;
using Jaltario.Components;
using Jaltario.Core.Interfaces;
using Jaltario.MessengerNew;
using Jaltario.Common.Utils;

namespace Jaltario.ViewModels.MessengerNew
{
	public class RatingNewViewModel : LoadingDialogViewModelBase
	{
		#region Fields

		private readonly IMessengerManagerNew _messengerManager;
		private readonly Jaltario.Core.ISystemComponentsManager _systemComponentsManager;
		private readonly IMessageDialogService _messageDialogService;
		private readonly IUserSettings _userSettings;

		#endregion

		#region Properties

		private RateStars _rate;
		public RateStars Rate
		{
			get
			{
				return _rate;
			}
			set
			{
				if (_rate == value)
				{
					return;
				}

				_rate = value;
				NotifyOfPropertyChange(() => Rate);
			}
		}

		private string _header;

		public string DefaultHeader
		{
			get
			{
				return _header;
			}
			set
			{
				if (string.Equals(_header, value, StringComparison.Ordinal))
				{
					return;
				}
				_header = value;
				NotifyOfPropertyChange(() => DefaultHeader);
			}
		}

		/// <summary>
		/// Localized once per instance and copied into DefaultHeader by the constructor;
		/// DefaultHeader is backed by _header, so later changes to it leave this field untouched.
		/// </summary>
		private readonly string _defaultHeader = LocalizeStrings.Get("ЧАТ С СОТРУДНИКОМ БАНКА");

		private bool _isEnableStarsSelect = true;
		/// <summary>
		/// Holds ten values, 0 through 9, and is enumerated again on each StarClick.
		/// </summary>
		private readonly IEnumerable<int> _ratingResult = Enumerable.Range(0, 10);


		private bool IsEnableStarsSelect
		{
			get
			{
				return _isEnableStarsSelect;
			}
			set
			{
				if (_isEnableStarsSelect == value)
				{
					return;
				}

				_isEnableStarsSelect = value;
				NotifyOfPropertyChange(() => IsEnableStarsSelect);
			}
		}


		private RatingSteps _steps;
		public RatingSteps Steps
		{
			get
			{
				return _steps;
			}
			set
			{
				if (_steps == value)
				{
					return;
				}

				_steps = value;
				NotifyOfPropertyChange(() => Steps);
			}
		}

		private ChatMessageData _parameter;
		public ChatMessageData Parameter
		{
			get
			{
				return _parameter;
			}
			set
			{
				// Static object.Equals lets a null current or new value compare without throwing;
				// the same instance or an Equals-equal message raises no notification.
				if (Equals(_parameter, value))
				{
					return;
				}

				_parameter = value;
				NotifyOfPropertyChange(() => Parameter);
			}
		}


		private string _ratingDescription;
		public string RatingDescription
		{
			get
			{
				return _ratingDescription;
			}
			set
			{
				if (string.Equals(_ratingDescription, value, StringComparison.Ordinal))
				{
					return;
				}
				_ratingDescription = value;
				NotifyOfPropertyChange(() => RatingDescription);
			}
		}
		#endregion

		#region Constructors


	public RatingNewViewModel(IMessengerManagerNew messengerManager,
			Jaltario.Core.ISystemComponentsManager systemComponentsManager,
			IMessageDialogService messageDialogService,
			IUserSettings userSettings)
		{
			_messengerManager = messengerManager;
			_systemComponentsManager = systemComponentsManager;
			_messageDialogService = messageDialogService;
			_userSettings = userSettings;
			DefaultHeader = _defaultHeader;
		}

		#endregion

		#region Methods

		public async Task RefuseClick()
		{
			if (_ratingResult != null)
			{
				CloseRating();
			}
		}

		public bool NeedHandleBack
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Returns at once if an earlier handler already took the back press; otherwise it marks
		/// the press handled and then closes the rating.
		/// </summary>
		public override void Handle(BackPressedMessage message)
		{
			if (message.Args.Handled)
			{
				return;
			}

			message.Args.Handled = true;
			CloseRating();
		}

		/// <summary>
		/// Any int is accepted and cast, e.g. rate 3 becomes whichever RateStars member has value
		/// 3. Star selection is then disabled, so one click fixes the rating, and the view moves to
		/// SecondStep.
		/// </summary>
		public void StarClick(int rate)
		{
			IsEnableStarsSelect = false;
			var list = _ratingResult.ToList();
			Rate = (RateStars)rate;
			Steps = RatingSteps.SecondStep;
		}

		public void SendRating()
		{

		}

		/// <summary>
		/// The chat session id is cleared before SafeGoBack, so it is already empty when navigation
		/// back begins.
		/// </summary>
		private void CloseRating()
		{
			_userSettings.CurrentChatSessionId = string.Empty;
			NavigationService.SafeGoBack(this);
		}
		#endregion
	}
}
