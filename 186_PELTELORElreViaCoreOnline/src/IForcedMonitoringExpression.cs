using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is implemented by objects which are monitoring expressions and force values. It provides the
	/// values which are held as forced values.
	/// </summary>
	[ReleasedInterface()]
	public interface IForcedMonitoringExpression
	{
		/// <summary>
		/// This property delivers the constant value which is overwritten at the beginning of the program cycle.
		/// </summary>		
		object OverwrittenValueAtCycleStart { get; }

		/// <summary>
		/// This property delivers the constant value which is overwritten at the end of the program cycle.
		/// </summary>
		object OverwrittenValueAtCycleEnd { get; }
		
		/// <summary>
		/// This property delivers the constant raw value which is overwritten at the beginning of the program cycle.
		/// </summary>		
		byte[] OverwrittenRawValueAtCycleStart { get; set;}

		/// <summary>
		/// This property delivers the constant raw value which is overwritten at the end of the program cycle.
		/// </summary>
		byte[] OverwrittenRawValueAtCycleEnd { get; set;}
		
	}
}
