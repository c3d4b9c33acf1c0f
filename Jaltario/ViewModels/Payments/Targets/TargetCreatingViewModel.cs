/*
 * Runs a form that either creates a new goal (target) or edits an existing one, choosing the mode
 * in OnInitialize by whether the passed Parameter has an Id. Name, Comment, Amount and Date each
 * raise NextButtonEnabled, so the view re-checks whether saving is allowed on every edit. Picking
 * or deleting a photo updates ImageSource and the _imageBytes, _imageGuid, _needDeletePhoto and
 * _photoEdited fields, which the save paths read later. NextButtonClick hands CreateTarget or
 * EditTarget to AddTask; both validate with CheckData, call the targets manager and then navigate
 * away. Parameter must be assigned before OnInitialize runs, because it is read there and in
 * several computed properties.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Newtonsoft.Json;
using Jaltario.Api.Common.Managers;
using Jaltario.Api.Requests;
using Jaltario.Common;
using Jaltario.Common.Json_Converters;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.ExtensionServices;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Models;
using Jaltario.DepositOpening;
using Jaltario.GeneralGroups;
using Utils;
using Windows.Storage;
using Jaltario.Common.Interfaces;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Payments.Targets
{
    [DemoMarker(false)]
    public class TargetCreatingViewModel : PopupLoadingViewModel
    {
        private readonly IImageManager _imageManager;
        private readonly ITargetsManager _targetsManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IExtendedFilePickerService _extendedFilePickerService;
        private readonly ICapabilitiesService _capabilitiesService;
        private readonly IDepositOpeningManager _depositOpeningManager;
        private readonly IGeneralGroupsStatisticsManager _generalGroupsStatisticsManager;
        /// <summary>
        /// Create or Edit. It is set in OnInitialize and selects both IsTargetEdit and which rule
        /// NextButtonEnabled applies.
        /// </summary>
        private TargetManipulationType _manipulationType;
        

        /// <summary>
        /// The goal being created or edited. After a successful create it is replaced by the goal
        /// the server returns.
        /// </summary>
        private Target _parameter;
        private string _name;
        private string _comment;
        /// <summary>
        /// True once a photo was picked or deleted. In edit mode this counts as a change even when
        /// every text field still matches the original.
        /// </summary>
        private bool _photoEdited;
        private string _amount;
        private DateTimeOffset _date;
	    private bool _isDepositTermsShowing;
        private string _imageSource;
        /// <summary>
        /// Bytes of the newly picked, cropped image. Null when nothing was picked or after a
        /// deletion, and then no image bytes are sent on save.
        /// </summary>
        private byte[] _imageBytes;
        /// <summary>
        /// Key generated on each pick. It stores the image in the image manager and is passed again
        /// when the goal image is updated or removed.
        /// </summary>
        private string _imageGuid;
        /// <summary>
        /// Set by deletion and cleared by a new pick, so only the latest choice decides whether
        /// EditTarget removes the server image.
        /// </summary>
        private bool _needDeletePhoto;
        /// <summary>
        /// Passed together with the height below as the crop size requested from the picker.
        /// </summary>
        private const int TargetImageWidthRestriction = 480;
        private const int TargetImageHeightRestriction = 180;

        public TargetManipulationType ManipulationType
        {
            get { return _manipulationType; }
            set
            {
                if (_manipulationType == value) 
                    return;
                _manipulationType = value;
                // IsTargetEdit is derived from this value, and NextButtonEnabled switches to its
                // change-tracking rule in edit mode, so both must be re-raised.
                NotifyOfPropertyChange(() => IsTargetEdit);
                NotifyOfPropertyChange("NextButtonEnabled");
                NotifyOfPropertyChange("ManipulationType");
            }
        }

        public bool IsTargetTypeOther => Parameter.Type.Value == TargetType.Other;

        public Target Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value)) 
                    return;
                _parameter = value;
                // Every property computed from Parameter is raised here, because none of them has
                // its own backing field.
                NotifyOfPropertyChange("IsTargetTypeOther");
                NotifyOfPropertyChange("NextButtonEnabled");
                NotifyOfPropertyChange(() => TargetName);
                NotifyOfPropertyChange(() => TargetCategoryName);
                NotifyOfPropertyChange("Parameter");
            }
        }

        /// <summary>
        /// Uppercased display form of the goal's stored name, separate from the editable Name
        /// field.
        /// </summary>
        public string TargetName => Parameter.Name.ToUpper();
        
        public string TargetCategoryName => Parameter.CategoryName.ToLower();

        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value)) 
                    return;
                _name = value;
                NotifyOfPropertyChange("NextButtonEnabled");
                NotifyOfPropertyChange("Name");
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (string.Equals(_comment, value)) 
                    return;
                _comment = value;
                NotifyOfPropertyChange("NextButtonEnabled");
                NotifyOfPropertyChange("Comment");
            }
        }

        public string Amount
        {
            get { return _amount; }
            set
            {
                if (string.Equals(_amount, value)) 
                    return;
                _amount = value;
                NotifyOfPropertyChange("AmountDouble");
                NotifyOfPropertyChange("NextButtonEnabled");
                NotifyOfPropertyChange("Amount");
            }
        }

        /// <summary>
        /// Parses with double.TryParse in the current culture. Empty or unparseable text yields 0,
        /// so "abc" gives 0 and fails the &gt; 0 check in NextButtonEnabled.
        /// </summary>
        private double AmountDouble
        {
            get
            {
                double amountDouble;
                double.TryParse(Amount, out amountDouble);
                return amountDouble;
            }
        }

        public DateTimeOffset Date
        {
            get { return _date; }
            set
            {
                if (Equals(_date, value)) 
                    return;
                _date = value;
                NotifyOfPropertyChange("NextButtonEnabled");
                NotifyOfPropertyChange("Date");
            }
        }

        public bool IsTargetEdit => ManipulationType == TargetManipulationType.Edit;
	    
		#region DepositTermsProperties
        public bool IsDepositTermsShowing
        {
            get { return _isDepositTermsShowing; }
            set
            {
                if (_isDepositTermsShowing == value) 
                    return;
                _isDepositTermsShowing = value;
                NotifyOfPropertyChange("IsDepositTermsShowing");
            }
        }
		#endregion
        
        public string ImageSource
        {
            get 
            { 
                return _imageSource; 
            }
            set
            {
                if (string.Equals(_imageSource, value)) 
                    return;
                _imageSource = value;
                NotifyOfPropertyChange("ImageSource");
            }
        }

        public bool NextButtonEnabled
        {
            get
            {
                var isCorrectAmount = !String.IsNullOrEmpty(Amount) && AmountDouble > 0; 
                // Date.Date is midnight of the chosen day, so today compares below DateTime.Now
                // and is rejected; only tomorrow or later passes. A name is required only for
                // goals of type Other.
                var isCorrectData = Date.Date > DateTime.Now && isCorrectAmount && (!String.IsNullOrEmpty(Name) || !IsTargetTypeOther);
                if (IsTargetEdit)
                {
                    // Edit mode also needs a difference from the stored goal. For example, an
                    // original amount of 1000 and the text "1000" give |1000 - 1000| = 0, so with
                    // the same date, comment, name and photo the button stays disabled.
                    bool anyChanges =
                        Math.Abs(AmountDouble - Parameter.Amount.Amount) > 0
                        || Date.Date != Parameter.Date.Value
                        || Comment != Parameter.Comment
                        || Name != Parameter.Name
                        || _photoEdited;
                    return isCorrectData && anyChanges; 
                }
                return isCorrectData;
            }
        }

        public TargetCreatingViewModel(IImageManager imageManager, ITargetsManager targetsManager,
            IStatusMessageService statusMessageService, IMessageDialogService messageDialogService,
            IExtendedFilePickerService extendedFilePickerService, ICapabilitiesService capabilitiesService,
            IDepositOpeningManager depositOpeningManager, IGeneralGroupsStatisticsManager generalGroupsStatisticsManager)
        {
            _imageManager = imageManager;
            _targetsManager = targetsManager;
            _statusMessageService = statusMessageService;
            _messageDialogService = messageDialogService;
            _extendedFilePickerService = extendedFilePickerService;
            _capabilitiesService = capabilitiesService;
            _depositOpeningManager = depositOpeningManager;
            _generalGroupsStatisticsManager = generalGroupsStatisticsManager;
            // Defaults to now, which NextButtonEnabled treats as invalid until the user picks a
            // later day.
            Date = DateTime.Now;
        }

        /// <summary>
        /// A null or empty Parameter.Id means a new goal. Otherwise the fields are prefilled from
        /// the goal, so edit mode starts with no changes and the next button disabled.
        /// </summary>
        protected override async void OnInitialize()
        {
            base.OnInitialize();
            if (String.IsNullOrEmpty(Parameter.Id))
            {
                SendAnalyticsMessage("Goals New Settings Show", true);
                ManipulationType = TargetManipulationType.Create;
            }
            else
            {
                ManipulationType = TargetManipulationType.Edit;
                Name = Parameter.Name;
                Comment = Parameter.Comment; 
                Amount = Parameter.Amount.Amount.ToString();
                Date = Parameter.Date.Value;
                if (Parameter.Image != null)
                {
                    // The existing image is fetched only for display. _imageBytes stays null, so
                    // an untouched photo is not uploaded again on save.
                    ImageSource = await _targetsManager.GetTargetImage(Parameter);                        
                }
            }
        }

        /// <summary>
        /// With no image shown, the picker opens directly. Otherwise a two-button dialog offers
        /// replace or delete, and any other result leaves the image as it is.
        /// </summary>
        public async void ImageBlockTapped()
        {
            DemoService.CheckDemoMode();
            if (ImageSource == null)
            {
                OpenFilePicker();
            }
            else
            {
                var message = LocalizeStrings.Get("Редактирование фотографии");
                var result = await _messageDialogService.ShowDialog(message, LocalizeStrings.Get("изменить"),
                    LocalizeStrings.Get("удалить"));
                switch (result)
                {
                    case DialogResult.OkButton1:
                        OpenFilePicker();
                        break;
                    case DialogResult.OkButton2:
                        DeleteTargetPhoto();
                        break;
                }
            }
        }

        private async void OpenFilePicker()
        {
            await _capabilitiesService.CheckCameraAccess();
            // AddTask wraps the picker call. A cancelled task returns before Result is read, and a
            // null result means nothing was chosen.
            var taskCancellable = await AddTask(_extendedFilePickerService.OpenImageAndCrop(new Windows.Foundation.Size(TargetImageWidthRestriction, TargetImageHeightRestriction)));
            if (taskCancellable.IsCanceled) return;

            var selectedFile = taskCancellable.Result;
            if (selectedFile != null)
                AddTask(GetImageFromStorage(selectedFile));
        }

        /// <summary>
        /// The chosen save method is handed to AddTask as a delegate that takes a
        /// CancellationToken, which each method checks after its awaits.
        /// </summary>
        public async void NextButtonClick()
        {
            if (IsTargetEdit)
            {
                await AddTask(EditTarget);
            }
            else
            {
                await AddTask(CreateTarget);
            }
        }

        /// <summary>
        /// Clears the local image and marks the photo for server removal on the next edit save. In
        /// create mode the cleared bytes simply mean no image is sent.
        /// </summary>
        private void DeleteTargetPhoto()
        {
            _imageBytes = null;
            ImageSource = null;
            _needDeletePhoto = true;
            _photoEdited = true;
            NotifyOfPropertyChange(@"NextButtonEnabled");
        }

        /// <summary>
        /// Stores the picked bytes under a fresh GUID and shows the string the image manager
        /// returns. Clearing _needDeletePhoto means a pick after a delete replaces the image
        /// instead of removing it.
        /// </summary>
        private async Task GetImageFromStorage(byte[] selectedFile)
        {
            _imageBytes = selectedFile;
            _imageGuid = Guid.NewGuid().ToString();

            string photoData = await _imageManager.Set(_imageGuid, _imageBytes);
            ImageSource = photoData;
            _needDeletePhoto = false;
            _photoEdited = true;
            NotifyOfPropertyChange(@"NextButtonEnabled");
            SendAnalyticsMessage("Goals Photo Added", true);
        }

        /// <summary>
        /// Runs before any server call and reports the first failing check through the status
        /// message service, in this order: empty name, name symbols, comment symbols, zero amount.
        /// The name checks apply only to goals of type Other, and the amount is parsed with
        /// ParseDisplay rather than AmountDouble.
        /// </summary>
        private bool CheckData()
        {
            if (IsTargetTypeOther)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    _statusMessageService.SetDataToShow(LocalizeStrings.Get("Заполните название."));
                    return false;
                }

                var name = Name;
                // Works on a local copy, so whatever the helper does through its ref parameter
                // does not reach the bound property. A non-null result is the message to show.
                var message1 = Helpers.CheckUnavailableSymbols(ref name, LocalizeStrings.Get("Название"));
                if (message1 != null)
                {
                    _statusMessageService.SetDataToShow(message1);
                    return false;
                }
            }

            var comment = Comment;
            var message2 = Helpers.CheckUnavailableSymbols(ref comment, LocalizeStrings.Get("Комментарий"));
            if (message2 != null)
            {
                _statusMessageService.SetDataToShow(message2);
                return false;
            }

            var amount = Amount.ParseDisplay();
            if (amount.Equals(0))
            {
                _statusMessageService.SetDataToShow(LocalizeStrings.Get("Пожалуйста укажите сумму"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the new goal to the server, then loads the deposit list and opens the account
        /// terms screen with the first unlimited deposit, or null if none is unlimited.
        /// Cancellation or a null result after either await stops before navigation.
        /// </summary>
        private async Task CreateTarget(CancellationToken token)
        {
            SendAnalyticsMessage("Goals New Next Click", true);
            if (!CheckData())
            {
                SendAnalyticsMessage("Goals New Creation Failed");
                return;
            }
            // The raw Amount text is passed here, not its parsed value.
            var createdTarget = await _targetsManager.TargetCreateAsync(Parameter.Type.Value, Name, Comment, Date, Amount, false, "", _imageBytes);
            if (token.IsCancellationRequested || createdTarget == null)
            {
                SendAnalyticsMessage("Goals New Creation Failed");
                return;
            }
            // Replacing Parameter raises its dependent notifications and hands the server's goal,
            // not the draft, to the terms screen.
            Parameter = createdTarget;
            var deposits = await _depositOpeningManager.GetDepositsList();
            if (token.IsCancellationRequested || deposits == null)
                return;
            var vmParam = new AccountTermsViewModelParameter
            {
                ManipulationType = TargetManipulationType.Create,
                Deposit = deposits.FirstOrDefault(deposit => deposit.Unlimited),
                Target = Parameter
            };
            NavigationService.NavigateToViewModel<AccountTermsViewModel>(vmParam);
        }

        /// <summary>
        /// Removes the server image first when deletion was chosen, then saves the text fields,
        /// uploads any newly picked image, refreshes the goals list, records the action and returns
        /// to the menu. A failed edit call returns before all of these later steps.
        /// </summary>
        private async Task EditTarget(CancellationToken token)
        {
            if (!CheckData())
                return;
            if (_needDeletePhoto)
            {
                var success = await _targetsManager.RemoveTargetImage(Parameter, _imageGuid);
                if (token.IsCancellationRequested && !success) return;
            }
            bool isSuccess = await _targetsManager.TargetEditAsync(Parameter.Id, Name, Comment, Date, Amount, _imageBytes);
            if (!isSuccess)
                return;
            // Runs only when a photo was picked in this session, since _imageBytes is null
            // otherwise.
            if (_imageBytes != null)
                await _targetsManager.UpdateTargetImage(Parameter, _imageBytes, _imageGuid);
            // Refreshes the stored goals list only after every server change above has finished.
            await _targetsManager.UpdateTargetsList();
            _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.GoalsAction, Parameter);
            var message = LocalizeStrings.Get("Цель успешно отредактирована");
            await _statusMessageService.SetDataToShowAsync(message);
            SendAnalyticsMessage("Goals Edited", true);
            NavigationService.NavigateToMenuViewModel();
        }

        /// <summary>
        /// With withCategoryName set, the goal's Type value is attached as the Goal Category
        /// parameter, so Parameter must already be set. An empty action sends nothing.
        /// </summary>
        private void SendAnalyticsMessage(string action, bool withCategoryName = false)
        {
            if (string.IsNullOrEmpty(action))
                return;
            if (withCategoryName)
                AnalyticsManager.WithParam("Goal Category", Parameter.Type.Value.ToString()).SendEvent(action);
            else
                AnalyticsManager.SendEvent(action);
        }
    }
}
