/*
 * Puts tutorial metadata on properties: place type, optional id, pre-login flag, priority and a
 * flag for repeating on a new version.
 */
namespace Jaltario.Common
{
	using System;

	/// <summary>
	/// AllowMultiple lets one property carry several tutorial entries.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
	public sealed class TutorialInfoAttribute : Attribute
	{
		/// <summary>
		/// Only placeType is required; id defaults to null, priority to 0 and both flags to false.
		/// </summary>
		public TutorialInfoAttribute(Type placeType, string id = null, bool isPreLogin = false, int priority = 0, bool repeateOnNewVersion = false)
		{
			this.PlaceType = placeType;
			this.Priority = priority;
			this.Id = id;
			this.IsPreLogin = isPreLogin;
			this.RepeateOnNewVersion = repeateOnNewVersion;
		}

		public Type PlaceType { get; private set; }

		public string Id { get; private set; }

		public bool IsPreLogin { get; private set; }

		public int Priority { get; private set; }

		public bool RepeateOnNewVersion { get; private set; }
	}
}
