namespace Jaltario.Payments.ViewModels.CustomFields
{
	/// <summary>
	/// Types of dataGrid's string fields
	/// </summary>
	public enum CustomStringType
	{
		/// <summary>
		/// Standart dataGridCell
		/// </summary>
		Normal,
		
		/// <summary>
		/// Message 
		/// </summary>
		Message
	}

}
