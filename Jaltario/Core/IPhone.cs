namespace Jaltario.Core
{
	/// <summary>
	/// One phone entry of a contact, with its number as text.
	/// </summary>
	public interface IPhone
	{
		string Number { get; }
	}
}
