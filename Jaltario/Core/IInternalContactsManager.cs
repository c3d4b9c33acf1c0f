namespace Jaltario.Core
{
	using System.Collections.Generic;
	using System.Threading.Tasks;

	/// <summary>
	/// Asynchronously returns contacts as a read-only list of IContact.
	/// </summary>
	public interface IInternalContactsManager
	{
		Task<IReadOnlyList<IContact>> GetInternalContacts();
	}
}
