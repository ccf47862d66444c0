/*
 * Exposes the validation block of an EtherCAT command: expected data, a mask and a timeout. Data
 * and DataMask return null when absent, keeping that case apart from an empty array, and each read
 * builds a new list.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;

namespace PELTELOR.ElreVia.Ethercat
{
	public class ECatCmdValidate : IECatCmdValidate
	{
		private readonly EtherCATConfigClass.ECatCmdTypeValidate _eCatCmdValidate;

		/// <summary>
		/// The cast throws InvalidCastException if the object is not an ECatCmdTypeValidate;
		/// ECatCmd passes only non-null Item1 values here.
		/// </summary>
		public ECatCmdValidate(object eCatCmdValidate)
		{
			_eCatCmdValidate = (EtherCATConfigClass.ECatCmdTypeValidate)eCatCmdValidate;
		}

		public IList<byte> Data
		{
			get 
			{
				if (_eCatCmdValidate.Data == null)
				{
					return null;
				}

				return new LList<byte>(_eCatCmdValidate.Data);
			}
		}

		public IList<byte> DataMask
		{
			get 
			{
				if (_eCatCmdValidate.DataMask == null)
				{
					return null;
				}

				return new LList<byte>(_eCatCmdValidate.DataMask);
			}
		}

		public int Timeout
		{
			get { return _eCatCmdValidate.Timeout; }
		}
	}
}
