/*
 * Forwards a request to mark a host as authenticated to the Erib stand the factory reports as
 * current, and returns that stand's string result.
 */
using Newtonsoft.Json;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Requests.Ufs;
using Jaltario.Stands.Erib;

namespace Jaltario.RequestManagers.Erib
{
    public class AuthRequestManager :  IAuthRequestManager
    {
	    private readonly IEribStandsFactory _eribStandsFactory;

		/// <summary>
		/// Fetched from the factory on every access, so a stand switch applies to the next call.
		/// </summary>
		private IEribStand CurrentStand { get { return _eribStandsFactory.GetCurrentStand(); } }

		public AuthRequestManager(Stands.Erib.IEribStandsFactory eribStandsFactory)
        {
            _eribStandsFactory = eribStandsFactory;
        }

        public string SetAuthenticatedHost(string host)
        {
            return CurrentStand.SetAuthenticatedHost(host);
        }
    }
}
