/*
 * Models for profile data read from messenger JSON. Error pairs a status code, typed as
 * MesengerSocketState, with a text reason, and Conversation keeps a list of them. Profile maps one
 * user record: ids, phone, name parts, timestamps, an unread count, activity and registration
 * flags, and logo and cover data.
 */
namespace Jaltario.Api.MessengerNew
{
    using Newtonsoft.Json;
    using Jaltario.MessengerNew;

    public class Error
    {
        [JsonProperty("status_code")]
        public MesengerSocketState StatusCode { get; set; }

        [JsonProperty("reason")]
        public string Reason { get; set; }
    }

    public class Profile
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// The raw "type" value is kept as a plain int with no enum applied.
        /// </summary>
        [JsonProperty("type")]
        public int ProfileType { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("middle_name")]
        public string MiddleName { get; set; }

        [JsonProperty("rbs_client_id")]
        public string RbsClientId { get; set; }

        [JsonProperty("last_updated_at")]
        public long LastUpdatedAt { get; set; }

        /// <summary>
        /// The key is matched exactly as spelled, so changing the string would leave
        /// CreatedTimestamp at 0 on every read.
        /// </summary>
        [JsonProperty("created_time_tamp")]
        public long CreatedTimestamp { get; set; }

        [JsonProperty("unread_messages_count")]
        public int UnreadMessagesCount { get; set; }

        [JsonProperty("is_active")]
        public bool IsActive { get; set; }

        [JsonProperty("erib_client_id")]
        public string EribClientId { get; set; }

        [JsonProperty("csa_profile_id")]
        public long CsaProfileId { get; set; }

        /// <summary>
        /// As with created_time_tamp, this exact spelling is what binds; the property name does not
        /// matter to Json.NET here.
        /// </summary>
        [JsonProperty("last_seem_activity")]
        public long LastSeemActivity { get; set; }

        [JsonProperty("removed")]
        public bool Removed { get; set; }

        [JsonProperty("regular_user")]
        public bool RegularUser { get; set; }

        [JsonProperty("regular_or_not_registered")]
        public bool RegularOrNotRegistered { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("business_user")]
        public bool BusinessUser { get; set; }

        [JsonProperty("not_registered")]
        public bool NotRegistered { get; set; }

        [JsonProperty("registered")]
        public bool Registered { get; set; }

        /// <summary>
        /// Typed as object, so any JSON shape is accepted here and in CoverUrls without a fixed
        /// model, and callers must inspect the value themselves.
        /// </summary>
        [JsonProperty("logo_urls")]
        public object LogoUrls { get; set; }

        [JsonProperty("cover_urls")]
        public object CoverUrls { get; set; }
    }
}
