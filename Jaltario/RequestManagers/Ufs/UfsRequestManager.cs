/*
 * Normalizes a host string and writes it onto whichever stand the stands factory currently
 * reports. A null or empty host falls back to the configured UFS host.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.RequestManagers.Erib;
using Jaltario.Stands.Ufs;

namespace Jaltario.RequestManagers.Ufs
{
	public partial class UfsRequestManager : IUfsRequestManager
	{
		private readonly IEribRequestManager _eribRequestManager;
		private readonly IUfsStandsFactory _ufsStandsFactory;
		private readonly IAppConfigurations _appConfigurations;

		/// <summary>
		/// Fetched from the factory on every access, so each use acts on the stand that is current
		/// at that moment.
		/// </summary>
		private IUfsStand _currentStand
		{
			get { return _ufsStandsFactory.GetCurrentStand(); }
		}

		public UfsRequestManager(IUfsStandsFactory ufsStandsFactory, IEribRequestManager eribRequestManager, IAppConfigurations appConfigurations)
		{
			_eribRequestManager = eribRequestManager;
			_ufsStandsFactory = ufsStandsFactory;
			_appConfigurations = appConfigurations;
		}

		private void SetHost(string tokenHost)
		{
			if (string.IsNullOrEmpty(tokenHost))
			{ 
				_currentStand.Host = _appConfigurations.UFSHost;
				return;
			}

			if (!tokenHost.StartsWith("http"))
			{
				tokenHost = $"https://{tokenHost}";
			}
			if (tokenHost.EndsWith("/"))
			{
				tokenHost = tokenHost.Remove(tokenHost.Length - 1);
			}
			
			_currentStand.Host = tokenHost;
		}
	}
}
