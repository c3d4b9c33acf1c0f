/*
 * Shows the delivery progress of a card. When Info changes, the control either switches to the
 * error state or uses the delivery details to fill an info button block and a recommendations
 * text, then picks a visual state from the status code. SetupDeliveryView runs these steps in
 * order because the info button result decides whether empty recommendations are hidden. Two click
 * handlers re-raise their events to subscribers of OfficeClick and CallToBankClick, and a small
 * step control holding Number and Title strings sits alongside.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Jaltario.Common.Models;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.Common.Utils;
using Caliburn.Micro;

namespace Jaltario.Pages.Products
{
    public sealed partial class DeliveryControl : UserControl
    {
        /// <summary>
        /// Registered with a change callback, so each change of Info rebuilds the view; the default
        /// value is null.
        /// </summary>
        public static readonly DependencyProperty InfoProperty =
            DependencyProperty.Register("Info", typeof(DeliveryData), typeof(DeliveryControl), new PropertyMetadata(null, OnInfoChanged));

        public DeliveryControl()
        {
            InitializeComponent();
        }

        public DeliveryData Info
        {
            get { return (DeliveryData)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        /// <summary>
        /// PropertyMetadata needs a static callback, so this one forwards the new value to the
        /// instance overload on the owning control.
        /// </summary>
        private static void OnInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((DeliveryControl)d).OnInfoChanged((DeliveryData)eventArgs.NewValue);
        }

        private void OnInfoChanged(DeliveryData newValue)
        {
            // A null Info and an Info without DeliveryDetails are handled alike: the warning title
            // is set, the Error state is shown and nothing else is touched.
            if (newValue?.DeliveryDetails == null)
            {
                WarningStep.Title = LocalizeStrings.Get("Информация временно недоступна");
                VisualStateManager.GoToState(this, DeliveryStates.Error.ToString(), true);
            }
            else
            {
                SetupDeliveryView(newValue.DeliveryDetails);
            }
        }

        private void SetupDeliveryView(DetailInfoDeliveryCardResponse details)
        {
            // A missing CardStatus yields 0 as the status code, and that value flows into both
            // setup calls below.
            var status = details.CardStatus?.Code.Value ?? 0;
            // Must run before the recommendations step, since its returned flag decides whether
            // empty recommendations are collapsed.
            var haveContentInInfoButton = SetupContentToInfoButton(status, details.CardReadyDate, details.OfficeAddress);

            SetupRecomendations(haveContentInInfoButton, details.Recomendations);
            SetupVisualState(status, details.CardStatus?.StatusDescription, details.OfficeAddress);
        }

        private bool SetupContentToInfoButton(DeliveryStatusCode status, Core.DateTimeHolder cardReadyDate, string officeAddress)
        {
            // The button is hidden only when there is no ready date to show (date absent, or card
            // already ready) and no office address. For example, DeliveryReady with an empty
            // address collapses it and returns false.
            if (cardReadyDate == null || status == DeliveryStatusCode.DeliveryReady)
            {
                if (string.IsNullOrEmpty(officeAddress))
                {
                    InfoButton.Visibility = Visibility.Collapsed;
                    return false;
                }
            }

            InfoButton.Visibility = Visibility.Visible;

            // The ready date is printed only while the card is not yet ready; a date with status
            // Manufactured appears as day, full month name and year.
            if (cardReadyDate != null && status != DeliveryStatusCode.DeliveryReady)
            {
                ReadyDate.Text = cardReadyDate.Value.ToString("dd MMMM yyyy");
            }
            else
            {
                ReadyDate.Text = string.Empty;
            }

            // если есть адрес, то отобразить текст и карту
            if (!string.IsNullOrEmpty(officeAddress))
            {
                OfficeText.Text = LocalizeStrings.Get("в отделении по адресу:");
                OfficeAddress.Text = officeAddress;

                // отображение карты
                var mapImageField = new FieldMapImage(officeAddress);
                MapImage.Content = mapImageField;
            }
            else
            {
                OfficeText.Text = string.Empty;
                OfficeAddress.Text = string.Empty;
            }

            return true;
        }

        private void SetupRecomendations(bool isInfoShow, string recomendations)
        {
            recomendations = recomendations ?? string.Empty;

            Recomendations.Text = recomendations;
            // Hidden only when the info button is shown and the text is empty; with the button
            // collapsed, the block stays visible even if empty.
            Recomendations.Visibility = isInfoShow && string.IsNullOrEmpty(recomendations) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void SetupVisualState(DeliveryStatusCode status, string statusDescription, string officeAddress)
        {
            switch (status)
            {
                case DeliveryStatusCode.Manufactured:
                    VisualStateManager.GoToState(this, DeliveryStates.Manufactured.ToString(), true);
                    break;
                case DeliveryStatusCode.DeliveryToOffice:
                    VisualStateManager.GoToState(this, DeliveryStates.DeliveryToOffice.ToString(), true);
                    break;
                case DeliveryStatusCode.DeliveryReady:
                    VisualStateManager.GoToState(this, DeliveryStates.CardReady.ToString(), true);
                    // The map is made visible only in the ready state with an address; the other
                    // branches leave its visibility as it was.
                    if (!string.IsNullOrEmpty(officeAddress))
                    {
                        MapImage.Visibility = Visibility.Visible;
                    }
                    break;
                case DeliveryStatusCode.ContactWithBank:
                    WarningStep.Title = LocalizeStrings.Get("Обратитесь в банк");
                    VisualStateManager.GoToState(this, DeliveryStates.ContactWithBank.ToString(), true);
                    break;
                default:
                    // Unknown codes show the status description when one is present, otherwise the
                    // localized unavailable text.
                    WarningStep.Title = statusDescription ?? LocalizeStrings.Get("Информация временно недоступна");
                    VisualStateManager.GoToState(this, DeliveryStates.Error.ToString(), true);
                    break;
            }
        }

        public event EventHandler<RoutedEventArgs> OfficeClick;
        private void GoToOfficeClick(object sender, RoutedEventArgs e)
        {
            // Re-raised with the original sender and arguments; nothing happens when no handler is
            // attached.
            OfficeClick?.Invoke(sender, e);
        }

        public event EventHandler<RoutedEventArgs> CallToBankClick;
        private void CallToBank(object sender, RoutedEventArgs e)
        {
            CallToBankClick?.Invoke(sender, e);
        }
    }

    /// <summary>
    /// Content control carrying a step Number and Title as bindable strings, both defaulting to
    /// empty.
    /// </summary>
    public class DeliveryStepItem : ContentControl
    {
        public static readonly DependencyProperty NumberProperty =
            DependencyProperty.Register("Number", typeof(string), typeof(DeliveryStepItem), new PropertyMetadata(""));

        public string Number
        {
            get { return (string)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(DeliveryStepItem), new PropertyMetadata(""));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
