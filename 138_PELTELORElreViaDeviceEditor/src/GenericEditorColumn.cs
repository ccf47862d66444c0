/*
 * Lists the columns of the generic parameter editor; IDeviceParameterHideColumnFactory receives
 * one of them when deciding whether that column is hidden.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DeviceRepository;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.ObjectManager;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Reflection;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.DataBuffer;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GenericControl;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// column which is displayed in the generic editor
  /// values 0 - 1 and 10 cannot be changed cause services reference on them
	/// </summary>
	public enum GenericEditorColumn
	{
		/// <summary>
		/// No member has an explicit value, so each takes its position: MappedVariable is 0,
		/// FlagCreateVariable 1 and Description 10. Inserting or reordering members would shift
		/// these numbers.
		/// </summary>
		[ReleasedEnumMember]
		MappedVariable,
		[ReleasedEnumMember]
		FlagCreateVariable,
		[ReleasedEnumMember]
		Name,
		[ReleasedEnumMember]
		IECAddress,
		[ReleasedEnumMember]
		Type,
		[ReleasedEnumMember]
		Value,
		[ReleasedEnumMember]
		OnlineValue,
    [ReleasedEnumMember]
    PreparedValue,
    [ReleasedEnumMember]
    DefaultValue,
    [ReleasedEnumMember]
    Unit,
    [ReleasedEnumMember]
    Description
	}
}
