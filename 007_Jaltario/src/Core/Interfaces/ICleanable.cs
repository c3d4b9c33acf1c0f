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
		Registration
	}
}
