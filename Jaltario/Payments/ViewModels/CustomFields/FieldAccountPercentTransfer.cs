/*
 * Builds the list of places deposit interest can go by merging two other fields, and writes the
 * user's choice back into them. The constructor takes entries whose value contains "acc" from the
 * source field, or its single value. It then appends the non-empty card entries from the card
 * resource field and drops entries that are empty once double quotes are stripped. SetValue routes
 * a chosen value back: account values go to the source list, and anything else selects the
 * source's "card" entry and stores the value in the card field. With a null source the list stays
 * empty and Title, Visible and Editable keep their defaults.
 */
using System.Linq;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    /// <summary>
    /// Многозначное поле для выбора счета назначения для операции перевода процентов
    /// </summary>
    public class FieldAccountPercentTransfer : FieldMultiValue<ResourceValueItemViewModel>
    {
        private FieldViewModel _percentTransferSource;
        private FieldResource _percentTransferCardSource;

        public FieldViewModel PercentTransferSource
        {
            get { return _percentTransferSource; }
            set
            {
                if (Equals(_percentTransferSource, value)) return;
                _percentTransferSource = value;
                NotifyOfPropertyChange(() => PercentTransferSource);
            }
        }

        public FieldResource PercentTransferCardSource
        {
            get { return _percentTransferCardSource; }
            set
            {
                if (Equals(_percentTransferCardSource, value)) return;
                _percentTransferCardSource = value;
                NotifyOfPropertyChange(() => PercentTransferCardSource);
            }
        }

        public FieldAccountPercentTransfer(FieldViewModel source, FieldResource cardSource)
        {
            PercentTransferSource = source;
            PercentTransferCardSource = cardSource;
            if (PercentTransferSource != null)
            {
                // Records whether any account option starts selected; if one does, the card
                // entries below are deselected so the account selection wins.
                var f = false;
                var pts = PercentTransferSource as FieldList;
                if (pts?.AvailableValues != null)
                {
                    // Only source list items whose value contains "acc" become account options;
                    // they all share one localized label and keep their own Selected flag.
                    foreach (var item in pts.AvailableValues.Where(item => item.Value.Contains("acc")))
                    {
                        f = item.Selected || f;
                        AvailableValues.Add(new ResourceValueItemViewModel
                        {
                            Product = new Account { Name = LocalizeStrings.Get("На этот вклад") },
                            Value = item.Value,
                            Selected = item.Selected
                        });
                    }
                }
                else if (!string.IsNullOrEmpty(PercentTransferSource.Value) && PercentTransferSource.Value.Contains("acc"))
                {
                    // With no list, a single source value containing "acc" becomes the only
                    // account option and is treated as selected.
                    f = true;
                    AvailableValues.Add(new ResourceValueItemViewModel
                    {
                        Product = new Account { Name = LocalizeStrings.Get("На этот вклад") },
                        Value = PercentTransferSource.Value,
                        Selected = true
                    });
                }

                if (PercentTransferCardSource?.AvailableValues != null)
                {
                    // Card entries are added as the same instances, not as copies, so clearing
                    // Selected here also changes them inside the card field.
                    foreach (var item in PercentTransferCardSource.AvailableValues.Where(item => !string.IsNullOrEmpty(item.Value) ))
                    {
                        if (f) item.Selected = false;
                        AvailableValues.Add(item);
                    }
                }
                // Removes entries whose value is empty or made only of double-quote characters,
                // for example a value of two quote marks.
                AvailableValues.RemoveAll(item=> string.IsNullOrEmpty(item.Value.Replace("\"", "")));
                Title = LocalizeStrings.Get("Способ начисления процентов");
                Visible = true;
                // Editability follows the source field as it is at construction time only.
                Editable = PercentTransferSource.Editable;
            }
        }
        /// <summary>
        /// Values pushed through this hook are ignored, so AvailableValues keeps the list the
        /// constructor built.
        /// </summary>
        protected override void SetConvertedAvailableValues(ValueItem[] values)
        {
        }
        protected override void SetValue(string value)
        {
            base.SetValue(value);
            var pts = PercentTransferSource as FieldList;
            // Write-back happens only for a non-empty value and only when the source is a
            // FieldList; base.SetValue has already stored the value on this field.
            if (!string.IsNullOrEmpty(value) && pts != null)
            {
                if (value.Contains("acc"))
                {
                    pts.Value = value;
                }
                else
                {
                    // Requires the source list to contain an item whose value is "card", because
                    // First throws otherwise; PercentTransferCardSource must also be non-null at
                    // this point.
                    pts.Value = pts.AvailableValues.First(x => x.Value == "card").Value;
                    PercentTransferCardSource.Value = value;
                }
            }
        }
    }
}
