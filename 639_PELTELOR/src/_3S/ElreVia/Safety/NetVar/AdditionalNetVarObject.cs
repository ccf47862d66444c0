/*
 * Pairs a GVL's object guid and message guid with its net-variable properties. All three are set
 * once in the constructor and exposed read-only. CompareTo orders instances by the string form of
 * the properties' list identifier, so objects with equal identifiers compare as equal.
 */
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;
using System;

namespace _3S.ElreVia.Safety.NetVar
{
	/// <summary>
	/// This class represents a corresponding AdditionalNetVarObject to a given GVL.
	/// </summary>
	internal class AdditionalNetVarObject : IAdditionalNetVarObject, IComparable
	{
		private Guid _guidObjectGuid;
		private Guid _guidMessageGuid;
		private INetVarProperties _nvpProperties;
		private String _stGVLInstance = String.Empty;
		private String _stGVLParameterInstance = String.Empty;
		private System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.IAdditionalModuleParameter> _liParameters = new System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.IAdditionalModuleParameter>();

		public AdditionalNetVarObject(Guid guidObjGuid, Guid guidMsgGuid, INetVarProperties nvpProperties)
		{
			_guidObjectGuid = guidObjGuid;
			_guidMessageGuid = guidMsgGuid;
			_nvpProperties = nvpProperties;
		}

		#region IAdditionalNetVarObject Members

		public Guid ObjectGuid
		{
			get { return _guidObjectGuid; }
		}

		public Guid MessageGuid
		{
			get { return _guidMessageGuid; }
		}

		public INetVarProperties Properties
		{
			get { return _nvpProperties; }
		}

		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// A null argument casts to null and reaches the ArgumentNullException. An object of
			// another type throws InvalidCastException here.
			AdditionalNetVarObject add = (AdditionalNetVarObject)obj;
			if (add == null)
			{
				throw new ArgumentNullException("obj");
			}
			// The comparison is on the text of ListIdentifier, so its order is string order, not
			// the order of the underlying value.
			String identThis = Properties.ListIdentifier.ToString();
			String identOther = add.Properties.ListIdentifier.ToString();
			return identThis.CompareTo(identOther);
		}

		#endregion
	}
}
