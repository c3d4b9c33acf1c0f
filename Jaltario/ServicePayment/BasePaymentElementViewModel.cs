/*
 * A base view model for payment list entries that gets its services from the IoC container and
 * shows an image that loads lazily. Reading Image returns the stored image if there is one.
 * Otherwise it starts a one-shot task that runs LoadImage and returns DefaultImage for now.
 * Setting Image raises PropertyChanged, which lets a bound view pick up the loaded value. Search
 * matching uses the key from SetSearchKey when one was given, and otherwise uses Name plus
 * Description.
 */
namespace Jaltario.ServicePayment
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;

    using Caliburn.Micro;

    using Jaltario.Common;
    using Jaltario.Common.Models;
    using Jaltario.Common.Utils;
    using Jaltario.Payments;

    public abstract partial class BasePaymentElementViewModel : IPaymentElement, IScannableModel, INotifyPropertyChanged
    {
        protected readonly IImageManager ImageManager;

        protected readonly IServicePaymentManager ServicePaymentManager;

        private string _image;

        private string _searchKey;

        /// <summary>
        /// Built once in the constructor and never started there. The Image getter starts it, so
        /// LoadImage runs at most once per instance.
        /// </summary>
        private readonly Task _loadImageTask;

        protected BasePaymentElementViewModel()
        {
            ImageManager = IoC.Get<IImageManager>();
            ServicePaymentManager = IoC.Get<IServicePaymentManager>();

            _loadImageTask = new Task(LoadImage);
        }

        /// <summary>
        /// Keeps the subscribed handlers out of serialization of the backing field.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract string Name { get; }

        public virtual ServicesPaymentType Type => ServicesPaymentType.none;

        public virtual string Description => string.Empty;

        protected virtual string DefaultImage => ImageUrlHelper.DefaultProviderImage;

        protected string AnyMobileImage => ImageUrlHelper.AnyMobileImage;

        public string Image
        {
            get
            {
                if (!string.IsNullOrEmpty(_image))
                {
                    return _image;
                }

                // Only a task still in the Created state can be started. Once it has been started,
                // later reads skip this step and fall back to DefaultImage until an image is set.
                if (_loadImageTask.Status == TaskStatus.Created)
                {
                    _loadImageTask.Start();
                }

                return DefaultImage;
            }
            protected set
            {
                // The ordinal comparison means that reassigning the same URL raises no
                // PropertyChanged.
                if (string.Equals(_image, value, StringComparison.Ordinal))
                {
                    return;
                }

                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        public virtual string Background => string.Empty;

        public abstract Task<ServicesPaymentParameters> Execute(ServicesPaymentParameters parameter);

        protected abstract Task<string> GetImage();

        public void SetSearchKey(string searchKey)
        {
            _searchKey = searchKey;
        }

        public virtual PaymentElementData GetPaymentData()
        {
            return null;
        }

        public string GetScannableValue()
        {
            // Concatenation treats null as empty. For example, Name "Water" with an empty
            // Description gives "Water" when no search key was set.
            return _searchKey ?? (Name + Description);
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
