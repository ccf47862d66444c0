namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Describes how a variable shall be used.
	/// </summary>
	[System.Flags]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public enum InputVariableFlags
	{
		/// <summary>
		/// Zero flags.
		/// </summary>
		/// <constant name="None" type="InputVariableFlags" />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		None = 0,
		
		/// <summary>
		/// The variable is writable.
		/// </summary>
		/// <constant name="Writable" type="InputVariableFlags" />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Writable = 1,
		// The names 671's input checks read: a variable that must be writable, one that is read
		WritableRequired = Writable, ReadAccess = 2,
		// The element model's input actions' (663) names of a variable written by the action (the toggled variable, an
		// assignment's target)
		LeftValue = Writable, OUTPUTVARIABLE = Writable,
		// a variable the input box writes in simulation mode too
		SimulationModeWriteable = 4
	}
}
