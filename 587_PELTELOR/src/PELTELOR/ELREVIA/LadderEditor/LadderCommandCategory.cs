using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ELREVIA.LadderEditor {
	/// <summary>The category of the ladder editor's commands (declared by no part; written from the commands that name
	/// it, LegacyConversionCommand and CommandBase, and from the Resource designer's CommandCategory_Name and
	/// CommandCategory_Description).</summary>
	[TypeGuid( "{5B0C6A1E-3F7D-4E2A-9C41-7A8D2E6F4930}" )]
	public class LadderCommandCategory : ICommandCategory {
		public string Text { get { return Resource.CommandCategory_Name; } }

		public string Description { get { return Resource.CommandCategory_Description; } }

		/// <summary>The type guid of this category, read from its TypeGuid attribute.</summary>
		public static Guid TypeGuid {
			get { return ((TypeGuidAttribute)typeof( LadderCommandCategory ).GetCustomAttributes( typeof( TypeGuidAttribute ), false )[0]).Guid; }
		}
	}
}
