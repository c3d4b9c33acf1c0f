using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jaltario.MobileBank
{
    /// <summary>
    /// Body of the phone list reply: the cards and the phone numbers linked to each.
    /// </summary>
    public class ListResponse
    {
        [JsonProperty("paymentCards")]
        public PaymentCards PaymentCards { get; set; }
    }

    public class PaymentCards
    {
        [JsonProperty("paymentCardInfo")]
        public List<PaymentCardInfo> PaymentCardInfo { get; set; }
    }

    public class PaymentCardInfo
    {
        [JsonProperty("paymentCardId")]
        public string PaymentCardId { get; set; }

        /// <summary>
        /// Monthly cost of the full package for this card, as display text.
        /// </summary>
        [JsonProperty("cost")]
        public string Cost { get; set; }

        [JsonProperty("phones")]
        public List<PhoneInfo> Phones { get; set; }
    }

    public class PhoneInfo
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("tarif")]
        public Tarif Tarif { get; set; }

        /// <summary>
        /// True while a tariff change for this number is being processed.
        /// </summary>
        [JsonProperty("pending")]
        public bool Pending { get; set; }
    }

    /// <summary>
    /// Body of the tariff change reply.
    /// </summary>
    public class UpdateResponse
    {
        [JsonProperty("status")]
        public MobileBankStatus Status { get; set; }
    }

    public class MobileBankStatus
    {
        [JsonProperty("code")]
        public int Code { get; set; }
    }

    /// <summary>
    /// One phone number of a card as the mobile bank screen shows it.
    /// </summary>
    public class PhoneNumberItem
    {
        public string CardId { get; set; }

        /// <summary>
        /// The number as the server sent it, used in requests.
        /// </summary>
        public string OriginalPhoneNumber { get; set; }

        /// <summary>
        /// The number formatted for display.
        /// </summary>
        public string PhoneNumber { get; set; }

        public PhoneNumberState State { get; set; }

        public string StateString { get; set; }

        public bool IsLinked { get; set; }

        public string Cost { get; set; }

        public string ActionText { get; set; }

        public bool MenuActionIsEnabled { get; set; }
    }
}
