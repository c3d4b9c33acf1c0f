/*
 * Keeps a slider and a date picker in step with a `SelectedPeriod` dependency property that is
 * chosen from a list of periods. Assigning `Periods` subscribes to that collection's change
 * events. `UpdateControls` then sets the slider range, its end labels and the picker's year bounds
 * from the first and last entries, and these entries also act as clamp bounds. Setting
 * `SelectedPeriod` clamps it, moves the picker to the period's end date counted from now, and
 * moves the slider to the matching index. The slider and picker handlers write `SelectedPeriod`
 * back, each raising a flag so the other handler ignores the change this causes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Caliburn.Micro;
using Jaltario.DepositOpening;

namespace Jaltario.Components.Controls
{
    public sealed partial class PeriodSelector
    {
        public PeriodSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to true; a change only toggles hit testing on the slider, so the slider stays
        /// drawn but stops receiving pointer input.
        /// </summary>
        public static readonly DependencyProperty IsSliderEnableProperty
            = DependencyProperty.Register("IsSliderEnable", typeof(bool), typeof(PeriodSelector),
                new PropertyMetadata(true, IsSliderEnableValueChanged));

        public bool IsSliderEnable
        {
            get { return (bool) GetValue(IsSliderEnableProperty); }
            set { SetValue(IsSliderEnableProperty, value); }
        }

        private static void IsSliderEnableValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PeriodSelector)?.IsSliderEnableValueChanged((bool) e.NewValue);
        }

        private void IsSliderEnableValueChanged(bool value)
        {
            SliderTime.IsHitTestVisible = value;
        }

        /// <summary>
        /// Defaults to true and maps directly onto the picker's `IsEnabled`.
        /// </summary>
        public static readonly DependencyProperty IsPickerEnableProperty
            = DependencyProperty.Register("IsPickerEnable", typeof(bool), typeof(PeriodSelector),
                new PropertyMetadata(true, IsPickerEnableValueChanged));

        public bool IsPickerEnable
        {
            get { return (bool) GetValue(IsPickerEnableProperty); }
            set { SetValue(IsPickerEnableProperty, value); }
        }

        private static void IsPickerEnableValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PeriodSelector)?.IsPickerEnableValueChanged((bool) e.NewValue);
        }

        private void IsPickerEnableValueChanged(bool value)
        {
            PeriodPicker.IsEnabled = value;
        }


        public static readonly DependencyProperty PeriodsProperty =
            DependencyProperty.Register("Periods", typeof(ObservableCollection<Period>),
                typeof(PeriodSelector), new PropertyMetadata(null, OnPeriodsValueChanged));

        public ObservableCollection<Period> Periods
        {
            get { return GetValue(PeriodsProperty) as ObservableCollection<Period>; }
            set { SetValue(PeriodsProperty, value); }
        }

        private static void OnPeriodsValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PeriodSelector)?.OnPeriodsValueChanged(e.NewValue as IEnumerable<Period>);
        }

        private void OnPeriodsValueChanged(IEnumerable<Period> value)
        {
            // A null assignment is ignored, so the previous list, its subscription and the derived
            // bounds stay in effect.
            if (value == null)
            {
                return;
            }

            // Unsubscribes from the previous list so its later changes no longer rewrite the
            // slider and bounds.
            if (_periods != null)
                _periods.CollectionChanged -= PeriodsOnCollectionChanged;
            // A sequence that is not an `ObservableCollection` is copied, so later changes to the
            // caller's source are not observed.
            _periods = (value as ObservableCollection<Period>) ?? new ObservableCollection<Period>(value);
            _periods.CollectionChanged += PeriodsOnCollectionChanged;
            UpdateControls();
        }



        public static readonly DependencyProperty SelectedPeriodProperty = DependencyProperty.Register(
                "SelectedPeriod", typeof(Period), typeof(PeriodSelector), new PropertyMetadata(null,
                    OnSelectedPeriodValueChanged));

        public Period SelectedPeriod
        {
            get { return (Period) GetValue(SelectedPeriodProperty); }
            set { SetValue(SelectedPeriodProperty, value); }
        }

        private static void OnSelectedPeriodValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Null and equal values are dropped here, so setting null never updates the slider or
            // picker.
            if (e.NewValue == null || e.NewValue.Equals(e.OldValue))
            {
                return;
            }
            (d as PeriodSelector)?.OnSelectedPeriodValueChanged(e.NewValue as Period);
        }

        private void OnSelectedPeriodValueChanged(Period value)
        {
            Period fixValue = value;
            // Example: with periods running from 3 to 24 months, a 36-month value becomes
            // `_periodMax`. The property is then set again on the UI thread and this method reruns
            // with the in-range value, while the out-of-range one never reaches the controls.
            if (_periodMin != null && fixValue < _periodMin)
            {
                fixValue = _periodMin;
            }
            if (_periodMax != null && _periodMax < fixValue)
            {
                fixValue = _periodMax;
            }
            if (fixValue != value)
            {
                Execute.OnUIThreadAsync(() => SelectedPeriod = fixValue);
                return;
            }

            DateTimeOffset endDate = value.EndDate(DateTimeOffset.Now);
            // Only the date parts are compared, so a time-of-day difference does not reassign the
            // picker and raise its change handler.
            if (PeriodPicker.Date.Date != endDate.Date)
            {
                PeriodPicker.Date = endDate;
            }

            if (Periods == null)
            {
                return;
            }

            int index;

            if (Periods.Contains(SelectedPeriod))
            {
                index = Periods.IndexOf(SelectedPeriod);
            }
            else
            {
                // Picks the last entry whose length in days does not exceed the selection. For
                // entries of 90, 180 and 365 days, 200 days gives index 1; 30 days gives -1, which
                // `Math.Max` turns into 0.
                int days = SelectedPeriod?.TotalDays ?? 0;
                index = Math.Max(Periods.ToList().FindLastIndex(p => p.TotalDays<=days), 0);
            }

            // Assigning only on a real difference avoids re-entering the slider handler with the
            // same index.
            if(Math.Abs(SliderTime.Value - index) > double.Epsilon)
            {
                SliderTime.Value = index;
            }
        }

        private void SliderTimeOnValueChanged(object sender, RangeBaseValueChangedEventArgs e)
        {
            // While the picker is writing its own date-based period, the slider movement that
            // follows must not replace it with a list entry.
            if (dateValueChanging)
            {
                return;
            }

            sliderValueChanging = true;

            // A negative value maps to 0 and a fractional value is truncated to the lower index.
            int index = (int)Math.Max(SliderTime.Value, 0);
            SelectedPeriod = Periods[index];

            sliderValueChanging = false;
        }

        private void PeriodPickerOnDateChanged(object sender, DatePickerValueChangedEventArgs e)
        {
            // While the slider is writing a list entry, the picker date that follows must not
            // replace it with a period rebuilt from that date.
            if (sliderValueChanging)
            {
                return;
            }

            dateValueChanging = true;
            // Builds a period from now up to the picked date; the property callback may still
            // clamp it to the list bounds.
            Period period = new Period(DateTimeOffset.Now, PeriodPicker.Date);
            SelectedPeriod = period;

            dateValueChanging = false;
        }

        /// <summary>
        /// The first and last list entries, whatever order the list has; they serve as clamp bounds
        /// and picker limits.
        /// </summary>
        private Period _periodMin;
        private Period _periodMax;
        private bool dateValueChanging;
        private bool sliderValueChanging;
        private ObservableCollection<Period> _periods;

        /// <summary>
        /// Any add, remove or reset recomputes ranges and bounds, but the current selection is not
        /// re-clamped here.
        /// </summary>
        private void PeriodsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateControls();
        }

        private void UpdateControls()
        {
            // Five periods give a maximum of 4; an empty list gives -1, and the minimum is then
            // left unchanged.
            SliderTime.Maximum = _periods.Count - 1;
            if (SliderTime.Maximum > 0)
            {
                SliderTime.Minimum = 0;
            }


            _periodMin = _periods.FirstOrDefault();
            SliderTime.StartText = _periodMin?.TotalMonths.ToString() ?? string.Empty;
            PeriodPicker.MinYear = _periodMin?.EndDate(DateTimeOffset.Now) ?? DateTimeOffset.Now;

            _periodMax = _periods.LastOrDefault();
            SliderTime.EndText = _periodMax?.TotalMonths.ToString() ?? string.Empty;
            // With an empty list the picker is bounded between now and one day later.
            PeriodPicker.MaxYear = _periodMax?.EndDate(DateTimeOffset.Now) ?? DateTimeOffset.Now.AddDays(1);
        }
    }
}
