/*
 * Implements IEribRequest by answering each request from bundled sample XML instead of sending it
 * anywhere. SendRequest first asks a DemoUrlMapper, built once in the constructor, which sample
 * file fits the request path and post data. It then reads that file from the assembly's embedded
 * resources through LoadXml. Paths the mapper cannot resolve are tried against a small table of
 * DemoScript handlers that work out the reply from the post data. Anything neither table covers is
 * refused with DemoAccessDeniedException. The XML text is returned as is when T is string, and
 * deserialized into T otherwise.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Jaltario.Common.Extensions;
using Jaltario.Core;
using Jaltario.Core.Encodings;
using Jaltario.Interfaces;
using Jaltario.Requests.Erib.Exceptions;

namespace Jaltario.Requests.Erib.Demo
{
    public class DemoEribRequest : IEribRequest
    {
        /// <summary>
        /// Assembly that contains this class; LoadXml reads the embedded sample files from it.
        /// </summary>
        private readonly Assembly _apiAssembly;
        /// <summary>
        /// Static lookup table from request path plus required post fields to a sample file name;
        /// SendRequest consults it before the scripts.
        /// </summary>
        private readonly DemoUrlMapper _demoUrlMapper;
        /// <summary>
        /// Handlers keyed by the exact request path, unlike the mapper, which matches by suffix;
        /// used only when the mapper finds nothing.
        /// </summary>
        private readonly Dictionary<string, DemoScript> _demoScripts;

        /// <summary>
        /// Both tables are filled here once and are not changed afterwards by the code shown, so
        /// every request sees the same fixed set of answers.
        /// </summary>
        public DemoEribRequest()
        {
            _apiAssembly = typeof(DemoEribRequest).GetTypeInfo().Assembly;
            _demoUrlMapper = CreateDemoUrlMapper();
            _demoScripts = CreateDemoScripts();
        }

        /// <summary>
        /// Registers every canned answer. Matching is by suffix (url.EndsWith), so a relative path
        /// such as "/private/rates/list.do" serves any request URL ending in it, while a full URL
        /// only matches a request ending in that whole URL. An entry given a dictionary matches
        /// only when the post data holds every one of its key/value pairs. Entries with more pairs
        /// are tried before entries with fewer, and entries with no dictionary are tried last.
        /// Among entries with equal counts, registration order decides.
        /// </summary>
        private DemoUrlMapper CreateDemoUrlMapper()
        {
            var demoUrlMapper = new DemoUrlMapper();

            demoUrlMapper.Add("https://stat.online.example/PhizIC-res/mapicfg/windowsconfiguration_prom.xml", "app_configurations.xml");
            demoUrlMapper.Add("https://stat.online.jaltario.ru/PhizIC-res/mapicfg/windowsconfiguration_beta.xml", "app_configurations.xml");
            demoUrlMapper.Add("https://test.stat.online.jaltario.ru/PhizIC-res/mapicfg/windowsconfiguration_test.xml", "app_configurations.xml");
            demoUrlMapper.Add("https://drive.google.com/uc?id=0ByOH4wykxTRwV2dPcGlLRmhnbkE", "app_configurations.xml");
            demoUrlMapper.Add("https://stat.online.jaltario.ru/PhizIC-res/mapicfg/deposit_windows.xml", "deposits_configurations.xml");
            demoUrlMapper.Add("https://test.stat.bank.example/PhizIC-res/mapicfg/deposit_windows_test.xml", "deposits_configurations.xml");

            // From here on the keys are path suffixes, so any host or path prefix in front of them
            // still matches.
            demoUrlMapper.Add("/CSAMAPI/login.do", "auth.login_guid_csa.xml");
            demoUrlMapper.Add("/postCSALogin.do", "auth.login_guid.xml");
            demoUrlMapper.Add("/notificationSettings.do", "notificationSettings.xml");
            demoUrlMapper.Add("/private/permissions.do", "permissions.xml");
            demoUrlMapper.Add("/private/extendedPermissions.do", "extendedPermissions.xml");
            demoUrlMapper.Add("/private/products/list.do", "products.xml");
            demoUrlMapper.Add("/private/graphics/finance.do", "operation.MyFinanceProductList.xml");
            demoUrlMapper.Add("/private/payments/payments.do", "templates.templates.xml");
            demoUrlMapper.Add("/private/favourite/list/templates.do", "templates.eribtemplates.xml");
            demoUrlMapper.Add("/private/ima/products/list.do", "ima.ImaOpeningClaimProductList.xml");
            demoUrlMapper.Add("/private/deposits/products/list.do", "operation.accOpening.accountOpening.xml");
            demoUrlMapper.Add("/private/dictionary/banks/national.do", "operation.banks.xml");
            demoUrlMapper.Add("/private/rates/list.do", "rates.xml");

            demoUrlMapper.Add("/private/finances/operationCategories.do", "alf.operationCategories.xml");
            demoUrlMapper.Add("/private/finances/targets/list.do", "alf.targets.xml");

            demoUrlMapper.Add("/private/loan/loanOffer/show.do", "loans.loanoffershowresponse.xml");
            demoUrlMapper.Add("/private/payments/loan/cardClaim.do", "loans.loancardofferstage.xml");
            demoUrlMapper.Add("/private/payments/loan/cardOffer.do", "loans.loancardofferinit.xml");
            demoUrlMapper.Add("/private/payments/loan/cardOffer.do", "loans.loancardofferinit.xml");
            demoUrlMapper.Add("/private/creditcard/office/list.do", "loans.officelist.xml");

            demoUrlMapper.Add("/private/getListDaldaRexPhones.do", "telecom.phone_list.xml");
            demoUrlMapper.Add("/private/unifiedClientSession/getToken.do", "ufsToken.xml");
            demoUrlMapper.Add("/private/fund/request/count.do", "crowdgifting.crowdgiftingRequestCount.xml");

            demoUrlMapper.Add("/private/profile/info.do", "profile.info.xml");

            demoUrlMapper.Add("/private/regularpayments/list.do", "regularpayments_list.xml");

            #region cards

            // Card detail per card id; the request's "id" post value must equal the string
            // exactly, so "01" would not match "1".
            demoUrlMapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "1" } }, "cards.detailinfo1.xml");
            demoUrlMapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "2" } }, "cards.detailinfo2.xml");
            demoUrlMapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "3" } }, "cards.detailinfo3.xml");
            demoUrlMapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "4" } }, "cards.detailinfo4.xml");
            demoUrlMapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "5" } }, "cards.detailinfo5.xml");
            demoUrlMapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "6" } }, "cards.detailinfo6.xml");
            demoUrlMapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "7" } }, "cards.detailinfo7.xml");
            #endregion cards

            #region accounts

            // Account ids here are separate from the card ids above, because the lookup is per
            // path and "/private/cards/info.do" is never a suffix of an accounts URL.
            demoUrlMapper.Add("/private/accounts/info.do", new Dictionary<string, string> { { "id", "5" } }, "accounts.detailinfo1.xml");
            demoUrlMapper.Add("/private/accounts/info.do", new Dictionary<string, string> { { "id", "6" } }, "accounts.detailinfo2.xml");
            demoUrlMapper.Add("/private/accounts/info.do", new Dictionary<string, string> { { "id", "7" } }, "accounts.detailinfo13.xml");
            demoUrlMapper.Add("/private/accounts/info.do", new Dictionary<string, string> { { "id", "8" } }, "accounts.detailinfo14.xml");

            #endregion accounts

            #region loans

            demoUrlMapper.Add("/private/loans/info.do", new Dictionary<string, string> { { "id", "9" } }, "loans.detailinfo1.xml");
            demoUrlMapper.Add("/private/loans/info.do", new Dictionary<string, string> { { "id", "10" } }, "loans.detailinfo2.xml");

            #endregion loans

            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "3" } }, "cards.deliveryinfo3.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "5" } }, "cards.deliveryinfo5.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "6" } }, "cards.deliveryinfo6.xml");
            // Has no dictionary, so it sorts after all the id-specific card info entries and only
            // answers when none of them match. For example, id "42" or no post data at all gets
            // cards.detailinfo6.xml.
            demoUrlMapper.Add("/private/cards/info.do", "cards.detailinfo6.xml");

            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "102" } }, "cards.deliveryinfo02.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "103" } }, "cards.deliveryinfo03.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "104" } }, "cards.deliveryinfo04.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "105" } }, "cards.deliveryinfo05.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "106" } }, "cards.deliveryinfo06.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "107" } }, "cards.deliveryinfo07.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "108" } }, "cards.deliveryinfo08.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "109" } }, "cards.deliveryinfo09.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "110" } }, "cards.deliveryinfo10.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "111" } }, "cards.deliveryinfo11.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "112" } }, "cards.deliveryinfo12.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "113" } }, "cards.deliveryinfo13.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "114" } }, "cards.deliveryinfo14.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "115" } }, "cards.deliveryinfo15.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "116" } }, "cards.deliveryinfo16.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "117" } }, "cards.deliveryinfo17.xml");
            demoUrlMapper.Add("/private/cards/deliveryCard.do", new Dictionary<string, string> { { "id", "118" } }, "cards.deliveryinfo18.xml");

            // Card statements. Only ids 1 and 2 are mapped, and no catch-all is registered for
            // this path, so any other id falls through to the scripts and is refused there.
            demoUrlMapper.Add("/private/cards/abstract.do", new Dictionary<string, string> { { "id", "2" } }, "cards.operations1.xml");
            demoUrlMapper.Add("/private/cards/abstract.do", new Dictionary<string, string> { { "id", "1" } }, "cards.operations3.xml");

            demoUrlMapper.Add("/private/accounts/abstract.do", new Dictionary<string, string> { { "id", "5" } }, "accounts.operations1.xml");
            demoUrlMapper.Add("/private/accounts/abstract.do", new Dictionary<string, string> { { "id", "6" } }, "accounts.operations2.xml");
            demoUrlMapper.Add("/private/accounts/abstract.do", new Dictionary<string, string> { { "id", "7" } }, "accounts.operations13.xml");
            demoUrlMapper.Add("/private/accounts/abstract.do", new Dictionary<string, string> { { "id", "8" } }, "accounts.operations14.xml");

            demoUrlMapper.Add("/private/accounts/info.do", new Dictionary<string, string> { { "id", "13" } }, "accounts.detailinfo13.xml");
            demoUrlMapper.Add("/private/accounts/info.do", new Dictionary<string, string> { { "id", "14" } }, "accounts.detailinfo14.xml");

            demoUrlMapper.Add("/private/accounts/abstract.do", new Dictionary<string, string> { { "id", "13" } }, "accounts.operations13.xml");
            demoUrlMapper.Add("/private/accounts/abstract.do", new Dictionary<string, string> { { "id", "14" } }, "accounts.operations14.xml");

            // These payment.do entries need two fields each, so they are checked before the
            // LoanCardOffer entry, which needs only "form". Example: form=AccountOpeningClaim with
            // depositId=91 selects operation.accOpening.accOpeningInit2.xml. Form=RurPayment
            // without operation=init matches nothing and ends in DemoAccessDeniedException.
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "LoanPayment" }, { "operation", "init" } }, "loans.payment.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "BlockingCardClaim" }, { "operation", "init" } }, "operation.cardBlock.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "InternalPayment" }, { "operation", "init" } }, "operation.internalPayment.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "RurPayment" }, { "operation", "init" } }, "operation.internalPaymentToClient.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "LoanCardOffer" } }, "loans.loancardoffersave.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "AccountOpeningClaim" }, { "depositId", "81" } }, "operation.accOpening.accOpeningInit1.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "AccountOpeningClaim" }, { "depositId", "91" } }, "operation.accOpening.accOpeningInit2.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "AccountOpeningClaim" }, { "depositId", "141" } }, "operation.accOpening.accOpeningInit3.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "AccountOpeningClaim" }, { "depositId", "62" } }, "operation.accOpening.accOpeningInit4.xml");
            demoUrlMapper.Add("/private/payments/payment.do", new Dictionary<string, string> { { "form", "IMAOpeningClaim" }, { "depositId", "1" } }, "ima.ImaInitialData.xml");

            // Deposit product info keyed only by depositId. Ids 81, 91 and 141 are mapped here,
            // while the payment form above also accepts 62.
            demoUrlMapper.Add("/private/deposits/products/info.do", new Dictionary<string, string> { { "depositId", "81" } }, "operation.accOpening.accOpeningInfo1.xml");
            demoUrlMapper.Add("/private/deposits/products/info.do", new Dictionary<string, string> { { "depositId", "91" } }, "operation.accOpening.accOpeningInfo2.xml");
            demoUrlMapper.Add("/private/deposits/products/info.do", new Dictionary<string, string> { { "depositId", "141" } }, "operation.accOpening.accOpeningInfo3.xml");

            return demoUrlMapper;
        }

        /// <summary>
        /// Scripts cover requests whose reply depends on computed post values rather than on a
        /// fixed key/value match. Each handler returns a Task&lt;string&gt; of response XML, or
        /// throws DemoAccessDeniedException to refuse the request.
        /// </summary>
        private Dictionary<string, DemoScript> CreateDemoScripts()
        {
            return new Dictionary<string, DemoScript>
            {
                {
                    "/mobile9/private/payments/list.do", new DemoScript(d =>
                    {
                        string paginationSize;
                        string paginationOffset;
                        // Both pagination fields must be present and must parse as integers. A
                        // missing or non-numeric value is refused in the same way as an unknown
                        // path.
                        if (!d.TryGetValue("paginationSize", out paginationSize))
                        {
                            throw new DemoAccessDeniedException().OnUI();
                        }

                        if (!d.TryGetValue("paginationOffset", out paginationOffset))
                        {
                            throw new DemoAccessDeniedException().OnUI();
                        }

                        int paginationOffsetInt;
                        int paginationSizeInt;

                        if (!int.TryParse(paginationSize, out paginationSizeInt))
                        {
                            throw new DemoAccessDeniedException().OnUI();
                        }

                        if (!int.TryParse(paginationOffset, out paginationOffsetInt))
                        {
                            throw new DemoAccessDeniedException().OnUI();
                        }

                        // Integer division turns the offset into a page number. With size 20 and
                        // offset 40, 40 / 20 = 2 selects history3. Offset 50 also gives 2, because
                        // the remainder is dropped. A size of 0 ends in DivideByZeroException from
                        // this division.
                        if (paginationOffsetInt / paginationSizeInt == 0)
                        {
                            return LoadXml("history.history1.xml");
                        }

                        if (paginationOffsetInt / paginationSizeInt == 1)
                        {
                            return LoadXml("history.history2.xml");
                        }

                        if (paginationOffsetInt / paginationSizeInt == 2)
                        {
                            return LoadXml("history.history3.xml");
                        }

                        if (paginationOffsetInt / paginationSizeInt == 3)
                        {
                            return LoadXml("history.history4.xml");
                        }

                        // Page numbers beyond 3 produce an empty string instead of sample XML.
                        return Task.Factory.StartNew(() => string.Empty);
                    })
                },
                {
                    "/mobile9/private/profile/avatar.do", new DemoScript(d =>
                    {
                        string operation;
                        if (!d.TryGetValue("operation", out operation))
                        {
                            throw new DemoAccessDeniedException().OnUI();
                        }

                        // Only the delete operation is served. Any other value of "operation" is
                        // refused, just like a missing one.
                        if (operation != "delete")
                        {
                            throw new DemoAccessDeniedException().OnUI();
                        }

                        // The reply is built in code by serializing an empty response carrying a
                        // default Status, rather than being loaded from a resource file.
                        return Task.Factory.StartNew(() => new Jaltario.Common.Models.EmptyResponse { Status = new Jaltario.Common.Models.Status() }.Obj2XmlStr());
                    })
                }
            };
        }

        /// <summary>
        /// Reads one bundled sample. The file name is appended to the resource namespace prefix, so
        /// "rates.xml" is read from "Jaltario.Requests.Erib.Demo.DemoXml.rates.xml".
        /// </summary>
        private async Task<string> LoadXml(string fileName)
        {
            // Runs the synchronous resource read on a task so that callers can await it like a
            // real request.
            return await Task.Factory.StartNew(() =>
            {
                using (var demoStream = _apiAssembly.GetManifestResourceStream(string.Format("Jaltario.Requests.Erib.Demo.DemoXml.{0}", fileName)))
                {
                    // GetManifestResourceStream yields null when no resource has that name. A
                    // mapping to a file that is not embedded therefore surfaces as
                    // DemoAccessDeniedException.
                    if (demoStream == null)
                    {
                        throw new DemoAccessDeniedException().OnUI();
                    }

                    // The samples are decoded as Windows-1251 text, so they must be stored in that
                    // encoding for non-ASCII characters to read correctly.
                    using (var sr = new StreamReader(demoStream, CP1251Encoding.CP1251))
                    {
                        return sr.ReadToEnd();
                    }

                }
            });
        }

        /// <summary>
        /// Resolution order: mapper first (suffix match on path plus post fields), then the
        /// exact-path scripts, then refusal. If a path has mapper entries but none of their
        /// conditions match, the scripts are still tried.
        /// </summary>
        public async Task<T> SendRequest<T>(string path, Dictionary<string, string> postData = null, Dictionary<string, string> httpHeaders = null)
        {
            string demoResponseXml;

            string resultPath;

            if (_demoUrlMapper.TryGetPath(path, postData, out resultPath))
            {
                demoResponseXml = await LoadXml(resultPath);
            }
            else
            {
                DemoScript demoScript;

                if (_demoScripts.TryGetValue(path, out demoScript))
                {
                    demoResponseXml = await demoScript.Execute(postData);
                }
                else
                {
                    throw new DemoAccessDeniedException().OnUI();
                }
            }

            // For T = string the raw XML is returned through ChangeType. Any other T is
            // deserialized from the XML with XmlUtility.XmlStr2Obj.
            return typeof(T) == typeof(string) ? (T)System.Convert.ChangeType(demoResponseXml, typeof(T)) : XmlUtility.XmlStr2Obj<T>(demoResponseXml);
        }

        /// <summary>
        /// Upload variant: it forwards only path and post data to the main overload, so the canned
        /// reply depends on those alone.
        /// </summary>
        public Task<T> SendRequest<T>(string path, Dictionary<string, string> postData, string filePropertyName, byte[] fileData)
        {
            return SendRequest<T>(path, postData);
        }

        /// <summary>
        /// Every reply is produced locally, and no request state is held that could be stopped.
        /// </summary>
        public void Cancel()
        {
            // do nothing
        }
    }
}
