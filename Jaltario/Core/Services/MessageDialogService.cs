/*
 * Shows platform message dialogs and reports which button was pressed. Every overload ends in
 * Show, which builds a dialog with one or two buttons and turns the chosen command's id into a
 * DialogResult.
 */
using System;
using System.Threading.Tasks;
using Jaltario.Core.Interfaces;
using Windows.UI.Popups;

namespace Jaltario.Core.Services
{
    /// <summary>
    /// Системные окна сообщений. The first command is the left button, the second the right one;
    /// closing the window without a choice gives DialogResult.None.
    /// </summary>
    public class MessageDialogService : IMessageDialogService
    {
        private const string DefaultActionLabel = "ОК";

        /// <summary>
        /// The title is empty and the button shows the default label.
        /// </summary>
        public Task<DialogResult> ShowMessage(string message)
        {
            return ShowMessage(message, string.Empty);
        }

        public Task<DialogResult> ShowMessage(string message, string title)
        {
            return ShowMessage(message, title, DefaultActionLabel);
        }

        public Task<DialogResult> ShowMessage(string message, string title, string actionLable)
        {
            return Show(message, title, actionLable, null);
        }

        public Task<DialogResult> ShowDialog(string message, string leftActionLabel, string rightActionLabel)
        {
            return ShowDialog(message, string.Empty, leftActionLabel, rightActionLabel);
        }

        public Task<DialogResult> ShowDialog(string message, string title, string leftActionLabel, string rightActionLabel)
        {
            return Show(message, title, leftActionLabel, rightActionLabel);
        }

        private static async Task<DialogResult> Show(string message, string title, string leftActionLabel, string rightActionLabel)
        {
            var dialog = new MessageDialog(message ?? string.Empty, title ?? string.Empty);
            // Each command carries its DialogResult as its id, which is how the pressed button is
            // recognised afterwards.
            dialog.Commands.Add(new UICommand(leftActionLabel, null, DialogResult.Left));
            // A null right label gives a single-button dialog, which is how the ShowMessage
            // overloads get one button.
            if (rightActionLabel != null)
            {
                dialog.Commands.Add(new UICommand(rightActionLabel, null, DialogResult.Right));
                // Escape invokes the right command, so it is reported as Right.
                dialog.CancelCommandIndex = 1;
            }

            dialog.DefaultCommandIndex = 0;

            var command = await dialog.ShowAsync();
            // A null command, or one whose id is not a DialogResult, gives None.
            return command?.Id is DialogResult ? (DialogResult)command.Id : DialogResult.None;
        }
    }
}
