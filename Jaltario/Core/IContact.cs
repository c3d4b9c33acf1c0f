/*
 * Platform-neutral contact: name parts, display names including the Yomi variants, a phone list,
 * and the source object as OriginalContact.
 */
namespace Jaltario.Core
{
	using System.Collections.Generic;

	public interface IContact
	{
		object OriginalContact { get; }

		string DisplayName { get; }
		
		string FirstName { get; }
		
		string HonorificNamePrefix { get; }
		
		string HonorificNameSuffix { get; }
		
		string LastName { get; }
		
		string MiddleName { get; }
		
		string YomiDisplayName { get; }
		
		string YomiFamilyName { get; }
		
		string YomiGivenName { get; }
		
		List<IPhone> Phones { get; }
	}
}
