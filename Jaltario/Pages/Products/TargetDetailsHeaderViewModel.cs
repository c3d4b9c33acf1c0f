/*
 * Backs a target's header: it exposes the target's fields for binding and manages the target's
 * photo. The constructor starts an unawaited image load that fills ImageSource. A tap on the image
 * block either opens the picker at once, when there is no photo, or asks through a dialog whether
 * to replace or delete it. Replacing runs the picker with a 480x180 crop, then
 * GetImageFromStorage, then ChangeTargetImage. Each step is wrapped in AddTask, and its result is
 * checked for IsCanceled before ImageSource changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Api.Common.Managers;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.ViewModels;
using Windows.Foundation;

namespace Jaltario.Pages.Products
{
    public class TargetDetailsHeaderViewModel : Jaltario.ViewModels.PopupLoadingViewModel
    {
        private readonly ITargetsManager _targetsManager;
        private readonly IMessageDialogService _messageDialogService;
        private readonly ICapabilitiesService _capabilitiesService;
        private readonly IExtendedFilePickerService _extendedFilePickerService;
        private readonly Target _target;

        /// <summary>
        /// Width and height of the crop area passed to the picker as one Size.
        /// </summary>
        private const int TargetImageWidthRestriction = 480;
        private const int TargetImageHeightRestriction = 180;

        private string imageSource;

        public TargetDetailsHeaderViewModel(
            Target target,
            ITargetsManager targetsManager,
            IMessageDialogService messageDialogService,
            ICapabilitiesService capabilitiesService,
            IExtendedFilePickerService extendedFilePickerService
        )
        {
            _target = target;
            _targetsManager = targetsManager;
            _messageDialogService = messageDialogService;
            _capabilitiesService = capabilitiesService;
            _extendedFilePickerService = extendedFilePickerService;
            // LoadImage is async void, so the constructor returns before the image arrives, and
            // the view updates through ImageSource's change notification.
            LoadImage();
        }

        public string Icon
        {
            get { return _target.Icon; }
        }

        public int Percent
        {
            get { return _target.Percent; }
        }

        public string DateString
        {
            get { return _target.DateString; }
        }

        public Money Balance
        {
            get { return _target.Balance; }
        }

        public Money Amount
        {
            get { return _target.Amount; }
        }

        public string ImageSource
        {
            get { return imageSource; }
            set
            {
                // Ordinal comparison skips redundant notifications; setting null when already null
                // also notifies nothing.
                if (string.Equals(imageSource, value, StringComparison.Ordinal))
                    return;

                imageSource = value;
                NotifyOfPropertyChange(() => ImageSource);
            }
        }

        private async void LoadImage()
        {
            // With no target or no image, ImageSource stays null, which ImageBlockTapped reads as
            // "no photo yet".
            if (_target?.Image != null)
                ImageSource = await _targetsManager.GetTargetImage(_target);
        }

        public async void ImageBlockTapped()
        {
            // Without a photo there is nothing to edit or delete, so the dialog is skipped.
            if (ImageSource == null)
            {
                OpenFilePicker();
                return;
            }

            var dialogResult = await _messageDialogService.ShowDialog(
                LocalizeStrings.Get("Редактирование фотографии"),
                LocalizeStrings.Get("изменить"),
                LocalizeStrings.Get("удалить"));
            // Option1 replaces and Option2 deletes; any other result leaves everything as it is.
            switch (dialogResult)
            {
                case DialogResult.Option1:
                    OpenFilePicker();
                    break;
                case DialogResult.Option2:
                    await DeleteTargetPhoto();
                    break;
            }
        }

        private async void OpenFilePicker()
        {
            await _capabilitiesService.CheckCameraAccess();
            var newTarget = await AddTask(_extendedFilePickerService.OpenImageAndCrop(
                new Size(TargetImageWidthRestriction, TargetImageHeightRestriction)));
            // A cancelled picker or a null byte array returns without touching the current photo.
            if (newTarget.IsCanceled)
                return;

            var selectedFile = newTarget.Result;
            if (selectedFile == null)
                return;

            DemoService.CheckDemoMode();
            // This task is not awaited, so OpenFilePicker finishes while the upload continues.
            AddTask(GetImageFromStorage(selectedFile));
        }

        private async Task DeleteTargetPhoto()
        {
            var removeResult = await AddTask(_targetsManager.RemoveTargetImage(_target));
            // Only a completed true result clears the photo; false or cancellation keeps the
            // displayed image.
            if (removeResult.IsCanceled || !removeResult.Result)
                return;

            ImageSource = null;
        }

        private async Task GetImageFromStorage(byte[] selectedFile)
        {
            DemoService.CheckDemoMode();
            // AddTask supplies the token that ChangeTargetImage checks before and after the edit.
            var changeResult = await AddTask(token => ChangeTargetImage(selectedFile, token));
            if (changeResult.IsCanceled || changeResult.Result == null)
                return;

            ImageSource = changeResult.Result;
            // The event's category parameter is the target's type as text.
            AnalyticsManager.WithParam("Goal Category", _target?.Type.Value.ToString()).SendEvent("Goals Photo Added");
        }

        private async Task<string> ChangeTargetImage(byte[] imageBytes, CancellationToken token)
        {
            // Checked before the network call so that a cancelled task sends no edit.
            if (token.IsCancellationRequested)
                return null;

            // The target's current name, comment, date and amount are sent unchanged alongside the
            // new image bytes.
            var result = await _targetsManager.TargetEditAsync(
                _target.Id,
                _target.Name,
                _target.Comment,
                (DateTimeOffset) _target.Date.Value,
                _target.Amount.Amount.ToString(),
                imageBytes);

            // A null result means the edit was cancelled or rejected, and the caller then keeps
            // the displayed photo and sends no event.
            if (token.IsCancellationRequested || !result)
                return null;

            // Runs only after a successful edit; the returned string becomes ImageSource.
            return await _targetsManager.UpdateTargetImage(_target, imageBytes);
        }
    }
}
