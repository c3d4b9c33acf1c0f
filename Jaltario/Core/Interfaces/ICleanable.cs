namespace Jaltario.Core.Interfaces
{
	/// <summary>
	/// Implemented by objects that drop their state when the app moves between flows named in
	/// CleaningState.
	/// </summary>
	public interface ICleanable
	{
		/// <summary>
		/// The state tells the implementer which flow triggered the cleaning, so each one can clear
		/// only what belongs to it.
		/// </summary>
		void Clean(CleaningState state);
	}

	public enum CleaningState
	{
		/// <summary>
		/// Initialization
		/// </summary>
		None,
		/// <summary>
		/// Values after None name the flows that request a cleanup.
		/// </summary>
		Payment,
		Auth,
		Registration,

		// Names callers give the levels. Payment: a payment or workflow step is over.
		BusinessMethodFinish = Payment,
		Exit = Payment,
		Soft = Payment,
		PartialCleaning = Payment,

		// Auth: the session ends (log off, rejected session key, end of the demo), so everything
		// of the user goes.
		Session = Auth,
		LogOut = Auth,
		Logout = Auth,
		LogoutCleaning = Auth,
		SessionEnd = Auth,
		SessionClean = Auth,
		DemoComplete = Auth,
		User = Auth,
		UserSign = Auth,
		UserSpecific = Auth,
		Authorization = Auth,
		Prepare = Auth,
		Second = Auth,
		Hard = Auth,
		All = Auth,
		Closed = Auth,
		Load = Auth,
		FromMemory = Auth,
		FromFile = Auth,
		ClearResponse = Auth,
		OpenSessionError = Auth,

		// Registration: the app is reset or updated and starts over unregistered.
		App = Registration,
		AppUpdated = Registration,
		Application = Registration,
		Full = Registration,
		Maximal = Registration,
		Deep = Registration,
		Light = Registration,
		CleanPermanentCache = Registration,
		SwitchUser = Registration,
		NewAccount = Registration,
		FactoryReset = Registration,
		TotalReset = Registration
	}
}
