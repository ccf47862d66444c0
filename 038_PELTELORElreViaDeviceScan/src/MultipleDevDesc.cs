/*
 * Keeps an ordered list of candidate device descriptions, a selected index, and the last selected
 * description, which outlives ClearDevDescs. SelectedIndex and the SelectedDevsDesc setter refresh
 * that remembered description after each change. The getter falls back to it whenever the index is
 * out of range. CopyTo duplicates the list and selection state into another instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceScan
{
	public class MultipleDevDesc
	{
		#region Properties

		/// <summary>
		/// Gets the selected device identification.
		/// </summary>
		/// <value>device identification.</value>
		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DevIdent
		{
			// Null only when there is neither an in-range selection nor a remembered description.
			get { return (SelectedDevsDesc != null) ? SelectedDevsDesc.DeviceIdentification : null; }
		}

		#endregion Properties

		#region Public Methods

		/// <summary>
		/// Adds the device description.
		/// </summary>
		/// <param name="Devdescs">The device descriptions.</param>
		public void AddDevdescRange(IList<IDeviceDescription> Devdescs)
		{
			// Only the first fill of an empty list touches the selection. If the new range
			// contains the remembered description, its position is restored; otherwise index 0 is
			// chosen after adding. For example, with B remembered, [A,B,C] gives 1 and [A,C] gives
			// 0.
			bool bSelectAfter = false;
			if (liDevsDesc.Count == 0)
			{
				if (Devdescs.Contains(_lastSelectedDevdesc))
				{
					iSelectedListIndex = Devdescs.IndexOf(_lastSelectedDevdesc);				
				}
				else
				{
					bSelectAfter = true;		
				}
			}

			liDevsDesc.AddRange(Devdescs);

			if (bSelectAfter)
			{
				if (liDevsDesc.Count > 0)
				{
					SelectedIndex = 0;
				}
			}
		}
	
		public void ClearDevDescs()
		{
			liDevsDesc.Clear();
			iSelectedListIndex = -1;
		}
		
		#endregion Methods

		#region Properties

		/// <summary>
		/// Gets the device descriptions.
		/// </summary>
		/// <value>device descriptions.</value>
		public IList<IDeviceDescription> DeviceDescriptions
		{
			get { return this.liDevsDesc.AsReadOnly(); }
		}

		/// <summary>
		/// Gets or sets the selected index or -1.
		/// </summary>
		/// <value>selected index or -1.</value>
		public int SelectedIndex
		{
			get { return this.iSelectedListIndex; }
			set 
			{
				// Values outside -1 to Count-1 are silently ignored. Setting -1 keeps the
				// remembered description, because the getter then returns it.
				if ((value >= -1) && (value < this.liDevsDesc.Count))
				{
					this.iSelectedListIndex = value; 
					this._lastSelectedDevdesc = this.SelectedDevsDesc;
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected device description or null.
		/// </summary>
		/// <value>selected device description or null.</value>
		public IDeviceDescription SelectedDevsDesc
		{
			get 
			{
				if (this.iSelectedListIndex >= 0 && this.iSelectedListIndex < this.liDevsDesc.Count)
				{
					return this.liDevsDesc[this.iSelectedListIndex];
				}
				return _lastSelectedDevdesc;
			}
			set
			{
				// A description not yet in the list is appended, so this setter can grow the list.
				// Null sets the index to -1 but, via the getter fallback, keeps the remembered
				// description.
				if (value != null)
				{
					if (!this.liDevsDesc.Contains(value))
					{
						this.liDevsDesc.Add(value);
					}
					this.iSelectedListIndex = this.liDevsDesc.IndexOf(value);
				}
				else
				{
					this.iSelectedListIndex = -1;
				}
				this._lastSelectedDevdesc = this.SelectedDevsDesc;
			}
		}

		#endregion Properties

		#region Internal Methods

		/// <summary>
		/// Appends to the clone's list. ScannedDevice.CopyTo passes a fresh instance, so there the
		/// clone gets the same entries and index.
		/// </summary>
		public void CopyTo(MultipleDevDesc clone)
		{
			clone.iSelectedListIndex = this.iSelectedListIndex;
			clone._lastSelectedDevdesc = this._lastSelectedDevdesc;
			foreach (IDeviceDescription devDesc in this.liDevsDesc)
			{
				clone.liDevsDesc.Add(devDesc);
			}			
		}

		#endregion

		#region Private fields

		private IDeviceDescription _lastSelectedDevdesc = null;
		private readonly LList<IDeviceDescription> liDevsDesc = new LList<IDeviceDescription>();
		private int iSelectedListIndex = -1;
		#endregion Private Fields
	}
}
