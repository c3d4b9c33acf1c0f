/*
 * Item id, action type name and count that priority sums weight.
 */
using System;

namespace Jaltario.GeneralGroups
{
	public class StatisticAction
	{
		public string ItemId { get; set; }

	    public string Type { get; set; }

	    public long Value { get; set; }
	}
}
