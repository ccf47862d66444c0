/*
 * Writes a channel's function parameter through the editor host. When the new function value is
 * not in the allowed list, it also writes 0xFF to the dependent function parameter, which switches
 * that channel off.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider
{
	class AnalogFunctionSwitchOffChannelGridProvider : DefaultGridValueProvider
	{
		private const byte constChannelOffValue = 0xFF;
		private List<byte> functionValuesDependedChannelCanBeUsed;
		private long parameterIDOfDependedFunction;

		public AnalogFunctionSwitchOffChannelGridProvider(TableCell cell, ISliceEditorHost parameterHost,
					long parameterIDOfMyFunction, long parameterIDOfDependedFunction, List<byte> functionValuesDependedChannelCanBeUsed)
			: base(cell, parameterHost, parameterIDOfMyFunction)
		{
			this.functionValuesDependedChannelCanBeUsed = functionValuesDependedChannelCanBeUsed;
			this.parameterIDOfDependedFunction = parameterIDOfDependedFunction;
		}

		/**
		 * <summary>Overridden, because we need additional functionality.</summary>
		 */
		protected override void WriteParameterValue(ParameterValue newValue)
		{
			parameterHost.WriteParameterValue(this, newValue);

			// The new value is parsed from its text as a byte. For example, with an allowed list
			// of {1, 2}, a new value of 3 triggers the second write.
			if (!functionValuesDependedChannelCanBeUsed.Contains(byte.Parse(newValue.Value.ToString())))
			{
				parameterHost.WriteParameterValue(this, new ParameterValue(parameterIDOfDependedFunction, constChannelOffValue));
			}
		}
	}
}
