namespace Jaltario.Payments.ViewModels.CustomFields
{
	/// <summary>
	/// Types of dataGrid's Images cells
	/// </summary>
	public enum FieldImageType
	{
		/// <summary>
		/// This is the only member, so its value is 0, the enum default.
		/// </summary>
		iTunes,
	}

}
