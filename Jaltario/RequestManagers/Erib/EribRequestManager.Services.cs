/*
 * Declares and implements the client calls for configuration and permissions, profile and avatar,
 * push notifications, contacts, crowdgifting, the personal finance planner, bank mail, deposits,
 * IMA, credit card offers, templates and payment dictionaries. Most methods send one request
 * through Send or SendFile and return its task directly, and the path prefix constants keep each
 * group's endpoints under one root. Several endpoints serve more than one method, which tell them
 * apart only by an operation field; the avatar, category, promo code and incognito endpoints work
 * this way. Three calls go to URLs taken from _currentStand instead of a fixed path. A few methods
 * reshape data on the way: ImageDownload, AlfFinancesOperationsEdit, CrowdgiftingCheckPhones and
 * GetThanksHtml.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Alf;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Contacts;
using Jaltario.Crowdgifting;
using Jaltario.DepositOpening;
using Jaltario.Ima;
using Jaltario.LoanOffers;
using Jaltario.Mail;
using Jaltario.Payments;

namespace Jaltario.RequestManagers.Erib
{
    public partial interface IEribRequestManager
    {
        #region Конфигурация и права

        Task<AppConfigSettings> GetEribConfig();

        Task<PermissionsResponse<Permission>> PermissionsRequest();

        Task<PermissionsResponse<ExtendedPermission>> ExtendedPermissionsRequest();

        /// <summary>
        /// The url is passed to Send unchanged, not joined to any prefix here.
        /// </summary>
        Task<ImageResponse> ImageDownload(string url);

        /// <summary>
        /// The response type is left to the caller; the address comes from the current stand.
        /// </summary>
        Task<T> GetRecommendedPayments<T>();

        #endregion

        #region Профиль

        Task<ProfileInfoResponse> GetProfileInfo();

        Task<AvatarUploadResponse> AvatarUpload(byte[] fileBytes);

        Task<EmptyResponse> AvatarSave(int left, int top, int width, int height);

        Task<EmptyResponse> AvatarDelete();

        Task<RegionsResponse> Regions(string parentId = null);

        Task<EmptyResponse> RegionSelectRequest(string regionId);

        #endregion

        #region Уведомления

        Task<NotificationSettingsResponse> PushSettings();

        Task<EmptyResponse> ChooseNotificationType(NotificationsEventType eventType, NotificationsChannelType channelType);

        Task<EmptyResponse> PushEnable(string token);

        Task<EmptyResponse> PushUpdate(string token);

        Task<EmptyResponse> PushRemove();

        #endregion

        #region Контакты

        /// <summary>
        /// phones is a single string sent unchanged; no splitting or joining happens here.
        /// </summary>
        Task<ContactsResponse> GetContacts(string phones);

        Task<ContactsResponse> GetFavContacts();

        Task<EmptyResponse> EditContact(string id, bool isFavorite);

        Task<ContactsSynchronizeResponse> SynchronizeContacts(string contacts);

        Task<IncognitoResponse> GetIncognito();

        Task<IncognitoResponse> SetIncognito(bool isIncognito);

        #endregion

        #region Краудгифтинг

        Task<CreateCrowdgiftingResponse> CreateCrowdgifting(string message, string debetAccount, string alertPhones, string deadline, string requiredSum, string recommendedSum);

        Task<CrowdgiftingCheckPhonesResponse> CrowdgiftingCheckPhones(List<string> phones);

        Task<CrowdgiftingIncomingListResponse> CrowdgiftingIncomingRequestList(string fromDate);

        Task<EmptyResponse> CrowdgiftingIncomingRequestRead(string id);

        Task<EmptyResponse> CrowdgiftingIncomingRequestReject(string id, string message);

        Task<CrowdgiftinPaymentResponse> CrowdgiftingIncomingRequestAccept(string id, string requiredSum, string message, string resourceId, bool isConfirmed);

        Task<CrowdgiftingRequestCountResponse> CrowdgiftingIncomingUnreadCount();

        Task<CrowdgiftingOutgoingListResponse> CrowdgiftingOutgoingRequestList(string fromDate);

        Task<CrowdgiftingOutgoingDetailsResponse> CrowdgiftingOutgoingRequestDetails(string id);

        Task<EmptyResponse> CrowdgiftingOutgoingRequestClose(string id);

        #endregion

        #region Личный финансовый планировщик

        Task<AlfFinancesStatusResponse> AlfFinancesStatus();

        Task<AlfFinancesStatusResponse> AlfFinancesConnect();

        Task<AlfFinancesCategoryListResponse> AlfFinancesCategoryList(AlfIncomeType incomeType);

        Task<EmptyResponse> AlFinancesfCategoryAdd(string name);

        Task<EmptyResponse> AlfFinancesCategoryUpdate(string id, string name);

        Task<EmptyResponse> AlfFinancesCategoryRemove(string id);

        Task<AlfFinancesOperationCategoriesResponse> AlfFinancesOperationCategories(DateTime from, DateTime to, bool showCash, bool showCashPayments);

        Task<AlfFinancesOperationListResponse> AlfFinancesOperationsList(AlfFinancesOperationsListRequest request);

        /// <summary>
        /// Lower-level overload: the caller supplies the exact request fields, which are sent
        /// unchanged, and the request-object overload ends up here too.
        /// </summary>
        Task<AlfFinancesOperationListResponse> AlfFinancesOperationsList(Dictionary<string, string> fields);

        /// <summary>
        /// Изменяет название и категорию операции; divideOperations отделяет от нее части
        /// (суммы со своими категориями).
        /// </summary>
        Task<EmptyResponse> AlfFinancesOperationsEdit(long id, string comment, string categoryId, List<AlfSimpleOperation> divideOperations = null);

        Task<ThanksBonusResponse> ThanksBonusUrl();

        Task<string> GetThanksHtml();

        #endregion

        #region Письма в банк

        Task<MailListResponse> MailInbox();

        Task<MailListResponse> MailSent();

        Task<MailListResponse> MailArchive();

        Task<MailThemesResponse> MailThemes();

        Task<MailShowResponse> MailShow(string id);

        Task<MailGetAttachResponse> MailGetAttach(string id);

        Task<MailCorrespondenceResponse> MailCorrespondence(string parentId);

        /// <summary>
        /// This method adds nothing to tell sending from saving, so the fields the caller supplies
        /// decide which one the request is.
        /// </summary>
        Task<MailShowResponse> MailSendOrSave(Dictionary<string, string> fields, byte[] fileData = null);

        Task<MailShowResponse> MailRemove(string id);

        Task<MailShowResponse> MailRollback(string id);

        #endregion

        #region Вклады, ОМС, кредитные карты, шаблоны, справочники

        Task<DepositsConfigurationsResponse> GetDepositsConfigurations();

        Task<DepositsProductsListResponse> DepositsProductsList();

        Task<DepositsProductsInfoResponse> DepositsProductsInfo(int depositType, int depositId, int depositGroup, int segment, bool usePromoRate);

        Task<PromoCodeSaveResponse> ActivatePromoCode(string code);

        Task<PromocodesListResponse> ListPromoCode();

        Task<ImaProductListResponse> IMAOpeningClaimGetProducts();

        Task<ImaOfficeListResponse> IMAOpeningClaimSelectOffice(string parentSynchKey, string officeName);

        Task<LoanOfferResponse> LoanOffer();

        Task<LoanCardOfferInitResponse> LoanCardOfferInit();

        Task<LoanCardOfferOfficeResponse> LoanCardOfferOffice(string officeNumber);

        Task<EribTemplateListResponse> EribTemplateList();

        Task<EmptyResponse> EribTemplateRemove(string id);

        Task<TemplateListResponse> SmsTemplateList();

        Task<BanksDictionaryResponse> BanksDictionary();

        Task<BankIssuerResponse> CardBankIssuuer(string cardNumber);

        Task<CardsCurrencyResponse> CardsCurrency(CardsCurrencyFieldType fieldType, string number);

        Task<ServicesPaymentsResponse> ServicesPayments(string categoryId, bool isAutoPayment, int paginationSize, int paginationOffset);

        Task<ProviderServicesResponse> ProviderServices(string providerId);

        Task<ProviderAndOperationsSearchResponse> ProviderServicesSearch(string searchKey, string regionId, bool isAutoPayment, bool? showUfsOperations);

        Task<ProviderAndOperationsSearchResponse> HistorySearch(string searchKey, bool? showUfsOperations);

        #endregion
    }

    /// <summary>
    /// Сервисы ЕРИБ: конфигурация, профиль, уведомления, контакты, краудгифтинг, ЛФП, письма,
    /// вклады, ОМС, кредитные карты, шаблоны и справочники.
    /// </summary>
    public partial class EribRequestManager
    {
        /// <summary>
        /// Shared by upload, save and delete, which differ only in the operation field.
        /// </summary>
        private const string AvatarPath = "/private/profile/avatar.do";
        /// <summary>
        /// Ends with a slash, so appending names like incoming/list.do yields
        /// /private/fund/request/incoming/list.do.
        /// </summary>
        private const string FundPath = "/private/fund/request/";
        /// <summary>
        /// Prefix for the planner calls; like FundPath, it ends with a slash and gets a file name
        /// appended.
        /// </summary>
        private const string AlfPath = "/private/finances/";
        /// <summary>
        /// Prefix for the mail calls, used the same way as FundPath.
        /// </summary>
        private const string MailPath = "/private/mail/";

        #region Конфигурация и права

        public Task<AppConfigSettings> GetEribConfig()
        {
            // The address is the stand's configured EribConfigUrl rather than a relative path, so
            // switching stands changes where the config is read from.
            return Send<AppConfigSettings>(_currentStand.EribConfigUrl);
        }

        public Task<PermissionsResponse<Permission>> PermissionsRequest()
        {
            return Send<PermissionsResponse<Permission>>("/private/permissions.do");
        }

        public Task<PermissionsResponse<ExtendedPermission>> ExtendedPermissionsRequest()
        {
            return Send<PermissionsResponse<ExtendedPermission>>("/private/extendedPermissions.do");
        }

        /// <summary>
        /// Картинка приходит как есть (байты), статус ответа заполняется здесь.
        /// </summary>
        public async Task<ImageResponse> ImageDownload(string url)
        {
            // Reading the body as byte[] keeps the image as raw data; the result carries no server
            // status, so one is built below.
            var content = await Send<byte[]>(url);
            // Code 1 marks a null body and 0 marks any non-null one, so even an empty array counts
            // as success.
            return new ImageResponse
            {
                Status = new Status { Code = content == null ? 1 : 0 },
                Content = content
            };
        }

        public Task<T> GetRecommendedPayments<T>()
        {
            return Send<T>(_currentStand.RecommendedServicesUrl);
        }

        #endregion

        #region Профиль

        public Task<ProfileInfoResponse> GetProfileInfo()
        {
            return Send<ProfileInfoResponse>("/private/profile/info.do");
        }

        public Task<AvatarUploadResponse> AvatarUpload(byte[] fileBytes)
        {
            // Hands the bytes to SendFile under the name file, alongside operation=upload.
            return SendFile<AvatarUploadResponse>(AvatarPath, Fields("operation", "upload"), "file", fileBytes);
        }

        public Task<EmptyResponse> AvatarSave(int left, int top, int width, int height)
        {
            // The four ints go into the left, top, width and height fields of the save operation,
            // matching the order of the arguments.
            return Send<EmptyResponse>(AvatarPath, Fields("operation", "save", "left", left, "top", top, "width", width, "height", height));
        }

        public Task<EmptyResponse> AvatarDelete()
        {
            return Send<EmptyResponse>(AvatarPath, Fields("operation", "delete"));
        }

        public Task<RegionsResponse> Regions(string parentId = null)
        {
            // parentId defaults to null and is handed to Fields whether or not it is set.
            return Send<RegionsResponse>("/private/dictionary/regions.do", Fields("parentId", parentId));
        }

        public Task<EmptyResponse> RegionSelectRequest(string regionId)
        {
            return Send<EmptyResponse>("/private/profile/region.do", Fields("regionId", regionId));
        }

        #endregion

        #region Уведомления

        public Task<NotificationSettingsResponse> PushSettings()
        {
            // Without fields this reads the settings; ChooseNotificationType posts to the same
            // endpoint with operation choose.
            return Send<NotificationSettingsResponse>("/private/notificationSettings.do");
        }

        public Task<EmptyResponse> ChooseNotificationType(NotificationsEventType eventType, NotificationsChannelType channelType)
        {
            // The two enum values are handed to Fields as they are, under event and channel.
            return Send<EmptyResponse>("/private/notificationSettings.do",
                Fields("operation", "choose", "event", eventType, "channel", channelType));
        }

        public Task<EmptyResponse> PushEnable(string token)
        {
            // Enable and update send the same single token field to different endpoints.
            return Send<EmptyResponse>("/private/push/enable.do", Fields("token", token));
        }

        public Task<EmptyResponse> PushUpdate(string token)
        {
            return Send<EmptyResponse>("/private/push/update.do", Fields("token", token));
        }

        public Task<EmptyResponse> PushRemove()
        {
            // Removal sends no token; the endpoint alone identifies the request.
            return Send<EmptyResponse>("/private/push/remove.do");
        }

        #endregion

        #region Контакты

        public Task<ContactsResponse> GetContacts(string phones)
        {
            return Send<ContactsResponse>("/private/contacts/list.do", Fields("phones", phones));
        }

        public Task<ContactsResponse> GetFavContacts()
        {
            // Same endpoint as GetContacts, but asks with favorite=true instead of a phone list.
            return Send<ContactsResponse>("/private/contacts/list.do", Fields("favorite", true));
        }

        public Task<EmptyResponse> EditContact(string id, bool isFavorite)
        {
            return Send<EmptyResponse>("/private/contacts/edit.do", Fields("id", id, "favorite", isFavorite));
        }

        public Task<ContactsSynchronizeResponse> SynchronizeContacts(string contacts)
        {
            return Send<ContactsSynchronizeResponse>("/private/contacts/sync.do", Fields("contacts", contacts));
        }

        public Task<IncognitoResponse> GetIncognito()
        {
            return Send<IncognitoResponse>("/private/profile/incognito.do");
        }

        public Task<IncognitoResponse> SetIncognito(bool isIncognito)
        {
            // Same endpoint as GetIncognito; the set operation plus the flag changes the mode, and
            // the result comes back in the same response type.
            return Send<IncognitoResponse>("/private/profile/incognito.do", Fields("operation", "set", "incognito", isIncognito));
        }

        #endregion

        #region Краудгифтинг

        public Task<CreateCrowdgiftingResponse> CreateCrowdgifting(string message, string debetAccount, string alertPhones, string deadline, string requiredSum, string recommendedSum)
        {
            // Argument names differ from field names: debetAccount goes as resource, alertPhones
            // as phones, deadline as closeDate, requiredSum as requiredAmount and recommendedSum
            // as recommendedAmount. All of them are strings sent without parsing.
            return Send<CreateCrowdgiftingResponse>(FundPath + "create.do",
                Fields("message", message, "resource", debetAccount, "phones", alertPhones, "closeDate", deadline,
                    "requiredAmount", requiredSum, "recommendedAmount", recommendedSum));
        }

        public Task<CrowdgiftingCheckPhonesResponse> CrowdgiftingCheckPhones(List<string> phones)
        {
            // The list is joined with commas: entries a and b become a,b, an empty list gives an
            // empty string, and a null list makes string.Join throw ArgumentNullException before
            // anything is sent.
            return Send<CrowdgiftingCheckPhonesResponse>(FundPath + "checkPhones.do", Fields("phones", string.Join(",", phones)));
        }

        public Task<CrowdgiftingIncomingListResponse> CrowdgiftingIncomingRequestList(string fromDate)
        {
            return Send<CrowdgiftingIncomingListResponse>(FundPath + "incoming/list.do", Fields("fromDate", fromDate));
        }

        public Task<EmptyResponse> CrowdgiftingIncomingRequestRead(string id)
        {
            return Send<EmptyResponse>(FundPath + "incoming/read.do", Fields("id", id));
        }

        public Task<EmptyResponse> CrowdgiftingIncomingRequestReject(string id, string message)
        {
            return Send<EmptyResponse>(FundPath + "incoming/reject.do", Fields("id", id, "message", message));
        }

        public Task<CrowdgiftinPaymentResponse> CrowdgiftingIncomingRequestAccept(string id, string requiredSum, string message, string resourceId, bool isConfirmed)
        {
            // requiredSum is sent as amount and resourceId as resource; isConfirmed goes in the
            // confirmed field.
            return Send<CrowdgiftinPaymentResponse>(FundPath + "incoming/accept.do",
                Fields("id", id, "amount", requiredSum, "message", message, "resource", resourceId, "confirmed", isConfirmed));
        }

        public Task<CrowdgiftingRequestCountResponse> CrowdgiftingIncomingUnreadCount()
        {
            // No fields are sent; the endpoint alone identifies the request.
            return Send<CrowdgiftingRequestCountResponse>(FundPath + "count.do");
        }

        public Task<CrowdgiftingOutgoingListResponse> CrowdgiftingOutgoingRequestList(string fromDate)
        {
            // fromDate is a string passed unchanged, as in the incoming list.
            return Send<CrowdgiftingOutgoingListResponse>(FundPath + "outgoing/list.do", Fields("fromDate", fromDate));
        }

        public Task<CrowdgiftingOutgoingDetailsResponse> CrowdgiftingOutgoingRequestDetails(string id)
        {
            return Send<CrowdgiftingOutgoingDetailsResponse>(FundPath + "outgoing/info.do", Fields("id", id));
        }

        public Task<EmptyResponse> CrowdgiftingOutgoingRequestClose(string id)
        {
            return Send<EmptyResponse>(FundPath + "outgoing/close.do", Fields("id", id));
        }

        #endregion

        #region Личный финансовый планировщик

        public Task<AlfFinancesStatusResponse> AlfFinancesStatus()
        {
            return Send<AlfFinancesStatusResponse>(AlfPath + "status.do");
        }

        public Task<AlfFinancesStatusResponse> AlfFinancesConnect()
        {
            // Same endpoint as AlfFinancesStatus but with operation connect, and read into the
            // same status response.
            return Send<AlfFinancesStatusResponse>(AlfPath + "status.do", Fields("operation", "connect"));
        }

        public Task<AlfFinancesCategoryListResponse> AlfFinancesCategoryList(AlfIncomeType incomeType)
        {
            return Send<AlfFinancesCategoryListResponse>(AlfPath + "categoryList.do", Fields("incomeType", incomeType));
        }

        public Task<EmptyResponse> AlFinancesfCategoryAdd(string name)
        {
            // Add, edit and remove all post to category.do and differ in the operation field; edit
            // and remove identify the category by id.
            return Send<EmptyResponse>(AlfPath + "category.do", Fields("operation", "add", "name", name));
        }

        public Task<EmptyResponse> AlfFinancesCategoryUpdate(string id, string name)
        {
            return Send<EmptyResponse>(AlfPath + "category.do", Fields("operation", "edit", "id", id, "name", name));
        }

        public Task<EmptyResponse> AlfFinancesCategoryRemove(string id)
        {
            return Send<EmptyResponse>(AlfPath + "category.do", Fields("operation", "remove", "id", id));
        }

        public Task<AlfFinancesOperationCategoriesResponse> AlfFinancesOperationCategories(DateTime from, DateTime to, bool showCash, bool showCashPayments)
        {
            // Both dates are formatted as dd.MM.yyyy, so the time of day is dropped and only the
            // day, month and year are sent.
            return Send<AlfFinancesOperationCategoriesResponse>(AlfPath + "operationCategories.do",
                Fields("from", from.ToString("dd.MM.yyyy"), "to", to.ToString("dd.MM.yyyy"), "showCash", showCash, "showCashPayments", showCashPayments));
        }

        public Task<AlfFinancesOperationListResponse> AlfFinancesOperationsList(AlfFinancesOperationsListRequest request)
        {
            // Converts the request object with GetData and reuses the dictionary overload, so both
            // forms reach the same endpoint.
            return AlfFinancesOperationsList(request.GetData());
        }

        public Task<AlfFinancesOperationListResponse> AlfFinancesOperationsList(Dictionary<string, string> fields)
        {
            // The fields are sent as given, with nothing added.
            return Send<AlfFinancesOperationListResponse>(AlfPath + "operations/list.do", fields);
        }

        public Task<EmptyResponse> AlfFinancesOperationsEdit(long id, string comment, string categoryId, List<AlfSimpleOperation> divideOperations = null)
        {
            // The three base fields are sent on every edit, whether or not any parts are split
            // off.
            var fields = Fields("id", id, "comment", comment, "categoryId", categoryId);
            // The null check sits in the loop condition, so a null or empty divideOperations sends
            // only the base fields.
            for (var i = 0; divideOperations != null && i < divideOperations.Count; i++)
            {
                var part = divideOperations[i];
                // Each part gets keys indexed by its position, such as operations[0].title and
                // operations[1].title; a null Title or CategoryId becomes an empty string, so
                // every key is present.
                fields[$"operations[{i}].title"] = part.Title ?? string.Empty;
                fields[$"operations[{i}].categoryId"] = part.CategoryId ?? string.Empty;
                // Sum is written with exactly two decimals and a dot under the invariant culture,
                // whatever the device locale: 12.5 becomes 12.50 and 3 becomes 3.00.
                fields[$"operations[{i}].sum"] = part.Sum.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            }
            return Send<EmptyResponse>(AlfPath + "operations/edit.do", fields);
        }

        public Task<ThanksBonusResponse> ThanksBonusUrl()
        {
            return Send<ThanksBonusResponse>("/private/thanks/bonus.do");
        }

        public async Task<string> GetThanksHtml()
        {
            var response = await Send<ThanksResponse>("/private/thanks/info.do");
            // A null response yields null; otherwise only the Thanks text is returned and the rest
            // of the response is dropped.
            return response?.Thanks;
        }

        #endregion

        #region Письма в банк

        public Task<MailListResponse> MailInbox()
        {
            // Inbox, sent and archive read into the same MailListResponse and differ only in the
            // endpoint.
            return Send<MailListResponse>(MailPath + "inbox.do");
        }

        public Task<MailListResponse> MailSent()
        {
            return Send<MailListResponse>(MailPath + "sent.do");
        }

        public Task<MailListResponse> MailArchive()
        {
            return Send<MailListResponse>(MailPath + "archive.do");
        }

        public Task<MailThemesResponse> MailThemes()
        {
            return Send<MailThemesResponse>(MailPath + "themes.do");
        }

        public Task<MailShowResponse> MailShow(string id)
        {
            return Send<MailShowResponse>(MailPath + "show.do", Fields("id", id));
        }

        public Task<MailGetAttachResponse> MailGetAttach(string id)
        {
            return Send<MailGetAttachResponse>(MailPath + "attach.do", Fields("id", id));
        }

        public Task<MailCorrespondenceResponse> MailCorrespondence(string parentId)
        {
            return Send<MailCorrespondenceResponse>(MailPath + "correspondence.do", Fields("parentId", parentId));
        }

        public Task<MailShowResponse> MailSendOrSave(Dictionary<string, string> fields, byte[] fileData = null)
        {
            // Goes through SendFile with the bytes under the name file; fileData defaults to null
            // when the caller has no attachment.
            return SendFile<MailShowResponse>(MailPath + "edit.do", fields, "file", fileData);
        }

        public Task<MailShowResponse> MailRemove(string id)
        {
            // Remove and rollback both take the letter id and return a MailShowResponse.
            return Send<MailShowResponse>(MailPath + "remove.do", Fields("id", id));
        }

        public Task<MailShowResponse> MailRollback(string id)
        {
            return Send<MailShowResponse>(MailPath + "rollback.do", Fields("id", id));
        }

        #endregion

        #region Вклады, ОМС, кредитные карты, шаблоны, справочники

        public Task<DepositsConfigurationsResponse> GetDepositsConfigurations()
        {
            // Like the Erib config, the deposit configuration address comes from the current
            // stand, not from a relative path.
            return Send<DepositsConfigurationsResponse>(_currentStand.DepositsConfigurationsUrl);
        }

        public Task<DepositsProductsListResponse> DepositsProductsList()
        {
            return Send<DepositsProductsListResponse>("/private/deposits/products/list.do");
        }

        public Task<DepositsProductsInfoResponse> DepositsProductsInfo(int depositType, int depositId, int depositGroup, int segment, bool usePromoRate)
        {
            // All five values are passed to Fields as they are, each under its own name.
            return Send<DepositsProductsInfoResponse>("/private/deposits/products/info.do",
                Fields("depositType", depositType, "depositId", depositId, "depositGroup", depositGroup, "segment", segment, "usePromoRate", usePromoRate));
        }

        public Task<PromoCodeSaveResponse> ActivatePromoCode(string code)
        {
            // Saving and listing share promocode.do; save adds the code as promoCode, while list
            // sends only the operation.
            return Send<PromoCodeSaveResponse>("/private/deposits/promocode.do", Fields("operation", "save", "promoCode", code));
        }

        public Task<PromocodesListResponse> ListPromoCode()
        {
            return Send<PromocodesListResponse>("/private/deposits/promocode.do", Fields("operation", "list"));
        }

        public Task<ImaProductListResponse> IMAOpeningClaimGetProducts()
        {
            return Send<ImaProductListResponse>("/private/ima/products/list.do");
        }

        public Task<ImaOfficeListResponse> IMAOpeningClaimSelectOffice(string parentSynchKey, string officeName)
        {
            // officeName is sent under name, next to parentSynchKey.
            return Send<ImaOfficeListResponse>("/private/ima/office/list.do", Fields("parentSynchKey", parentSynchKey, "name", officeName));
        }

        public Task<LoanOfferResponse> LoanOffer()
        {
            return Send<LoanOfferResponse>("/private/loan/loanOffer/show.do");
        }

        public Task<LoanCardOfferInitResponse> LoanCardOfferInit()
        {
            return Send<LoanCardOfferInitResponse>("/private/payments/loan/cardOffer.do");
        }

        public Task<LoanCardOfferOfficeResponse> LoanCardOfferOffice(string officeNumber)
        {
            return Send<LoanCardOfferOfficeResponse>("/private/creditcard/office/list.do", Fields("officeNumber", officeNumber));
        }

        public Task<EribTemplateListResponse> EribTemplateList()
        {
            return Send<EribTemplateListResponse>("/private/favourite/list/templates.do");
        }

        public Task<EmptyResponse> EribTemplateRemove(string id)
        {
            // Removal goes to TemplatePath with operation remove, not to the favourite/list path
            // that EribTemplateList reads.
            return Send<EmptyResponse>(TemplatePath, Fields("operation", "remove", "id", id));
        }

        public Task<TemplateListResponse> SmsTemplateList()
        {
            // SMS templates are read from payments.do, a different endpoint from the Erib template
            // list.
            return Send<TemplateListResponse>("/private/payments/payments.do");
        }

        public Task<BanksDictionaryResponse> BanksDictionary()
        {
            return Send<BanksDictionaryResponse>("/private/dictionary/banks/national.do");
        }

        public Task<BankIssuerResponse> CardBankIssuuer(string cardNumber)
        {
            return Send<BankIssuerResponse>("/private/dictionary/banks/issuer.do", Fields("cardNumber", cardNumber));
        }

        public Task<CardsCurrencyResponse> CardsCurrency(CardsCurrencyFieldType fieldType, string number)
        {
            // The field name itself comes from WireName(fieldType) and carries number as its only
            // value, so the kind of number decides which field is set.
            return Send<CardsCurrencyResponse>("/private/cards/currency.do", Fields(WireName(fieldType), number));
        }

        public Task<ServicesPaymentsResponse> ServicesPayments(string categoryId, bool isAutoPayment, int paginationSize, int paginationOffset)
        {
            // isAutoPayment is sent as autoPayment, with the same paging names as PaymentsList.
            return Send<ServicesPaymentsResponse>("/private/provider/list.do",
                Fields("categoryId", categoryId, "autoPayment", isAutoPayment, "paginationSize", paginationSize, "paginationOffset", paginationOffset));
        }

        public Task<ProviderServicesResponse> ProviderServices(string providerId)
        {
            // providerId goes in the id field.
            return Send<ProviderServicesResponse>("/private/provider/services.do", Fields("id", providerId));
        }

        public Task<ProviderAndOperationsSearchResponse> ProviderServicesSearch(string searchKey, string regionId, bool isAutoPayment, bool? showUfsOperations)
        {
            // searchKey goes in search; regionId, the autopayment flag and showUfsOperations are
            // sent alongside it.
            return Send<ProviderAndOperationsSearchResponse>("/private/provider/search.do",
                Fields("search", searchKey, "regionId", regionId, "autoPayment", isAutoPayment, "showUfsOperations", showUfsOperations));
        }

        public Task<ProviderAndOperationsSearchResponse> HistorySearch(string searchKey, bool? showUfsOperations)
        {
            // Uses payments/search.do with only search and showUfsOperations, yet reads into the
            // same response type as ProviderServicesSearch.
            return Send<ProviderAndOperationsSearchResponse>("/private/payments/search.do",
                Fields("search", searchKey, "showUfsOperations", showUfsOperations));
        }

        #endregion
    }
}
