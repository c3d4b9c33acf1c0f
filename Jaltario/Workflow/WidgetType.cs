/*
 * Names the custom widgets a workflow screen can show, each with its wire string in EnumMember,
 * converted through TolerantEnumConverter. The wire strings mix styles: SNILS is upper-case, most
 * are camelCase, and the Gos and Core ones begin with a capital letter.
 */
using Newtonsoft.Json;
using Jaltario.Common.Utils;
using System.Runtime.Serialization;

namespace Jaltario.Workflow
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum WidgetType
    {
        /// <summary>
        /// None is 0 and has no wire string, so it is the value of an unset field.
        /// </summary>
        None,
        /// <summary>
        /// The wire string here is SNILS in capitals, while Workflow.FieldType.Snils uses snils, so
        /// the two enums do not share this string.
        /// </summary>
        [EnumMember(Value = "SNILS")]
        Snils,
        [EnumMember(Value = "popUpPicTextMessage")]
        PopUpPicTextMessage,
        [EnumMember(Value = "popUpTextMessage")]
        PopUpTextMessage,
        [EnumMember(Value = "popUpTextMessageCustom")]
        PopUpTextMessageCustom,
        [EnumMember(Value = "customGovProgressbar")]
        CustomGovProgressbar,
        [EnumMember(Value = "flatAddress")]
        FlatAddress,
        [EnumMember(Value = "houseAddress")]
        HouseAddress,
        /// <summary>
        /// Uses lower-case resource, which differs from CoreResource below, whose wire string is
        /// CoreResource.
        /// </summary>
        [EnumMember(Value = "resource")]
        Resource,
        [EnumMember(Value = "messageView")]
        MessageView,
        [EnumMember(Value = "pfrBranches")]
        PfrBranches,
        [EnumMember(Value = "userAgreement")]
        UserAgreement,
        [EnumMember(Value = "moreInfo")]
        MoreInfo,
        [EnumMember(Value = "statusRoad")]
        StatusRoad,
        [EnumMember(Value = "govRequestDetailView")]
        GovRequestDetailView,
        [EnumMember(Value = "unitCode")]
        UnitCode,
        [EnumMember(Value = "sysNotification")]
        SysNotification,
        [EnumMember(Value = "sysAlertWithLink")]
        SysAlertWithLink,
        [EnumMember(Value = "customTextInfo")]
        CustomTextInfo,
        [EnumMember(Value = "phoneSelect")]
        PhoneSelect,
        [EnumMember(Value = "regionDistrict")]
        RegionDistrict,
        /// <summary>
        /// From here on, each wire string begins with a capital letter and matches its member name
        /// exactly.
        /// </summary>
        [EnumMember(Value = "GosHyperlink")]
        GosHyperlink,
        [EnumMember(Value = "GosRequestStatus")]
        GosRequestStatus,
        [EnumMember(Value = "GosDocumentActionCustom")]
        GosDocumentActionCustom,
        [EnumMember(Value = "CoreMoneyFixedCurrency")]
        CoreMoneyFixedCurrency,
        [EnumMember(Value = "CoreResource")]
        CoreResource
    }
}
