/*
 * Shows the time span from now to the chosen date on the button, without using DateFormat.
 */
using System;
using Jaltario.DepositOpening;

namespace Jaltario.Components.Controls
{
    public class PeriodPicker : DatePickerAdvanced
    {
        protected override void ChangeButtonContent(DateTimeOffset date)
        {
            var period = new Period(DateTimeOffset.Now, date);
            ButtonContent = period.ToStringPresent();
        }
    }
}
