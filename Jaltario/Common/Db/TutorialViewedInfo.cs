/*
 * Immutable record of one tutorial view: its id, app version, time, status and whether it happened
 * before login, all set once by the constructor.
 */
using System;

namespace Jaltario.Common.Db
{
	public class TutorialViewedInfo
	{
		public TutorialViewedInfo(string id, bool isPreLogin, Version version, DateTime time, TutorialViewedStatus status)
		{
			Id = id;
			IsPreLogin = isPreLogin;
			AppVersion = version;
			Time = time;
			Status = status;
		}

		public string Id { get; private set; }

		public Version AppVersion { get; private set; }

		public DateTime Time { get; private set; }

		public TutorialViewedStatus Status { get; private set; }

		public bool IsPreLogin { get; private set; }
	}
}
