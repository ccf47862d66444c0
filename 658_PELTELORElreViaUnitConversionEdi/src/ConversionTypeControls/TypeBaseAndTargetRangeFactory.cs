using System;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls {
	#region class TypeBaseAndTargetRangeFactory
	/// <summary>
	/// Factory for the conversion type "BaseAndTargetRange".
	/// </summary>
	[TypeGuid("{C9F51605-AB33-4B07-B9F4-544ECADCF991}")]
	public class TypeBaseAndTargetRangeFactory : IConversionTypeFactory {
		#region IConversionTypeFactory Members
		/// <summary>
		/// Index for position in the Toolbox control, where the new type will be placed.
		/// </summary>
		public int Index {
			get { return 40; }
		}
		/// <summary>
		/// The name shown in the conversion type combo box.
		/// </summary>
		public string Name {
			get {
				// Same name and icon as TypeBaseAndTargetRangeObject, so the type looks the same
				// in the toolbox and once it is created.
				return global::PELTELOR.ElreVia.UnitConversionEditor.Strings.BaseAndTargetRange;
			}
		}
        /// <summary>
        /// The Icon.
        /// </summary>
        public Icon SmallIcon {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.BaseAndTarget.ico");
            }
        }
		/// <summary>
		/// Create an instance of the conversion type object. Each call creates a new instance.
		/// </summary>
		/// <returns>The conversion type.</returns>
		public IConversionType CreateConversionType() {
			// Every new object starts with all four bounds set to "0".
			return new TypeBaseAndTargetRangeObject();
		}
		#endregion
	}

	#endregion
}
