/*
 * Defines the building blocks of a payment menu: a group category, the event data raised when an
 * item is picked, and a bindable group of PaymentItem entries. A picked item's event args carry
 * the target view-model type, a navigation parameter and optional analytics. Each group derives
 * its header label from its category and tells bound views when its header visibility changes.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using System.Collections.Generic;
using Jaltario.Common.Utils;

namespace Jaltario.Components.Controls
{
    public enum PaymentGroupType
    {
        Transfers,
        Payments,
        Gosuslugi,
        Other
    }

    public class PaymentItemSelectedEventArgs : System.EventArgs
    {
        public string AnalyticsEventName { get; } = null;
        public Dictionary<string, string> AnalyticsParameters { get; } = null;
        // ViewModel который нужно перейти при выборе элемента
        public PaymentItemSelectedEventArgs(Type viewModelType, object parameter, string analyticsEventName = "", Dictionary<string, string> analyticsParameters = null)
        {
            ViewModelType = viewModelType;
            Parameter = parameter;
            // Analytics data is kept only when an event name is given. With the default empty
            // name, both analytics properties stay null, even if a parameter dictionary was
            // passed.
            if (!string.IsNullOrEmpty(analyticsEventName))
            {
                AnalyticsEventName = analyticsEventName;
                AnalyticsParameters = analyticsParameters;
            }
        }
        public Type ViewModelType { get; set; }
        public object Parameter { get; set; }
    }

    public class PaymentGroup : Caliburn.Micro.BindableCollection<PaymentItem>
    {
        /// <summary>
        /// Starts as Visibility.Visible, the enum's zero value, so a new group's header shows until
        /// it is set otherwise.
        /// </summary>
        private Visibility vis;

        /// <summary>
        /// Returns the collection's wrapped list itself, not a copy.
        /// </summary>
        public IList<PaymentItem> Payments => Items;
        public PaymentGroupType Type { get; }
        public String Label
        {
            get
            {
                // The label is looked up from the fixed category key on every read. An enum value
                // outside the four cases gives an empty label.
                switch (Type)
                {
                    case PaymentGroupType.Transfers:
                        return LocalizeStrings.Get("Переводы");
                    case PaymentGroupType.Payments:
                        return LocalizeStrings.Get("Платежи");
                    case PaymentGroupType.Gosuslugi:
                        return LocalizeStrings.Get("Госуслуги");
                    case PaymentGroupType.Other:
                        return LocalizeStrings.Get("Прочее");
                    default:
                        return "";
                }
            }
        }

        public Visibility HeaderVisibility
        {
            get { return this.vis; }
            set
            {
                // Returns early on an unchanged value so bindings see a change event only on a
                // real change.
                if (this.vis == value)
                    return;
                this.vis = value;
                this.NotifyOfPropertyChange("HeaderVisibility");
            }
        }

        public PaymentGroup(PaymentGroupType type)
        {
            Type = type;
        }
    }
}
