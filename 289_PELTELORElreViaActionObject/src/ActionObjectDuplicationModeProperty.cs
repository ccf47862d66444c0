/*
 * Holds one boolean, exposed as Deep. It is stored as a serializable object property under the
 * name "Embedded", and the Guid property gives its type identity.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ActionObject
{
	[TypeGuid("{6A58C9AE-B0E2-4127-8D9C-CBFC36A09580}")] //DO NOT CHANGE!
	[StorageVersion("3.5.9.0")]
	public class ActionObjectDuplicationModeProperty : GenericObject2, IActionObjectDuplicationModeProperty
	{
		/// <summary>
		/// Reads the Guid from this class's own TypeGuid attribute. Index 0 is filled because the
		/// attribute is declared directly on the class.
		/// </summary>
		static public Guid Guid { get { return ((TypeGuidAttribute)typeof(ActionObjectDuplicationModeProperty).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

		/// <summary>
		/// The field keeps the serialized name "Embedded" while the public property is called Deep.
		/// </summary>
		[DefaultSerialization("Embedded")]
		[StorageVersion("3.5.9.0")] 
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		protected bool _bEmbedded = false;

		#region IActionObjectDuplicationModeProperty Members

		/////////////////////////////////////////////////////////////////////
		public bool Deep
		{
			get { return _bEmbedded; }
			set { _bEmbedded = value; }
		}

		#endregion
	}
}
