/*
 * Drives the amount entry for a transfer between two of the user's resources. It holds a buy
 * (destination) money field, a sell (charge-off) money field and an ExactAmount field that says
 * which of the two is fixed. SumValue is the one amount the user edits; it is copied into the
 * exact money field and the other field is cleared. Resource selections set the currencies of the
 * two money fields and, together with autocompletion, decide whether State is one-currency or
 * multi-currency. BuyAmount and SellAmount must be assigned before ExactAmount, SumValue or the
 * resource callbacks are used, because each of those dereferences both money fields.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldInternalPayment : FieldViewModel
    {
        /// <summary>
        /// Vertical offset applied to the window frame while suggestions are shown: GotFocus moves
        /// the frame up by this amount and LostFocus puts it back at 0.
        /// </summary>
        private const int _autoSuggestionConstTranslate = 200;

        private readonly IResourcesManager _resourcesManager;

        private ResourceValueItemViewModel _fromResource;
        private ResourceValueItemViewModel _toResource;

        private FieldInternalPaymentState _state;
        private FieldMoney _buyAmount;
        private FieldMoney _sellAmount;
        private FieldViewModel _exactAmount;
        private string _sumValue;

        private Visibility _autocompletionVisible = Visibility.Collapsed;

        /// <summary>
        /// Stays true while amount suggestions exist; it forces the one-currency state and lets
        /// focus open the suggestion list.
        /// </summary>
        private bool _autocompletionEnable = false;

        private List<DebtDetailItemModel> _amountAutocompletionItems;

        public FieldInternalPaymentState State
        {
            get { return _state; }
            set
            {
                if (_state == value) return;
                _state = value;
                NotifyOfPropertyChange(() => State);
            }
        }

        public FieldMoney BuyAmount
        {
            get { return _buyAmount; }
            set
            {
                if (Equals(_buyAmount, value)) return;
                _buyAmount = value;
                NotifyOfPropertyChange(() => BuyAmount);
            }
        }

        public FieldMoney SellAmount
        {
            get { return _sellAmount; }
            set
            {
                if (Equals(_sellAmount, value)) return;
                _sellAmount = value;
                NotifyOfPropertyChange(() => SellAmount);
            }
        }

        public FieldViewModel ExactAmount
        {
            get { return _exactAmount; }
            set
            {
                if (Equals(_exactAmount, value)) return;
                _exactAmount = value;
                NotifyOfPropertyChange(() => ExactAmount);
                // Applies the new mode: destination-exact leaves only BuyAmount editable and
                // charge-off-exact leaves only SellAmount editable. Any other value falls back to
                // destination-exact and rewrites ExactAmount.Value to match.
                if (_exactAmount.Value == ExactAmountType.DestinationFieldExact.ToString())
                {
                    BuyAmount.Editable = true;
                    SellAmount.Editable = false;
                }
                else if (_exactAmount.Value == ExactAmountType.ChargeOffFieldExact.ToString())
                {
                    BuyAmount.Editable = false;
                    SellAmount.Editable = true;
                }
                else
                {
                    BuyAmount.Editable = true;
                    SellAmount.Editable = false;
                    ExactAmount.Value = ExactAmountType.DestinationFieldExact.ToString();
                }

            }
        }

        public string SumValue
        {
            get { return _sumValue; }
            set
            {
                if (string.Equals(_sumValue, value)) return;
                // The money fields are updated before the new value is stored, so
                // UpdateAmountFields works with the incoming amount rather than the old one.
                UpdateAmountFields(value);
                _sumValue = value;
                NotifyOfPropertyChange(() => SumValue);
            }
        }

        /// <summary>
        /// Copies the amount into the exact field and empties the other one. For example, with
        /// ChargeOffFieldExact and "150", SellAmount becomes "150" and BuyAmount becomes "". If
        /// ExactAmount holds any other value, neither field changes.
        /// </summary>
        private void UpdateAmountFields(string value)
        {
            if (ExactAmount.Value == ExactAmountType.DestinationFieldExact.ToString())
            {
                BuyAmount.Value = value;
                SellAmount.Value = "";
            }
            else if (ExactAmount.Value == ExactAmountType.ChargeOffFieldExact.ToString())
            {
                SellAmount.Value = value;
                BuyAmount.Value = "";
            }
        }

        public Visibility AutocompletionVisible
        {
            get { return _autocompletionVisible; }
            set
            {
                if (_autocompletionVisible == value) return;
                _autocompletionVisible = value;
                NotifyOfPropertyChange(() => AutocompletionVisible);
            }
        }

        public List<DebtDetailItemModel> AmountAutocompletionItems
        {
            get { return _amountAutocompletionItems; }
            set
            {
                // Assigning the same list instance is ignored; any other assignment rebuilds the
                // copy and recomputes State.
                if (Equals(_amountAutocompletionItems, value)) return;
                if (value != null && value.Count > 0)
                {
                    _autocompletionEnable = true;
                    // Copies the items; only items whose Value is a Money can be picked, and the
                    // rest are drawn in the gray resource color.
                    _amountAutocompletionItems = value.Select(x => new DebtDetailItemModel
                    {
                        Title = x.Title,
                        Value = x.Value,
                        IsEnabled = x.Value is Money
                    }).ToList();
                    NotifyOfPropertyChange(() => AmountAutocompletionItems);
                    foreach (var item in _amountAutocompletionItems)
                    {
                        item.Brush = item.IsEnabled ? Colors.Black.ToString() : _resourcesManager.SbGrayColor0;
                    }
                    // Only the first suggestion, and only when it holds Money, prefills the
                    // amount.
                    if (_amountAutocompletionItems[0].IsEnabled)
                    {
                        SumValue = ((Money)_amountAutocompletionItems[0].Value).Amount.ToDisplayString();
                    }
                }
                else
                {
                    _amountAutocompletionItems = null;
                    NotifyOfPropertyChange(()=> AmountAutocompletionItems);
                    _autocompletionEnable = false;
                }
                // Runs on both branches, so clearing the suggestions lets State be recomputed from
                // the currencies.
                UpdateFieldState();
            }
        }

        public FieldInternalPayment(IResourcesManager resourcesManager)
        {
            _resourcesManager = resourcesManager;
            Title = LocalizeStrings.Get("Сумма");
            Visible = true;
        }

        /// <summary>
        /// Pulls the exact money field's current text into SumValue, which in turn clears the field
        /// that is not exact.
        /// </summary>
        public void UpdateSumValue()
        {
            if (ExactAmount.Value == ExactAmountType.DestinationFieldExact.ToString())
            {
                SumValue = BuyAmount?.Value;
            }
            else if (ExactAmount.Value == ExactAmountType.ChargeOffFieldExact.ToString())
            {
                SumValue = SellAmount?.Value;
            }
        }

        public void SetFromResourceField(FieldResource value)
        {
            if (value == null) return;
            // Replaces any listener the resource field already had; a null field is ignored.
            value.ResourceChangedListener = FromResourceChanged;
        }

        public void SetToResourceField(FieldResource value)
        {
            if (value == null) return;
            value.ResourceChangedListener = ToResourceChanged;
        }

        public void FromResourceChanged(ResourceValueItemViewModel selectedResource)
        {
            if (selectedResource == null) return;
            _fromResource = selectedResource;
            // The source resource sets the charge-off currency, and the destination resource sets
            // the buy currency.
            SellAmount.SetCurrency(_fromResource.Currency);
            UpdateFieldState();
        }

        public void ToResourceChanged(ResourceValueItemViewModel selectedResource)
        {
            if (selectedResource == null) return;
            _toResource = selectedResource;
            BuyAmount.SetCurrency(_toResource.Currency);
            UpdateFieldState();
        }

        /// <summary>
        /// When autocompletion is on, State is always one-currency. Otherwise State stays unchanged
        /// until both currencies and both resources are known. Then one-currency is chosen when the
        /// currencies match, or when money goes into an account or target from something that is
        /// neither (&amp;&amp; binds before ||). For example, a RUB card to a USD account gives
        /// OneCurrency, while a USD account to a RUB card gives MultiCurrency.
        /// </summary>
        private void UpdateFieldState()
        {
            if (_autocompletionEnable)
            {
                State = FieldInternalPaymentState.OneCurrency;
            }
            else if (!string.IsNullOrEmpty((SellAmount?.CurrencyPostfix)))
            {
                if (!string.IsNullOrEmpty(BuyAmount?.CurrencyPostfix) && _fromResource != null && _toResource != null)
                {
                    if (IsAccount(_toResource.Product) && !IsAccount(_fromResource.Product) || SellAmount.CurrencyPostfix.Equals(BuyAmount.CurrencyPostfix))
                    {
                        State = FieldInternalPaymentState.OneCurrency;
                    }
                    else
                    {
                        State = FieldInternalPaymentState.MultiCurrency;
                    }
                }
            }
        }

        private bool IsAccount(IProduct product)
        {
            // A Target counts as an account here.
            return (product is Account) || (product is Target);
        }

        /// <summary>
        /// In one-currency mode the destination amount is always the exact one; otherwise whichever
        /// money field is editable is exact. The current SumValue is then routed again into that
        /// field.
        /// </summary>
        private void UpdateExactAmountValue()
        {
            if (State == FieldInternalPaymentState.OneCurrency)
            {
                ExactAmount.Value = ExactAmountType.DestinationFieldExact.ToString();
            }
            else
            {
                ExactAmount.Value = BuyAmount.Editable ? ExactAmountType.DestinationFieldExact.ToString() : ExactAmountType.ChargeOffFieldExact.ToString();
            }
            UpdateAmountFields(SumValue);
        }
        /// <summary>
        /// Вызывается из контроллера при изменении состояния switch'а
        /// </summary>
        public void FromCurrencyClick()
        {
            // Editability is set first because UpdateExactAmountValue reads BuyAmount.Editable to
            // decide which field is exact.
            SellAmount.Editable = true;
            BuyAmount.Editable = false;
            UpdateExactAmountValue();
        }
        /// <summary>
        /// вызывается из котроллера при изменении состояния switch'а
        /// </summary>
        public void ToCurrencyClick()
        {
            SellAmount.Editable = false;
            BuyAmount.Editable = true;
            UpdateExactAmountValue();
        }

        public void SuggestionItemChosen(DebtDetailItemModel value)
        {
            // A disabled (non-Money) suggestion is ignored, and the list stays open.
            if (value.IsEnabled)
            {
                AutocompletionVisible = Visibility.Collapsed;
                SumValue = ((Money)value.Value).Amount.ToDisplayString();
            }
        }

        public void GotFocus()
        {
            if (_autocompletionEnable)
            {
                AutocompletionVisible = Visibility.Visible;
                // Expects the window content to be a Frame; the whole page moves up while the
                // suggestions are shown.
                var frame = Window.Current.Content as Frame;
                frame.RenderTransform = new TranslateTransform
                {
                    Y = -_autoSuggestionConstTranslate
                };
            }
        }

        public void LostFocus()
        {
            if (_autocompletionEnable)
            {
                AutocompletionVisible = Visibility.Collapsed;
                var frame = Window.Current.Content as Frame;
                frame.RenderTransform = new TranslateTransform
                {
                    Y = 0
                };
            }
        }

        /// <summary>
        /// Only the exact money field is validated, always with true; if ExactAmount matches
        /// neither mode, the result is empty.
        /// </summary>
        protected override List<IStatusMessage> InternalValidate(bool ignorFlags)
        {
            var validationResult = new List<IStatusMessage>();
            if (ExactAmount.Value == ExactAmountType.DestinationFieldExact.ToString())
            {
                validationResult.AddRange(BuyAmount.Validate(true));
            }
            if (ExactAmount.Value == ExactAmountType.ChargeOffFieldExact.ToString())
            {
                validationResult.AddRange(SellAmount.Validate(true));
            }
            
            return validationResult;
        }
    }
}
