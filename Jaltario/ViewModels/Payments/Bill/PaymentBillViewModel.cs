/*
 * Shows a payment receipt built from the fields of a completed payment step. On initialization it
 * loads the fields from the PayStep in Parameter and navigates back if the list comes back empty,
 * so Parameter must be set before initialization. Saving renders the page's captured element to
 * pixels, encodes them as a PNG at the display's logical DPI and writes the file to Saved
 * Pictures, then reports the result in a dialog. Sharing opens the system share UI only when
 * fields exist. The platform then calls OnShareRequested, which turns the header and detail fields
 * into plain text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;
using Caliburn.Micro;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Pages.Payments.Bill;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Windows.Graphics.Display;
using Windows.Graphics.Imaging;

namespace Jaltario.ViewModels.Payments.Bill
{

    public class PaymentBillViewModel : PopupLoadingViewModel, ISupportSharing
    {
        private readonly ISystemComponentsManager _systemComponentsManager;
        private readonly IResourcesManager _resourcesManager;
        private readonly ISharingService _sharingService;

        /// <summary>
        /// Payment step that supplies the receipt fields through GetBillAsync and the document Id
        /// used in the saved file name.
        /// </summary>
        private PayStep _parameter;
        public PayStep Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value)) return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        private List<FieldViewModel> _billFields;
        public List<FieldViewModel> BillFields
        {
            get { return _billFields; }
            set
            {
                if (Equals(_billFields, value)) return;
                _billFields = value;
                NotifyOfPropertyChange(() => BillFields);
            }
        }

        private readonly IMessageDialogService _messageDialogService;
        private readonly ICapabilitiesService _capabilitiesService;

        public PaymentBillViewModel(ISystemComponentsManager systemComponentsManager, IResourcesManager resourcesManager, ISharingService sharingService, IMessageDialogService messageDialogService, ICapabilitiesService capabilitiesService)
        {
            _systemComponentsManager = systemComponentsManager;
            _resourcesManager = resourcesManager;
            _sharingService = sharingService;
            _messageDialogService = messageDialogService;
            _capabilitiesService = capabilitiesService;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            AddTask(LoadFields());

            AnalyticsManager.SendEvent("Check Show");
        }

        public override void SetStatusBarColors()
        {
            SystemComponentsManager.SetStatusBarBackgroundColor(_resourcesManager.SbGreenColor);
            SystemComponentsManager.SetStatusBarForegroundColor(Windows.UI.Colors.White.ToString());
        }

        private async Task LoadFields()
        {
            BillFields = await Parameter.GetBillAsync();
            // An empty result leaves nothing to show, save or share, so the page goes back instead
            // of showing a blank receipt.
            if (BillFields.IsEmpty())
                NavigationService.SafeGoBack(this);
        }

        public void GoSiteClick()
        {
            _systemComponentsManager.BrowserStartAsync(new Uri("https://online.bank.example/"));
        }

        public async void AppBarButtonSaveGalleryClick()
        {
            await _capabilitiesService.CheckCameraAccess();

            try
            {
                // The `as` cast and `?.` make a missing or different view yield a null element, in
                // which case nothing is saved and no message is shown.
                var billPage = (GetView() as PaymentBillPage);
                var element = billPage?.GetCapturedElement();

                if (element != null && !BillFields.IsEmpty())
                {
                    // render
                    var renderBitmap = new RenderTargetBitmap();
                    await renderBitmap.RenderAsync(element);
                    // RenderTargetBitmap returns its pixels as BGRA8, which is why SetPixelData
                    // below declares Bgra8.
                    var buffer = await renderBitmap.GetPixelsAsync();
                    var bytes = buffer.ToArray();

                    // dpi
                    var logicalDpi = DisplayInformation.GetForCurrentView().LogicalDpi;

                    // file
                    var fileName = string.Format("mybank_check_{0}.png", Parameter.ResultResponse?.Document?.Id);
                    
                    using (var stream = new InMemoryRandomAccessStream())
                    {
                        var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, stream);
                        // Width and height come from the rendered bitmap's pixel size, which
                        // matches the pixel buffer even when display scaling makes it differ from
                        // the element's layout size.
                        encoder.SetPixelData(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Ignore,
                           (uint)renderBitmap.PixelWidth, (uint)renderBitmap.PixelHeight, logicalDpi, logicalDpi, bytes);
                        await encoder.FlushAsync();

                        // ReplaceExisting makes a repeated save of the same receipt overwrite the
                        // earlier file.
                        var file = await KnownFolders.SavedPictures.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

                        using (var fileStream = await file.OpenAsync(FileAccessMode.ReadWrite))
                        {
                            // Both streams are used from position 0, so the whole encoded PNG is
                            // copied into the file from its start.
                            await RandomAccessStream.CopyAndCloseAsync(stream.GetInputStreamAt(0), fileStream.GetOutputStreamAt(0));
                        }
                    }

                    await _messageDialogService.ShowMessage(LocalizeStrings.Get("Чек сохранен и доступен в галерее изображений."));

                    renderBitmap = null;
                    bytes = null;
                    fileName = null;
                }
            }
            catch (UnauthorizedAccessException)
            {
                await _messageDialogService.ShowMessage(LocalizeStrings.Get("Не удалось сохранить чек."));
            }
        }

        public async void AppBarButtonShareClick()
        {
            // The fields are checked here because the text later built in OnShareRequested comes
            // from them.
            if (!BillFields.IsEmpty())
                _sharingService.ShowShareUI();
        }

        private string BillListToString()
        {
            // The receipt text starts with a title line followed by one blank line.
            StringBuilder shareBill = new StringBuilder(LocalizeStrings.Get("ЧЕК ПО ОПЕРАЦИИ СБЕРБАНК ОНЛАЙН") + "\n\n");

            // GetType() equality matches only the exact type, not subclasses, and only the first
            // header is used.
            var header = BillFields.FirstOrDefault(field => field.GetType() == typeof(FieldBillHeader));
            if (header != null)
                shareBill.AppendFormat(header.Title.ToUpper() + "\n" + LocalizeStrings.Get("СТАТУС ОПЕРАЦИИ: УСПЕШНО") + "\n");

            // Detail lines keep their list order. Each line is the field's string form followed by
            // a newline.
            foreach (var field in BillFields.Where(field => field.GetType() == typeof(FieldBill) || field.GetType() == typeof(FieldEmpty)))
                shareBill.AppendFormat(field + "\n");

            // Trim drops the newline left after the last line.
            return shareBill.ToString().Trim();
        }

        public void OnShareRequested(DataRequest dataRequest)
        {
            var bill = BillListToString();
            // Sharing needs a title on the data package. A single space meets that without showing
            // visible text.
            dataRequest.Data.Properties.Title = " ";
            dataRequest.Data.SetText(bill);
        }
    }
}
