namespace _3S.ElreVia.Safety.NetVar
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using _3S.ElreVia.SafetyEditor.CodeFormat;
	using _3S.ElreVia.SafetyEditor;
	using PELTELOR.ElreVia.ApplicationObject;

	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.SafetyEditor.TargetSettings;

	using PELTELOR.ElreVia.PlcLogicObject;


	/// <summary>
	/// This struct enables to define fields with names in the channel structure.
	/// </summary>
	public struct NameAndType
	{
		/// <summary>
		/// The name of the respective field in the channel structure.
		/// NOT to be confused with the name of the (read- or write global) variable!
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// This field holds the Type and enables to give the calling code generation routine of the field the information,
		/// how the field shall be code generated.
		/// </summary>
		public CodeFormatBaseType Type { get; set; }

		/// <summary>
		/// Signals, whether the respective variable is commented out by the user.
		/// </summary>
		public bool OutCommented { get; set; }

		/// <summary>
		/// Signals, whether the offset of the respective field is written into the value table.
		/// </summary>
		public bool WriteOffsetIntoValueTable { get; set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="type"></param>
		/// <param name="outcommented"></param>
		public NameAndType(String name, CodeFormatBaseType type, bool outcommented)
		{
			// Resetting to the default first assigns every auto-property before the setters run,
			// which the struct constructor needs so that it can call them.
			this = new NameAndType();
			Name = name;
			Type = type;
			OutCommented = outcommented;
			// Defaults to true; the channel layout clears it for boolean fields that do not start
			// on a byte boundary.
			WriteOffsetIntoValueTable = true;
		}
	}
}
