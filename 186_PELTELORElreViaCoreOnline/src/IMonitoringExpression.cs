using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is implemented by classes that exchange monitoring values. It has to be still specialised
	/// to e.g. a variable reference or an expression.
	/// </summary>
	[ReleasedInterface()]
	public interface IMonitoringExpression
	{
		/// <summary>
		/// This property gets and sets the time when the value obtained from the device was reconstructed. This property is 
		/// managed by the ElreVia OnlineRuntime.
		/// </summary>		
		DateTime Timestamp { get; }
		
		/// <summary>
		/// This property exposes the state in which the monitoring value is. This property is managed by the ElreVia OnlineRuntime.
		/// </summary>		
		VarRefState State { get; set;}
		
		/// <summary>
		/// This property indicates whether the monitoring value has been forced.
		/// </summary>
		bool Forced { get; set;}
		
		/// <summary>
		/// This property indicates whether the monitoring is suspended due to a breakpoint.
		/// </summary>
		bool MonitoringSuspended {get;}
				
		/// <summary>
		/// This property gets and sets the value which has been read from the device and has
		/// been reconstructed by the object. This property is managed by the ElreVia OnlineRuntime.
		/// </summary>		
		object PreparedValue { get; set; }

		/// <summary>
		/// This property gets the value which has been read from the device and is encoded. 
		/// </summary>
		byte[] PreparedRawValue { get; }
	
		/// <summary>
		/// This property is used to transport the value which has been read from the device and is encoded. This property is
		/// managed by the ElreVia OnlineRuntime.
		/// </summary>
		byte[] RawValue { get; set; }
		
		/// <summary>
		/// Read-only access to the represented variable or expression.
		/// </summary>
		IVarRef VarRef { get; }
	}
}
