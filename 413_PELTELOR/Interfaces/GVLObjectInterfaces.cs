using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// A global variable list object: its declaration is the embedded variable declaration object.
	/// </summary>
	[ReleasedInterface]
	public interface IGVLObject : IObject
	{
		IVarDeclObject Interface { get; }

		IEmbeddedObject[] EmbeddedObjects { get; }
	}

	/// <summary>
	/// A global variable list that may be sent over the network; null settings where it is not.
	/// </summary>
	[ReleasedInterface]
	public interface IGVLObject2 : IGVLObject
	{
		INetVarProperties NetVarProperties { get; set; }

		/// <summary>New settings with their own task slots, not yet given to the list (the GVL editor, 238).</summary>
		INetVarProperties CreateNetVarProperties();
	}

	/// <summary>
	/// A global variable list that may be linked to a file it exports to or imports from.
	/// </summary>
	[ReleasedInterface]
	public interface IGVLObject3 : IGVLObject2
	{
		void UpdateFileLink();

		/// <summary>Whether the list holds parameters (read by the PLCopenXML plug-in, 370).</summary>
		bool ParameterList { get; set; }
	}

	[ReleasedInterface]
	public interface IGVLObject4 : IGVLObject3
	{
		/// <summary>Whether the list's attributes apply to the variables that follow them (the GVL editor's compare, 238).</summary>
		bool AddAttributeSubsequent { get; set; }
	}

	/// <summary>
	/// A global variable list that one task writes and every other task reads a copy of.
	/// </summary>
	[ReleasedInterface]
	public interface ITasklocalGVLObject : IGVLObject
	{
		Guid GuidTaskForWriteAccess { get; set; }
	}

	/// <summary>
	/// An object whose settings include those of a network variable list.
	/// </summary>
	[ReleasedInterface]
	public interface IHasNetVarProperties
	{
	}

	/// <summary>
	/// The list of retain-persistent variables of an application.
	/// </summary>
	[ReleasedInterface]
	public interface IPersistentGVLObject : IGVLObject
	{
	}

	[ReleasedInterface]
	public interface IPersistentGVLObject2 : IPersistentGVLObject
	{
		/// <summary>Drops the stored variable order, so that the list is built again from the declaration.</summary>
		void CleanList();

		// The persistent list's commands of the GVL editor (238): store the online values, write them back, and
		// whether the device keeps the list as extended persistent data.
		int SaveActualValues();

		bool RestoreValues();

		bool ExtendedPersistent();
	}

	[ReleasedInterface]
	public interface IPersistentGVLObject3 : IPersistentGVLObject2
	{
		/// <summary>Whether the declaration no longer matches the stored variable order.</summary>
		bool CheckIfListIsChanged();
	}

	/// <summary>
	/// One variable of the persistent list as it was last stored.
	/// </summary>
	[ReleasedInterface]
	public interface IPersistentVariable
	{
		// The variable's name, declared type and type class (the recipe manager's persistent value storage, 634, sets them).
		string Name { get; set; }

		string Type { get; set; }

		string TypeUserdef { get; set; }
	}

	/// <summary>
	/// Whether a linked file is written from the list or read into it.
	/// </summary>
	public enum LinkType
	{
		Export,
		Import,
		// The list is the file's whole content (the task-local GVL editor, 238, does not edit such a list).
		Complete = 2
	}

	/// <summary>
	/// The file a global variable list is linked to, with the time the file was last written or read.
	/// </summary>
	[ReleasedInterface]
	public interface IFileLink
	{
		string FileName { get; set; }

		LinkType Linkage { get; set; }

		long TimeStamp { get; set; }
	}

	/// <summary>
	/// The network settings of a global variable list that is sent, or of a network variable list that receives it.
	/// </summary>
	[ReleasedInterface]
	public interface INetVarProperties : ICloneable
	{
		Guid guidTaskStartSlot { get; set; }
		Guid guidTaskEndSlot { get; set; }
		bool Acknowledge { get; set; }
		bool Checksum { get; set; }
		bool Enabled { get; }
		// The file the receiver reads the sender's list from (read by the IEC exchange plug-in, 507).
		string ImportFileName { get; set; }
		string EventVariable { get; set; }
		string Interval { get; set; }
		string ListIdentifier { get; set; }
		string MinimumGap { get; set; }
		bool PackVariables { get; set; }
		string ProtocolName { get; set; }
		string TaskName { get; set; }
		bool TransmitCyclic { get; set; }
		bool TransmitOnChange { get; set; }
		bool TransmitOnEvent { get; set; }
		bool GetParameterValue(string stParameterName, out string stValue);
		bool HasEqualSettings(INetVarProperties nwProps);
	}

	[ReleasedInterface]
	public interface INetVarProperties2 : INetVarProperties
	{
		/// <summary>Gives the list new task start and end slots.</summary>
		void CreateGuids();
	}

	[ReleasedInterface]
	public interface INetVarProperties3 : INetVarProperties2
	{
		/// <summary>Reads the settings from the NetvarSettings element below the given node of an exported list.</summary>
		bool Import(System.Xml.XmlNode xmlRoot);
	}
}
