using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IMonitoringExpression">IMonitoringExpression</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IMonitoringExpression2 : IMonitoringExpression
	{
		/// <summary>
		/// This property indicates whether the monitoring expression has been reached during the program execution
		/// </summary>
		bool Reached { get; set; }
	}
}
