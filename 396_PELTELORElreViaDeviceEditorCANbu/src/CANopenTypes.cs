using System;

using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Direction of a process data object as seen from the device; events and managers use it to
	/// pick which list is loaded, saved or announced.
	/// </summary>
	public enum PDOType
	{
		[ReleasedEnumMemberAttribute]
        TPDO,
		[ReleasedEnumMemberAttribute]
        RPDO
	}

	/// <summary>
	/// Marks when a configuration message is sent during start-up, or that it is sent by the
	/// application itself.
	/// </summary>
	public enum SDOType
	{
		/// <summary>
		/// SDO will be generated e.g. during I/O-Mapping and
		/// send on start of operational.
		/// </summary>
		[ReleasedEnumMemberAttribute]
        ImplicitSDO,
		/// <summary>
		/// SDO will be generated e.g. during I/O-Mapping and
		/// send on start of preoperational.
		/// </summary>
		[ReleasedEnumMemberAttribute]
        SendBeforeConfigSDO,
		/// <summary>
		/// see ImplicitSDO and SendBeforeConfigSDO
		/// </summary>
		[ReleasedEnumMemberAttribute]
        CreateAllSDO,
		/// <summary>
		/// SDO created by the user e.g. via dialog.
		/// The dialog Mapper does not remove it during generation
		/// and send it manually in the application.
		/// </summary>
		[ReleasedEnumMemberAttribute]
		UserSDO
	}	

	/// <summary>
	/// Raised after the configuration message list of a device has been generated, so listeners can
	/// inspect or change the list.
	/// </summary>
	[ReleasedClassAttribute]
	public class ImplicitSDOGenerationEventArgs : EventArgs
	{
		public ImplicitSDOGenerationEventArgs(IMetaObject	metaDevice,
											  IList<ISDO>	lSDOList)
		{
			// The arguments hand over the given references as they stand; a listener works on the
			// very list it received.
			m_MetaObject = metaDevice;
			m_SDOList = lSDOList;
		}

		IMetaObject	m_MetaObject;
		IList<ISDO>	m_SDOList;

		/// <summary>
		/// Returns the IMetaObject of the device
		/// </summary>
		public IMetaObject MetaObject{ get { return m_MetaObject; } }
		/// <summary>
		/// Returns a list of all generated ISDOs
		/// </summary>
		public IList<ISDO> SDOList { get { return m_SDOList; } }
	}

	/// <summary>
	/// Raised after the automatic mapping has been generated; one event covers a single direction,
	/// given by the type.
	/// </summary>
	[ReleasedClassAttribute]
	public class AutoPDOMappingGenerationEventArgs : EventArgs
	{		
		/// <summary>
		/// The list holds mappings of the direction named by eType only, so listeners need not
		/// filter by direction.
		/// </summary>
		public AutoPDOMappingGenerationEventArgs(IMetaObject	metaDevice,
												IList<IPDO>		lPDOList,
												PDOType			eType)
		{
			m_MetaObject = metaDevice;
			m_PDOList = lPDOList;
			m_Type = eType;
		}

		IMetaObject		m_MetaObject;
		IList<IPDO>		m_PDOList;
		PDOType			m_Type;

		/// <summary>
		/// Returns the IMetaObject of the device
		/// </summary>
		public IMetaObject MetaObject{ get { return m_MetaObject; } }
		/// <summary>
		/// Returns a list of all generated IPDOs
		/// </summary>
		public IList<IPDO> PDOList { get { return m_PDOList; } }
		/// <summary>
		/// Returns the type of the PDOs
		/// </summary>
		public PDOType Type { get { return m_Type; } }
	}
}
