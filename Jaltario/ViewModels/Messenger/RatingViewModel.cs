/*
 * Drives a rating dialog shown after a chat session. On activation it loads rating points and time
 * limits, then a one-second periodic session timer counts down, switching the header to a warning
 * countdown once the remaining time enters the pre-end window and closing the dialog when it runs
 * out. A star click, refusal or back press removes that timer, and a star click also sends the
 * chosen point and arms a short close timer. Both timer callbacks share _countDownTime, which
 * IsEndTimeSpan decrements on every tick, and every exit goes through CloseRating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Components;
using Jaltario.Common.Configuration;
using Jaltario.Common.Utils;
using Jaltario.Components;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Messenger;
using Yandex.Metrica;

#pragma warning disable 1591

namespace Jaltario.ViewModels.Messenger
{
    public class RatingViewModel : LoadingDialogViewModelBase
    {
        private readonly IWindowManager _windowManager;
        private readonly IMessengerManager _messengerManager;
        private readonly ISystemComponentsManager _systemComponentsManager;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IUserSettings _userSettings;
        private readonly ISessionTimer _sessionTimer;
        private bool _rateComplete;
        private IEnumerable<MessengerRatingPoint> _ratingResult;

        private RateStars _rate;

        public RateStars Rate
        {
            get { return _rate; }
            set
            {
                if (_rate == value)
                    return;
                _rate = value;
                NotifyOfPropertyChange(() => Rate);
            }
        }

        /// <summary>
        /// Tick period for both periodic timers, 1000 ms.
        /// </summary>
        private readonly int _secondInMilliseconds = (int) TimeSpan.FromSeconds(1).TotalMilliseconds;
        /// <summary>
        /// Countdown set after a star is chosen. With 1000 ms ticks the first CloseTimer tick
        /// leaves 1000, already within [0, 2000], so the dialog closes about one second after the
        /// click.
        /// </summary>
        private readonly int _closeMilliseconds = (int) TimeSpan.FromSeconds(2).TotalMilliseconds;
        private string _countDownMessage = LocalizeStrings.Get("Проведение оценки скоро закончится");
        /// <summary>
        /// Kept so the header can be restored after the warning countdown replaced DefaultHeader.
        /// </summary>
        private string _defaultHeader = LocalizeStrings.Get("ЧАТ С СОТРУДНИКОМ БАНКА");
        /// <summary>
        /// All three are milliseconds converted from the minute values of the rating response in
        /// OnActivate; _countDownTime starts at _endTime.
        /// </summary>
        private int _endTime;
        private int _preEndTime;
        private int _countDownTime;

        private bool _preEnd;

        public bool PreEnd
        {
            get { return _preEnd; }
            set
            {
                if (_preEnd == value)
                    return;
                _preEnd = value;
                NotifyOfPropertyChange(() => PreEnd);
            }
        }

        private string _countDownMessagePopup;

        public string CountDownMessage
        {
            get { return _countDownMessagePopup; }
            set
            {
                if (string.Equals(_countDownMessagePopup, value))
                    return;
                _countDownMessagePopup = value;
                NotifyOfPropertyChange(() => CountDownMessage);
            }
        }

        private string _timeFormatString;

        private string _header;

        public string DefaultHeader
        {
            get { return _header; }
            set
            {
                if (string.Equals(_header, value))
                    return;
                _header = value;
                NotifyOfPropertyChange(() => DefaultHeader);
            }
        }

        public string TimeFormatString
        {
            get { return _timeFormatString; }
            set
            {
                if (string.Equals(_timeFormatString, value))
                    return;
                _timeFormatString = value;
                NotifyOfPropertyChange(() => TimeFormatString);
            }
        }

        private bool _isEnableStarsSelect = true;

        private bool IsEnableStarsSelect
        {
            get { return _isEnableStarsSelect; }
            set
            {
                if (_isEnableStarsSelect == value)
                    return;
                _isEnableStarsSelect = value;
                NotifyOfPropertyChange(() => IsEnableStarsSelect);
            }
        }

        public RatingViewModel(IWindowManager windowManager,
            IMessengerManager messengerManager,
            ISystemComponentsManager systemComponentsManager,
            ISessionTimer sessionTimer,
            IMessageDialogService messageDialogService, 
            IUserSettings userSettings)
        {
            _windowManager = windowManager;
            _messengerManager = messengerManager;
            _systemComponentsManager = systemComponentsManager;
            _messageDialogService = messageDialogService;
            _userSettings = userSettings;
            _sessionTimer = sessionTimer;
            DefaultHeader = _defaultHeader;
        }

        /// <summary>
        /// Runs on every tick with the elapsed milliseconds. For example, EndTime 5 and PreEndTime
        /// 1 give 300000 and 60000. After 240 ticks of 1000 the remaining 60000 enters the window,
        /// and the header counts down from 01:00 to 00:00. The next tick leaves -1000, outside the
        /// window, so the timer is removed and the dialog closed.
        /// </summary>
        private void PreEndTimer(int milliseconds)
        {
            // Closes at once when a single tick already covers the whole end time, such as an end
            // time of zero; execution still continues below.
            if (milliseconds >= _endTime)
                CloseRating();
            var isEndTimeSpan = IsEndTimeSpan(milliseconds, _preEndTime);
            if (isEndTimeSpan)
            {
                PreEnd = isEndTimeSpan;
                CreateMessageByTimer(LocalizeStrings.Get("Внимание!"), _countDownMessage, _countDownTime);
                return;
            }
            // Still before the warning window, so there is nothing to show yet.
            if (_countDownTime > 0)
                return;
            _sessionTimer.RemoveTimer(PreEndTimer);
            CloseRating();
            DefaultHeader = _defaultHeader;
            CountDownMessage = string.Empty;
            TimeFormatString = string.Empty;
        }

        /// <summary>
        /// Consumes the elapsed time from the shared _countDownTime, so it must run exactly once
        /// per tick. It returns true only while the remainder is between zero and endMilliseconds
        /// inclusive.
        /// </summary>
        private bool IsEndTimeSpan(int millisecondsFromTimer, int endMilliseconds)
        {
            _countDownTime -= millisecondsFromTimer;
            return _countDownTime <= endMilliseconds &&  0 <= _countDownTime;
        }

        private void CreateMessageByTimer(string header, string message, int millisecondsFromTimer)
        {
            CountDownMessage = message;
            // Shows minutes and seconds, so 59000 ms becomes 00:59.
            TimeFormatString = TimeSpan.FromMilliseconds(millisecondsFromTimer).ToString("mm\\:ss");
            DefaultHeader = header;
        }

        protected async override void OnActivate()
        {
            base.OnActivate();

            // When the request is canceled there is no data, so the dialog reports the failure and
            // closes without starting the timer.
            TaskCancellable<MessengerRatingResponse> result = await AddTask(_messengerManager.GetRatingAsync());

            if (result.IsCanceled)
            {
                await _messageDialogService.ShowMessage(LocalizeStrings.Get("Не удалось открыть форму"));
                Log.Debug("Неудалось открыть страницу задания рейтингов оператору");
                _windowManager.Close(this);
                return;
            }

            _ratingResult = result.Result.Points;
            _endTime = (int)TimeSpan.FromMinutes(result.Result.EndTime).TotalMilliseconds;
            _preEndTime = (int)TimeSpan.FromMinutes(result.Result.PreEndTime).TotalMilliseconds;
            _countDownTime = _endTime;
            // Started only after the limits are set, because PreEndTimer reads _endTime,
            // _preEndTime and _countDownTime.
            _sessionTimer.AddPeriodicTimer(_secondInMilliseconds, PreEndTimer);
        }

        public async Task RefuseClick()
        {
            // If the points never loaded, no refusal is sent and the dialog stays open with its
            // countdown stopped.
            _sessionTimer.RemoveTimer(PreEndTimer);
            if (_ratingResult != null)
            {
                // Sent with the flag set and no point, whereas StarClick clears the flag and
                // passes the chosen point.
                await _messengerManager.SetRatingAsync(true, null);
                CloseRating();
            }
        }

        public bool NeedHandleBack
        {
            get { return true; }
        }

        /// <summary>
        /// Closes without sending any rating; an event already handled elsewhere is left alone.
        /// </summary>
        public override void Handle(BackPressedMessage message)
        {
            if (message.Args.Handled)
                return;
            message.Args.Handled = true;
            _sessionTimer.RemoveTimer(PreEndTimer);
            CloseRating();
        }

        /// <summary>
        /// rate is one-based, so star 3 selects the third point. The close timer is armed before
        /// the request, so closing runs independently of the send.
        /// </summary>
        public async Task StarClick(int rate)
        {
            IsEnableStarsSelect = false;
            _sessionTimer.RemoveTimer(PreEndTimer);
            _countDownTime = _closeMilliseconds;
            _sessionTimer.AddPeriodicTimer(_secondInMilliseconds, CloseTimer);

            var points = _ratingResult.ToList();
            // A rate above the number of loaded points sends nothing, but the rate is still
            // recorded and the dialog still closes.
            if (rate <= points.Count)
            {
                var point = points.ElementAt(rate - 1);
                await _messengerManager.SetRatingAsync(false, new MessengerRatingPoint { No = point.No });
            }

            _rateComplete = true;
            Rate = (RateStars)rate;
        }

        private void CloseTimer(int delay)
        {
            // Uses the shared countdown that StarClick reset to _closeMilliseconds.
            if (IsEndTimeSpan(delay, _closeMilliseconds))
            {
                _sessionTimer.RemoveTimer(CloseTimer);
                CloseRating();
            }
        }

        /// <summary>
        /// Clears the current chat session id before closing, so every exit path leaves it empty.
        /// </summary>
        private void CloseRating()
        {
            _userSettings.CurrentChatSessionId = String.Empty;
            _windowManager.Close<RatingViewModel>();
        }
    }
}
