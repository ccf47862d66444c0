/*
 * Object property that carries one Guid, stored under the name UpdateTaskGuid, and exposes it
 * through the named-value serialization interface so it can be written and restored with its owner
 * object.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	[TypeGuid("{D0FA2C75-8D42-41cb-987B-7DE070AFC7F3}")]
	public class IoSliceProperty : IObjectProperty
	{
		public const string ValueNameUpdateTaskGuid = "UpdateTaskGuid";
		private Guid guidUpdateTask;
		private string[] serializableValueNames = new string[] { ValueNameUpdateTaskGuid };

#region constructor

		public IoSliceProperty()
		{
		}

		public IoSliceProperty(Guid guidUpdateTask)
		{
			this.guidUpdateTask = guidUpdateTask;
		}
#endregion constructor

#region IObjectProperty Members

		public void AfterDeserialize()
		{
		}

		public void BeforeSerialize()
		{
		}

		public object GetSerializableValue(string stValueName)
		{
			if (stValueName == ValueNameUpdateTaskGuid)
				return guidUpdateTask;

			return null;
		}

		public string[] SerializableValueNames
		{
			get { return this.serializableValueNames; }
		}

		public void SetSerializableValue(string stValueName, object value)
		{
			// Values under any other name, and values that are not a Guid, are ignored and leave
			// the stored Guid unchanged.
			if (stValueName == ValueNameUpdateTaskGuid
				&& value is Guid)
			{
				guidUpdateTask = (Guid)value;
			}
		}

#endregion

#region ICloneable Members

		public object Clone()
		{
			return new IoSliceProperty(this.guidUpdateTask);
		}

#endregion

#region IComparable Members

		public int CompareTo(object obj)
		{
			// Only the stored Guid is compared: anything that is not an IoSliceProperty, or that
			// holds a different Guid, returns -1.
			if (obj is IoSliceProperty
				&& this.guidUpdateTask == (Guid)((IoSliceProperty)obj).GetSerializableValue(ValueNameUpdateTaskGuid))
				return 0;
			return -1;
		}

#endregion
	}
}
