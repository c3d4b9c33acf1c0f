/*
 * Sends telecom balance requests through the base class's Post. Both GetClientBalance overloads
 * wrap the encrypted phone strings in a PhonesRequest whose single phones member carries the list.
 * Both then call GetBalanceInfo, which posts that object to the current stand's telecom URL and
 * returns the typed response task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Fraud;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Erib;
using Jaltario.Stands.Ufs;
using Jaltario.Core;

namespace Jaltario.Telecom
{
    [Serializable]
    public class PhonesRequest<T>
    {
        public T phones;
        public PhonesRequest(T phones)
        {
            this.phones = phones;
        }
    }

    public partial class TelecomRequestManager : UfsRequestManagerBase, ITelecomRequestManager
    {
        private readonly IEribStandsFactory _eribStandsFactory;

        private IEribStand _currentEribStand
        {
            get { return _eribStandsFactory.GetCurrentStand(); }
        }

        public TelecomRequestManager(IEribStandsFactory eribStandsFactory, IUfsStandsFactory ufsStandsFactory,
            IUfsAuthService ufsAuthService, IFraudManager fraudManager, IAppInfo appInfo) : base(ufsStandsFactory,
                ufsAuthService, fraudManager, appInfo)
        {
            _eribStandsFactory = eribStandsFactory;
        }

        public Task<TelecomClientBalanceResponse> GetClientBalance(string encryptedPhone)
        {
            var t1 = new List<string>();
            t1.Add(encryptedPhone);
            // A single phone is still sent as a one-item list, so both overloads produce the same
            // request shape.
            var t = new PhonesRequest<List<string>>(t1);
            return GetBalanceInfo(t);
        }

        public Task<TelecomClientBalanceResponse> GetClientBalance(List<string> encryptedPhones)
        {
            var t1 = new PhonesRequest<List<string>>(new List<string>{ });
            // Copies each phone into a fresh list, so later changes to the caller's list do not
            // reach the request. A null argument throws here.
            foreach (var t2 in encryptedPhones)
            {
                t1.phones.Add(t2);
            }
            return GetBalanceInfo(t1);
        }

        private Task<TelecomClientBalanceResponse> GetBalanceInfo(Object encryptedPhones)
        {
            // The path is joined by plain string concatenation, which adds no separator, so
            // TelecomUrl needs a trailing slash for a well-formed URL.
            return Post<TelecomClientBalanceResponse>(CurrentStand.TelecomUrl + "v2/GetClientBalance", encryptedPhones);
        }
    }
}
