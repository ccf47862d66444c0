/*
 * Holds the description of one additional module: its type, two GVL instance names, a GVL guid,
 * and a list of parameters that callers can change. The constructor fixes everything except the
 * parameter list. The properties are read-only views of that state. CompareTo orders modules by
 * the two instance names and the guid text.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.Safety.NetVar
{
	internal class AdditionalModule : IAdditionalModuleData, IComparable
	{
		private int _nModuleType = 0;
		private string _stGVLInstance = string.Empty;
		private string _stGVLParameterInstance = string.Empty;
		private Guid _guidGVl;
		private List<IAdditionalModuleParameter> _liParameters = new List<IAdditionalModuleParameter>();

		public AdditionalModule(int nModuleType, string stGVLInstance, string stGVLParameterInstance, Guid guidGVL)
		{
			_nModuleType = nModuleType;
			_stGVLInstance = stGVLInstance;
			_stGVLParameterInstance = stGVLParameterInstance;
			_guidGVl = guidGVL;
		}

		#region IAdditionalModuleData Members

		public int ModuleType
		{
			get { return _nModuleType; }
		}

		public string GVLInstance
		{
			get { return _stGVLInstance; }
		}

		public string GVLParameterInstance
		{
			get { return _stGVLParameterInstance; }
		}

		public Guid GuidGVL
		{
			get { return _guidGVl; }
		}

		/// <summary>
		/// Returns the internal list itself, not a copy, so parameters that callers add (for
		/// example through NVLHelper.AddNetVarConfigAsParameters) stay with this module.
		/// </summary>
		public System.Collections.Generic.ICollection<IAdditionalModuleParameter> ParameterList
		{
			get { return _liParameters; }
		}
		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// A null argument casts to null and reaches the ArgumentNullException. An object of
			// another type throws InvalidCastException on this cast.
			AdditionalModule add = (AdditionalModule)obj;
			if (add == null)
			{
				throw new ArgumentNullException("obj");
			}
			// The key is the two instance names and the guid string joined with no separator.
			// CompareTo on strings uses a culture-sensitive comparison.
			String identThis = GVLInstance + GVLParameterInstance + GuidGVL.ToString();
			String identOther = add.GVLInstance + add.GVLParameterInstance + add.GuidGVL.ToString();
			return identThis.CompareTo(identOther);
		}

		#endregion
	}
}
