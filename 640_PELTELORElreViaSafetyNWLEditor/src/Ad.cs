using System;
using System.Drawing;
using System.Resources;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Constants of the safety editor.
	/// </summary>
	internal static class Ad
	{
		/// <summary>
		/// Is this a safety editor? (always true).
		/// </summary>
        public static bool IsSafetyEditor
        {
			get
			{
				return true;
			}
		}


		/// <summary>
		/// The Type of the ImplementationObject.
		/// </summary>
        public static Type ImplementationObjectType
        {
			get
			{
				// The implementation object type here is always the safety interface.
				return typeof(ISafetyNWLImplementationObject);
			}
		}
		
		
		/// <summary>
		/// The Default Boolean type in Safety context.
		/// </summary>
		public static string DefaultBooleanType
		{
			get
			{
				// The default Boolean type comes from SafetyTypes.stBOOL.
				return SafetyTypes.stBOOL;
			}
		}


		public static Icon OptionEditorIcon
		{
			get
			{
				return APEnvironment.SafetyColors.Icons.SafetyIconNWL;
			}
		}
	}
}
