namespace Jaltario.Common
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// Provide methods for registration and showing of splashscreen views.
	/// </summary>
	public interface ITutorialService
	{
		/// <summary>
		/// Provides possibilies register the view model for tutorial logic, using new page.
		/// </summary>
		/// <typeparam name="T">Type.</typeparam>
		void RegistrateTutorialViewModel<T>() where T : ITutorialViewModel;
		
		/// <summary>
		/// Provides possibility register view which has to be showing with tutorial logic.
		/// </summary>
		/// <typeparam name="T">Type.</typeparam>
		void RegistrateTutorialView<T>() where T : ITutorialView;

		/// <summary>
		/// Shows splashscreen if one is available for given viewtype.
		/// </summary>
		/// <returns>Task.</returns>
		/// <param name="place">Placeholder which identifies tutorial view. It implements viewmodel interface which provides tutorial identifier.</param>
		/// <typeparam name="T">Type.</typeparam>
		Task Show<T>(T place);
	}
	
	/// <summary>
	/// Tutorial view models report through IsEnabled whether their tutorial may be shown now.
	/// </summary>
	public interface ITutorialViewModel
	{
		bool IsEnabled();
	}
}
