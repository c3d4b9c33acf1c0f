/*
 * Models one element of a subscription graph read from XML: id, date holder, amount, commission,
 * an EnumHolder status and a rejection cause. Setters skip unchanged values before calling
 * NotifyOfPropertyChange. Status also announces StatusString, a display text that Helpers builds
 * from the status on every read.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
	public class SubscriptionGraphElement : ModelBase
	{
	    private string id;
	    private DateTimeHolder date;
	    private Money amount;
	    private Money commission;
	    private EnumHolder<SubscriptionGraphElementStatus> status;
	    private string rejectionCause;

	    [XmlElement("id")]
	    public string Id
	    {
	        get { return id; }
	        set
	        {
                if (string.Equals(id, value, StringComparison.Ordinal))
                {
                    return;
                }
                id = value;
                NotifyOfPropertyChange(() => Id);
            }
	    }

	    [XmlElement("date")]
	    public DateTimeHolder Date
	    {
	        get { return date; }
	        set
	        {
                if (Equals(date, value))
                {
                    return;
                }
                date = value;
                NotifyOfPropertyChange(() => Date);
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

	    /// <summary>
	    /// Commission is stored separately from Amount, and this class never adds one to the other.
	    /// </summary>
	    [XmlElement("commission")]
	    public Money Commission
	    {
	        get { return commission; }
	        set
	        {
                if (Equals(commission, value))
                {
                    return;
                }
                commission = value;
                NotifyOfPropertyChange(() => Commission);
            }
	    }

	    [XmlElement("status")]
	    public EnumHolder<SubscriptionGraphElementStatus> Status
	    {
	        get { return status; }
	        set
	        {
                if (Equals(status, value))
                {
                    return;
                }
                status = value;
                // StatusString has no setter and depends on Status, so it must be announced here
                // or bound text keeps the old status.
                NotifyOfPropertyChange(() => StatusString);
                NotifyOfPropertyChange(() => Status);
            }
	    }

	    [XmlElement("rejectionCause")]
	    public string RejectionCause
	    {
	        get { return rejectionCause; }
	        set
	        {
                if (string.Equals(rejectionCause, value, StringComparison.Ordinal))
                {
                    return;
                }
                rejectionCause = value;
                NotifyOfPropertyChange(() => RejectionCause);
            }
	    }

        public string StatusString
        {
            // Reads Status.Value each time, so it throws NullReferenceException while Status is
            // null, as it stays when the XML has no status element.
            get { return Helpers.ToStringPresent(Status.Value); }
        }
	}
}
