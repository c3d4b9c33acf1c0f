/*
 * Maps a device model string to a test group by exact, case-sensitive match, so a model name and
 * the same name with a suffix land in different groups.
 */
using Jaltario.Core.Services;

namespace Jaltario.Core.Services
{
	public static class TestGroupResolver
	{
		public static TestGroupType GetTestGroupType(string deviceModel)
		{
			// Several models share one group, but each model string appears only once.
			switch (deviceModel)
			{
				//Alpha Test 1
				case "Lumia 640":
					return TestGroupType.AlphaA;
				//Alpha Test 2
				case "Lumia 635":
					return TestGroupType.AlphaB;
				//Bravo Test 1
				case "Lumia 820":
				case "Lumia 720":
				case "Lumia 625":
					return TestGroupType.BravoA;
				//Bravo Test 2
				case "Lumia 620":
				case "Lumia 525":
				case "Lumia 520":
					return TestGroupType.BravoB;
				//Charlie Test 1
				case "Lumia 650":
					return TestGroupType.CharlieA;
				//Charlie Test 2
				case "Lumia 640 XL":
					return TestGroupType.CharlieB;
				//Delta Test 1
				case "Lumia 630":
				case "Lumia 430":
					return TestGroupType.DeltaA;
				//Delta Test 2
				case "Lumia 532":
				case "Lumia 530":
				case "Lumia 435":
					return TestGroupType.DeltaB;
				//Echo Test 1
				case "Lumia 1320":
				case "Lumia 735":
				case "Lumia 540":
					return TestGroupType.EchoA;
				//Echo Test 2
				case "Lumia 550":
					return TestGroupType.EchoB;
				//Foxtrot Test 1
				case "Lumia 950":
				case "Lumia 930":
				case "Lumia 730":
				case "Lumia 920":
					return TestGroupType.FoxtrotA;
				//Foxtrot Test 2
				case "Lumia 950 XL":
				case "Lumia 1520":
				case "Lumia 1020":
				case "Lumia 830":
				case "Lumia 925":
					return TestGroupType.FoxtrotB;
				// This model belongs to no paired test and gets its own group.
				case "Lumia 535":
					return TestGroupType.Yankee;
				// Unlisted models and a null string fall here and get None.
				default:
					return TestGroupType.None;
			}
		}
	}
}
