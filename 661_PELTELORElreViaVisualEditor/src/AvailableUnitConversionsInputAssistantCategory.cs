/*
 * Lists the unit conversions of one unit conversion object in the input assistant. The target is
 * not taken from GetItems: SetObjectData must first store a project handle, an object guid and the
 * display name, and CollectItems reads the object from those stored fields. Until then the handle
 * is -1 and the result is an empty array.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Input assistant category for unit conversions
	/// </summary>
	[TypeGuid("{A63A082D-7687-4C89-BA87-FB7474D78B37}")]
	public class AvailableUnitConversionsInputAssistantCategory : IInputAssistantCategory, IUnitConversionInputAssistantCategory
	{
		public AvailableUnitConversionsInputAssistantCategory()
		{
		}
	
		#region IInputAssistantCategory implementation

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			IInputAssistantItem[] ret = CollectItems(bStructuredView, nProjectHandle, objectGuid);
			return ret;
		}

		public string Name
		{
			get
			{
				// Null until SetObjectData or the setter assigns it, because the field has no
				// initializer.
				return _stName;
			}
			set
			{
				_stName = value;
			}
		}

		public bool EnableStructuredView
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region IUnitConversionInputAssistantCategory Members

		public void SetObjectData(int nProjectHandle, System.Guid objGuid, string name)
		{
			this._nProjectHandle	= nProjectHandle;
			this._objGuid = objGuid;
			this._stName = name;
		}

		#endregion

		private UnitConversionInputAssistantItem[] CollectItems(bool bStructuredView, int nRequestingProjHandle, Guid gdrequestingObj)
		{
			ArrayList alItems = new ArrayList();
			if ( this._nProjectHandle != -1
				&& this._objGuid != Guid.Empty)
			{
				IMetaObject mos	= APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, this._objGuid);
				// If the stored guid names an object that is not a unit conversion object, the
				// cast gives null and the list stays empty.
				IUnitConversionObject unitConversionObject	= mos.Object as IUnitConversionObject;
				if (unitConversionObject != null)
				{
					foreach (IUnitConversionBase unitConversionUsage in unitConversionObject.ConversionList)
					{
						// Each conversion yields one item built from its name, its type's name and
						// its type's small icon.
						alItems.Add(new UnitConversionInputAssistantItem(unitConversionUsage.ConversionName, unitConversionUsage.ConversionType.Name, unitConversionUsage.ConversionType.SmallIcon));
					}
				}
			}
			UnitConversionInputAssistantItem[] unitConversionArray = new UnitConversionInputAssistantItem[alItems.Count];
			alItems.CopyTo(unitConversionArray);
			return unitConversionArray;
		}

		private int _nProjectHandle = -1;
		private string _stName;
		private Guid _objGuid;
	}
}
