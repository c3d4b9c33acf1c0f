/*
 * Holds a session id and clears it to an empty string on two paths: a periodic timer that the
 * constructor registers with the session timer, and cleaning at User level or above.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Logging;
using Jaltario.Core.Services;

namespace Jaltario.RequestManagers.Ufs
{
	public partial class UfsAuthService : IUfsAuthService, ICleanable
	{
		private readonly IUfsRequestManager _ufsRequestManager;
		private readonly ISessionTimer _sessionTimer;

		/// <summary>
		/// Timer period in milliseconds: 5 * 60 * 1000 = 300000, so the session id is reset every
		/// five minutes.
		/// </summary>
		private const int TimerDelay = 5 * 60 * 1000;

		private string _sessionId;

		public UfsAuthService(IUfsRequestManager ufsRequestManager, ISessionTimer sessionTimer)
		{
			_ufsRequestManager = ufsRequestManager;
			_sessionTimer = sessionTimer;
			_sessionTimer.AddPeriodicTimer(TimerDelay, OnTimer);
		}

		public void OnTimer(int milliseconds)
		{
			Reset();
		}

		public void Clean(CleaningState state)
		{
			if (state >= CleaningState.User)
			{
				Reset();
			}
		}

		public void Reset()
		{
			_sessionId = string.Empty;
		}
	}
}
