using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Arguments for contributing language model code of a device</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceLanguageModelEventArgs
	{
		/// <summary>
		/// handle of the project
		/// </summary>
		int ProjectHandle { get; }

		/// <summary>
		/// guid of the device object
		/// </summary>
		Guid DeviceObjectGuid { get; }

		/// <summary>
		/// guid of the plc logic object
		/// </summary>
		Guid PlcLogicGuid { get; }

		/// <summary>
		/// guid of the application
		/// </summary>
		Guid ApplicationGuid { get; }

		/// <summary>
		/// <para>Adds a contribution to the language model</para>
		/// </summary>
		/// <param name="stLanguageModel">language model text</param>
		void AddLanguageModelContribution(string stLanguageModel);

		/// <summary>
		/// <para>Adds a compiler message</para>
		/// </summary>
		/// <param name="guidObject">guid of the object the message belongs to</param>
		/// <param name="lPosition">position of the message</param>
		/// <param name="stMessage">message text</param>
		/// <param name="messageType">type of the message</param>
		/// <param name="whenToShow">when the message shall be shown</param>
		void AddMessage(Guid guidObject, long lPosition, string stMessage, CompilerMessage messageType, CompilerMessageWhen whenToShow);
	}
}
