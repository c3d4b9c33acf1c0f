using Caliburn.Micro;
using Jaltario.Components;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    /// <summary>
    /// Base for the crowdgifting detail screens: holds the navigation parameter and, while the
    /// screen is active, offers the hardware back button to GoBackHandler first.
    /// </summary>
    public abstract class BaseCrowdgiftingViewModel : PopupLoadingViewModel, IHandle<BackPressedMessage>
    {
        private readonly IEventAggregator _eventAggregator;
        private CrowdgiftingParameter _parameter;

        protected BaseCrowdgiftingViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public CrowdgiftingParameter Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _eventAggregator.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _eventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// Returns true when the screen navigated on its own, so the back press is consumed.
        /// </summary>
        protected virtual bool GoBackHandler()
        {
            return false;
        }

        public void Handle(BackPressedMessage message)
        {
            if (GoBackHandler())
            {
                message.Args.Handled = true;
            }
        }
    }
}
