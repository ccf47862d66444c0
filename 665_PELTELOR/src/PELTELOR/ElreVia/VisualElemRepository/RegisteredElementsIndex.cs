using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// The RegisteredElementsIndex class is used for internal persistency reasons only (type cannot be covered via type resolution)!
	/// </summary>
	#region 
	[TypeGuid("{FF4D519B-6FEA-455B-98A9-68CB3A4AD3D0}")]
    [StorageVersion("3.3.0.0")]
	class RegisteredElementsIndex : GenericObject2
	{
        /// <summary>
        /// Gets or sets the names of the registered element types stored.
        /// </summary>
        public string[] RegisteredTypeNames
        {
            // Returns a new array, so changing it does not affect the stored list. An empty list
            // gives a zero-length array.
            get
            {
                string[] result = new string[this._alRegisteredTypes.Count];
                this._alRegisteredTypes.CopyTo(result);
                return result;
            }
            set
            {
                // A null value is rejected. An empty array clears the list, and duplicate names
                // are stored as given.
                if (value == null) throw new ArgumentNullException("RegisteredTypeNames"); 
                this._alRegisteredTypes.Clear();
                this._alRegisteredTypes.AddRange(value);
            }
        }
        #region Members
        /// <summary>
        /// List that contains the names of the registered types.
        /// </summary>
        [DefaultSerialization("Types")]
        [StorageVersion("3.3.0.0")]
        ArrayList _alRegisteredTypes = new ArrayList();
        #endregion
    }
    #endregion
}
