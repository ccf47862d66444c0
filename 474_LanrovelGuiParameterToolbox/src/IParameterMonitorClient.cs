using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Control fed by an IParameterMonitor; ParameterId selects the parameter it follows,
	/// Initialize and Release bracket its use of a parameter, and NotifyParameterNotFound covers an
	/// identifier with no matching parameter.
	/// </summary>
	public interface IParameterMonitorClient
	{
		/// <summary>
		/// Gets/Sets the parameter monitor.
		/// </summary>
		IParameterMonitor ParameterMonitor { get; set; }
		/// <summary>
		/// Gets or sets the parameter id.
		/// </summary>
		/// <value>The parameter id.</value>
		string ParameterId { get; set; }
		/// <summary>
		/// Initializes this instance of the control.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		void Initialize(IParameter parameter);
		/// <summary>
		/// Releases this instance of the control.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		void Release(IParameter parameter);
		/// <summary>
		/// Notifies the client that the required parameter doesn't exist.
		/// </summary>
		void NotifyParameterNotFound();
		/// <summary>
		/// Notifies the specified parameter result.
		/// </summary>
		/// <param name="parameterResult">The parameter result.</param>
		void Notify(IParameterResult parameterResult);
	}
}
