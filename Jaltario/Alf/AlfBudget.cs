/*
 * Holds one budget entry read from the XML elements isAvg and budgetSum. Each setter stores the
 * new value and calls NotifyOfPropertyChange only when it differs from the current one.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    public class AlfBudget : ModelBase
    {
        private bool isAvg;
        private Money budgetSum;

        [XmlElement("isAvg")]
        public bool IsAvg
        {
            get
            {
                return isAvg;
            }
            set
            {
                if (isAvg == value)
                {
                    return;
                }
                isAvg = value;
                NotifyOfPropertyChange(() => IsAvg);
            }
        }
        [XmlElement("budgetSum")]
        public Money BudgetSum
        {
            get
            {
                return budgetSum;
            }
            set
            {
                // Static object.Equals counts two nulls as equal, so no notification is raised;
                // non-null Money values compare by Money's own Equals.
                if (Equals(budgetSum, value))
                {
                    return;
                }
                budgetSum = value;
                NotifyOfPropertyChange(() => BudgetSum);
            }
        }
    }
}
