using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compatibility;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// Stores the documentation of an object persistently.
	/// </summary>
	[TypeGuid("{613C3058-08E8-47fc-A572-4B88D0C9FFC8}")]
	[StorageVersion("3.4.4.0")]
	public class DocumentationProperty : GenericObject2, IDocumentationProperty	
	{
		#region Attributes

		/// <summary>
		/// The documentation.
		/// </summary>
		[DefaultSerialization("Documentation")]
		[StorageVersion("3.4.4.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private string _stDocumentation = string.Empty;

		#endregion

		#region Properties

		/// <summary>
		/// Gets/sets the documentation.
		/// </summary>
		public string Documentation
		{
			get { return _stDocumentation; }
			// Null is accepted here. Readers such as Reload treat null the same as the empty
			// default.
			set { _stDocumentation = value; }
		}

		/// <summary>
		/// The type guid of this property.
		/// </summary>
		public static Guid Guid
		{
			// The value is read from the TypeGuid attribute on every access. If that attribute is
			// removed, the [0] index throws. Changing the attribute's GUID changes the key the
			// control uses to find the stored property.
			get
			{
				// Trace 3625242.0014: typeguids need to be read from attibutes of types
				// To be future-proof that property may get replaced by a dynamic version or changed, we dont do it
				// via the magic header in the class
				TypeGuidAttribute guidAttr = (TypeGuidAttribute)typeof(DocumentationProperty).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
				return guidAttr.Guid;
			}
        }
		#endregion
	}

}
