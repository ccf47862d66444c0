/*
 * Records whether the current session ended through the engine's exit event. Each snapshot counts
 * as one termination, and as a normal one once NormalTermination has run. Merge sums the counts,
 * so three session files with two normal exits give 2 of 3.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.UsageAnalysis
{
	class TerminationTracker
	{
		object _lock = new object();
		bool _normalTermination;

		public TerminationInfoRequest ToRequest()
		{
			lock(_lock)
			{
				return new TerminationInfoRequest()
				{
					NormalTerminations = _normalTermination ? 1 : 0,
					TotalTerminations = 1
				};
			}
		}
		
		public static TerminationInfoRequest Merge(IEnumerable<TerminationInfoRequest> requests)
		{
			return new TerminationInfoRequest()
			{
				NormalTerminations = requests.Sum(r => r.NormalTerminations),
				TotalTerminations = requests.Sum(r => r.TotalTerminations)
			};
		}
		
		public void NormalTermination()
		{
			lock(_lock)
			{
				_normalTermination = true;
			}
			
		}
	}
}
