/*
 * Shows a product's bank details in a popup. On activation it loads them through the details
 * manager, then either reveals them and sends an analytics event or navigates back when none come
 * back. The save command renders an element of the page into a PNG in the saved-pictures folder.
 * The share command opens the system share UI, and OnShareRequested answers it with a plain-text
 * summary of the loaded details. Parameter must be set before initialization, since the statistics
 * call and Load both read it.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Caliburn.Micro;
using Jaltario.Common.Extensions;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.Pages.Products;
using Jaltario.Payments;
using Jaltario.Utils;
using Windows.ApplicationModel.DataTransfer;
using Windows.Graphics.Display;
using Windows.Graphics.Imaging;

namespace Jaltario.ViewModels.Products
{
    [DemoMarker(false)]
    public class BankDetailsViewModel : PopupLoadingViewModel, ISupportSharing
    {
        private Visibility detailsVisible = Visibility.Collapsed;
        private readonly IProductDetailsManager _detailsManager;
        private readonly ISharingService _sharingService;
        private readonly IMessageDialogService _messageDialogService;
        private readonly ICapabilitiesService _capabilitiesService;
        private readonly IGeneralGroupsStatisticsManager _generalGroupsStatisticsManager;
        private ProductBankDetails bankDetails;
        private IProduct parameter;

        public ProductBankDetails BankDetails
        {
            get { return bankDetails; }
            set
            {
                // Equals skips notifications when the value is unchanged, including a null-to-null
                // assignment.
                if(Equals(bankDetails, value))
                    return;
                bankDetails = value;
                NotifyOfPropertyChange(() => BankDetails);
            }
        }

        public IProduct Parameter
        {
            get { return parameter; }
            set
            {	
                if (Equals(parameter, value)) 
                    return;
                parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }   
        }

        /// <summary>
        /// Starts Collapsed; only Load switches it to Visible, and only after details have arrived.
        /// </summary>
        public Visibility DetailsVisible
        {
            get { return detailsVisible; }
            set
            {
                if(detailsVisible == value)
                    return;
                detailsVisible = value;
                NotifyOfPropertyChange(() => DetailsVisible);
            }
        }

        public BankDetailsViewModel(IProductDetailsManager detailsManager,
            ISharingService sharingService, IMessageDialogService messageDialogService,
            ICapabilitiesService capabilitiesService, IGeneralGroupsStatisticsManager generalGroupsStatisticsManager)
        {
            _detailsManager = detailsManager;
            _sharingService = sharingService;
            _messageDialogService = messageDialogService;
            _capabilitiesService = capabilitiesService;
            _generalGroupsStatisticsManager = generalGroupsStatisticsManager;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Parameter is passed through `as`, so a product that is not an IStatisticItem reaches
            // the statistics manager as null.
            _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.ShowRequisites, Parameter as IStatisticItem);
        }

        protected override async void OnActivate()
        {
            // AddTask runs Load with its own token, and the analytics event is sent only when it
            // reports true.
            if (await AddTask(t => Load(false, t)))
                AnalyticsManager.SendEvent(String.Format("{0} Requisites Show", Parameter.ProductType.ToAnalyticsString()));
        }

        public async void AppBarButtonBankDetailsSaveClick()
        {
            // Awaited before the capture starts, and its result is not checked, so the capture
            // goes ahead regardless.
            await _capabilitiesService.CheckCameraAccess();

            try
            {
                // If the view is not a BankDetailsPage or it returns no element, the method
                // returns without saving and without showing any message.
                var capturedElement = (GetView() as BankDetailsPage)?.GetCapturedElement();
                if (capturedElement == null)
                    return;
                var rtb = new RenderTargetBitmap();
                await rtb.RenderAsync(capturedElement);
                
                var pixels = await rtb.GetPixelsAsync();
                var imageData = pixels.ToArray();
                var dpi = DisplayInformation.GetForCurrentView().LogicalDpi;
                
                // The name depends only on the product Id's hash, so saving the same product again
                // replaces its earlier image through ReplaceExisting.
                var fileName = $"drasaren_product_details_{Math.Abs(Parameter.Id.GetHashCode())}.png";
                
                using (var stream = new InMemoryRandomAccessStream())
                {
                    var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, stream);

                    // The pixel format and alpha mode given here must match the layout of the
                    // buffer from GetPixelsAsync, and the logical DPI is used for both axes.
                    encoder.SetPixelData(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Premultiplied, (uint) rtb.PixelWidth,
                        (uint) rtb.PixelHeight, dpi, dpi, imageData);
                    // FlushAsync writes the encoded PNG into the memory stream, so it has to
                    // finish before the copy below.
                    await encoder.FlushAsync();

                    var file = await KnownFolders.SavedPictures.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
                    using (var outputStream = await file.OpenAsync(FileAccessMode.ReadWrite))
                    {
                        // Both streams are read from and written at position 0, so the whole
                        // encoded image is copied.
                        await RandomAccessStream.CopyAndCloseAsync(stream.GetInputStreamAt(0), outputStream.GetOutputStreamAt(0));
                    }
                }
                await _messageDialogService.ShowMessage(LocalizeStrings.Get("Реквизиты сохранены в галерее!"));
            }
            catch (UnauthorizedAccessException)
            {
                // Shown only when access is denied; other exception types are not caught here.
                await _messageDialogService.ShowMessage(LocalizeStrings.Get("Не удалось сохранить реквизиты."));
            }
        }

        public void AppBarButtonBankDetailsShareClick()
        {
            // Before Load has finished, or when it found no details, the share command does
            // nothing.
            if (BankDetails == null)
                return;
            _sharingService.ShowShareUI();
        }

        public void OnShareRequested(DataRequest dataRequest) 
        {
            // Builds one line per field in a fixed order: owner, account, bank name, BIC,
            // correspondent account, INN and KPP.
            var content = new StringBuilder()
                .AppendLine(string.Format("Получатель: {0}", BankDetails.Owner))
                .AppendLine(string.Format("Номер счета карты: {0}", BankDetails.Account))
                .AppendLine(string.Format("Банк получателя: {0}", BankDetails.BankName))
                .AppendLine(string.Format("БИК: {0}", BankDetails.Bic))
                .AppendLine(string.Format("Корр. счет: {0}", BankDetails.CorrAccount))
                .AppendLine(string.Format("ИНН: {0}",BankDetails.Inn))
                .AppendLine(string.Format("КПП: {0}",BankDetails.Kpp)).ToString();
            dataRequest.Data.Properties.Title = "Реквизиты";
            dataRequest.Data.SetText(content);
        }

		public override async System.Threading.Tasks.Task Load(bool isMustUpdate = false, System.Threading.CancellationToken token = new System.Threading.CancellationToken())
        {
            // The result is assigned before the token is checked, so a cancelled load still
            // updates BankDetails.
            BankDetails = await _detailsManager.GetBankDetails(Parameter);
            if (token.IsCancellationRequested)
                return;
            if (BankDetails == null)
            {
                // When no details are returned, the popup closes itself and DetailsVisible stays
                // Collapsed.
                NavigationService.SafeGoBack(this);
                return;
            }
            DetailsVisible = Visibility.Visible;
		}
    }
}
