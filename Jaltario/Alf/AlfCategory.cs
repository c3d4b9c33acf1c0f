/*
 * Models a category read from XML: id, name, income type text, an edit flag, a national sum and a
 * nested AlfBudget, plus a local InnerId. Every setter returns early when the value is unchanged,
 * otherwise stores it and calls NotifyOfPropertyChange. BackColor and CategoryIcon store nothing;
 * each read asks Helpers for a value built from InnerId or Name. For that reason the InnerId and
 * Name setters also announce those derived properties, so bound views refresh.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;

namespace Jaltario.Alf
{
    public class AlfCategory : ModelBase
    {
        private string id;
        private string name;
        private string incomeTypeString;
        private bool canEdit;
        private Money nationalSum;
        private AlfBudget budget;
        private int innerId;

        [XmlElement("id")]
        public string Id
        {
            get { return id; }
            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal, so changing
                // "a" to "A" notifies while null to null does not.
                if (string.Equals(id, value, StringComparison.Ordinal))
                {
                    return;
                }
                id = value;
                NotifyOfPropertyChange(() => Id);
            }
        }

        [XmlElement("name")]
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                // CategoryIcon is derived from Name, so it is announced together with Name;
                // without this call a bound icon would stay stale after a rename.
                NotifyOfPropertyChange(() => CategoryIcon);
                NotifyOfPropertyChange(() => Name);
            }
        }

        [XmlElement("incomeType")]
        public string IncomeTypeString
        {
            get { return incomeTypeString; }
            set
            {
                if (string.Equals(incomeTypeString, value, StringComparison.Ordinal))
                {
                    return;
                }
                incomeTypeString = value;
                NotifyOfPropertyChange(() => IncomeTypeString);
            }
        }

        [XmlElement("canEdit")]
        public bool CanEdit
        {
            get { return canEdit; }
            set
            {
                if (canEdit == value)
                {
                    return;
                }
                canEdit = value;
                NotifyOfPropertyChange(() => CanEdit);
            }
        }

        [XmlElement("nationalSum")]
        public Money NationalSum
        {
            get { return nationalSum; }
            set
            {
                if (Equals(nationalSum, value))
                {
                    return;
                }
                nationalSum = value;
                NotifyOfPropertyChange(() => NationalSum);
            }
        }

        [XmlElement("budget")]
        public AlfBudget Budget
        {
            get { return budget; }
            set
            {
                // Assigning the same AlfBudget instance again raises nothing here; edits made
                // inside the budget are announced by the budget object, not by this property.
                if (Equals(budget, value))
                {
                    return;
                }
                budget = value;
                NotifyOfPropertyChange(() => Budget);
            }
        }

        /// <summary>
        /// InnerId has no XmlElement attribute, but as a public read/write property XmlSerializer
        /// still maps it to an element named InnerId.
        /// </summary>
        public int InnerId
        {
            get { return innerId; }
            set
            {
                if (innerId == value)
                {
                    return;
                }
                innerId = value;
                NotifyOfPropertyChange(() => BackColor);
                NotifyOfPropertyChange(() => InnerId);
            }
        }

        public string BackColor
        {
            // Recomputed on every read from the current InnerId, with no cached value.
            get { return Helpers.AlfCategoryColors(InnerId); }
        }

        public string CategoryIcon
        {
            get { return Helpers.AlfCategoryIcons(Name); }
        }
    }
}
