using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Enhances <see cref="IMonitoringExpression2">IMonitoringExpression2</see> by the possibility to attach
	/// tags to a monitoring expression and to query them.
	/// </summary>
	[ReleasedInterface()]
	public interface IMonitoringExpression3 : IMonitoringExpression2
	{
		/// <summary>
		/// Checks whether a specific tag has already been set.
		/// </summary>		
		bool HasMonitoringExpressionTag(object key);
		/// <summary>
		/// Returns the tag stored under this key. Call HasMonitoringExpressionTag first to tell an
		/// unset key apart from one set to null.
		/// </summary>
		object GetMonitoringExpressionTag(object key);
		/// <summary>
		/// Sets the tag under this key. A key that is already set is overwritten.
		/// </summary>
		void SetMonitoringExpressionTag(object key, object value);
	}
}
