/*
 * Holds an auto-subscription's details read from XML, together with two small nested models
 * defined in the same file. Always pairs a next pay date with an amount, and Invoice pairs a next
 * pay date with a maximum sum per month. Status, execution event type and sum type arrive wrapped
 * in EnumHolder, while the start, update and next pay dates stay as raw strings. Every setter
 * skips unchanged values before calling NotifyOfPropertyChange. SumType also announces
 * SumTypeString, which Helpers rebuilds from SumType on each read.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
	public class AutoSubscriptionAutoSubDetails : ModelBase
	{
	    private EnumHolder<AutoPaymentStatus> status;
	    private string startDate;
	    private string updateDate;
	    private string name;
	    private string typeDescription;
	    private string executionEventDescription;
	    private EnumHolder<ExecutionEventType> executionEventType;
	    private EnumHolder<SumType> sumType;
	    private Always always;
	    private Invoice invoice;

	    [XmlElement("status")]
	    public EnumHolder<AutoPaymentStatus> Status
	    {
	        get { return status; }
	        set
	        {
                // Static object.Equals treats null to null as unchanged; non-null holders compare
                // by EnumHolder's own Equals.
                if (Equals(status, value))
                {
                    return;
                }
                status = value;
                NotifyOfPropertyChange(() => Status);
            }
	    }

	    [XmlElement("startDate")]
	    public string StartDate
	    {
	        // The start date is not parsed here, so any text from the XML, including an empty
	        // string, is stored as it is.
	        get { return startDate; }
	        set
	        {
                // Ordinal comparison is case-sensitive, and two nulls count as equal, so null to
                // null raises nothing.
                if (string.Equals(startDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                startDate = value;
                NotifyOfPropertyChange(() => StartDate);
            }
	    }

	    [XmlElement("updateDate")]
	    public string UpdateDate
	    {
	        get { return updateDate; }
	        set
	        {
                if (string.Equals(updateDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                updateDate = value;
                NotifyOfPropertyChange(() => UpdateDate);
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
                NotifyOfPropertyChange(() => Name);
            }
	    }

	    [XmlElement("typeDescription")]
	    public string TypeDescription
	    {
	        get { return typeDescription; }
	        set
	        {
                if (string.Equals(typeDescription, value, StringComparison.Ordinal))
                {
                    return;
                }
                typeDescription = value;
                NotifyOfPropertyChange(() => TypeDescription);
            }
	    }

	    [XmlElement("executionEventDescription")]
	    public string ExecutionEventDescription
	    {
	        get { return executionEventDescription; }
	        set
	        {
                if (string.Equals(executionEventDescription, value, StringComparison.Ordinal))
                {
                    return;
                }
                executionEventDescription = value;
                NotifyOfPropertyChange(() => ExecutionEventDescription);
            }
	    }

	    [XmlElement("executionEventType")]
	    public EnumHolder<ExecutionEventType> ExecutionEventType
	    {
	        get { return executionEventType; }
	        set
	        {
                if (Equals(executionEventType, value))
                {
                    return;
                }
                executionEventType = value;
                NotifyOfPropertyChange(() => ExecutionEventType);
            }
	    }

	    [XmlElement("sumType")]
	    public EnumHolder<SumType> SumType
	    {
	        get { return sumType; }
	        set
	        {
                if (Equals(sumType, value))
                {
                    return;
                }
                sumType = value;
                // SumTypeString is derived from SumType, so it is announced first and SumType
                // itself second; without this call a bound label would keep the old text.
                NotifyOfPropertyChange(() => SumTypeString);
                NotifyOfPropertyChange(() => SumType);
            }
	    }

        /// <summary>
        /// Has no setter, so XmlSerializer skips it. Each read passes SumType.Value to
        /// Helpers.ToStringPresent, so reading it while SumType is null throws
        /// NullReferenceException.
        /// </summary>
        public string SumTypeString
        {
            get { return Helpers.ToStringPresent(SumType.Value); }
        }

	    /// <summary>
	    /// Nested always element. Assigning the same instance again raises nothing, and edits
	    /// inside the Always object notify only on that object.
	    /// </summary>
	    [XmlElement("always")]
	    public Always Always
	    {
	        get { return always; }
	        set
	        {
                if (Equals(always, value))
                {
                    return;
                }
                always = value;
                NotifyOfPropertyChange(() => Always);
            }
	    }

	    /// <summary>
	    /// Nested invoice element, compared and announced the same way as Always.
	    /// </summary>
	    [XmlElement("invoice")]
	    public Invoice Invoice
	    {
	        get { return invoice; }
	        set
	        {
                if (Equals(invoice, value))
                {
                    return;
                }
                invoice = value;
                NotifyOfPropertyChange(() => Invoice);
            }
	    }
	}

	/// <summary>
	/// Nested model for the always element: a next pay date kept as a string and an amount.
	/// </summary>
	public class Always : ModelBase
	{
	    private string nextPayDate;
	    private Money amount;

	    [XmlElement("nextPayDate")]
	    public string NextPayDate
	    {
	        get { return nextPayDate; }
	        set
	        {
                if (string.Equals(nextPayDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                nextPayDate = value;
                NotifyOfPropertyChange(() => NextPayDate);
            }
	    }

	    [XmlElement("amount")]
	    public Money Amount
	    {
	        get { return amount; }
	        set
	        {
                if (Equals(amount, value))
                {
                    return;
                }
                amount = value;
                NotifyOfPropertyChange(() => Amount);
            }
	    }
	}

	/// <summary>
	/// Nested model for the invoice element: a next pay date string and the maximum sum per month,
	/// with setters that follow the same skip-if-equal pattern.
	/// </summary>
	public class Invoice : ModelBase
	{
	    private string nextPayDate;
	    private Money maxSumWritePerMonth;

	    [XmlElement("nextPayDate")]
	    public string NextPayDate
	    {
	        get { return nextPayDate; }
	        set
	        {
                if (string.Equals(nextPayDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                nextPayDate = value;
                NotifyOfPropertyChange(() => NextPayDate);
            }
	    }

	    [XmlElement("maxSumWritePerMonth")]
	    public Money MaxSumWritePerMonth
	    {
	        get { return maxSumWritePerMonth; }
	        set
	        {
                if (Equals(maxSumWritePerMonth, value))
                {
                    return;
                }
                maxSumWritePerMonth = value;
                NotifyOfPropertyChange(() => MaxSumWritePerMonth);
            }
	    }
	}
}
