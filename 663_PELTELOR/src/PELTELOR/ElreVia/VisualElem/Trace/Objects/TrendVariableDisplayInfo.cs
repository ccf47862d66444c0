/*
 * Pairs a variable name with a visibility value, both plain strings, as one entry of
 * DiagramSettings.VariableSettings. Both strings start as null when the parameterless constructor
 * is used. Neither the constructors nor the setters check or interpret them.
 */
using System.Diagnostics;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
	[TypeGuid("{C8D186DF-BAD9-41DF-98B5-78CA9F4E3150}"), StorageVersion("3.5.12.0")]
    internal class TrendVariableDisplayInfo : GenericObject2, ITrendVariableDisplayInfo
    {
        [DefaultSerialization("VariableName"), StorageVersion("3.5.12.0"), StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CreateClone)]
        string _variableName;

        [DefaultSerialization("VisibilityValue"), StorageVersion("3.5.12.0"), StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CreateClone)]
        string _visibilityValue;

        public TrendVariableDisplayInfo()
        { 
        }

        /// <summary>
        /// Both strings are stored exactly as given, including null.
        /// </summary>
        internal TrendVariableDisplayInfo(string variablename, string visibilityValue)
        {
            this._variableName = variablename;
            this._visibilityValue = visibilityValue;
        }

        #region ITrendVariableDisplayInfo Member

        public string VariableName
        {
            get
            {
                return this._variableName;
            }
            set
            {
                this._variableName = value;
            }
        }

        public string VisibilityValue
        {
            get
            {
                return this._visibilityValue;
            }
            set
            {
                this._visibilityValue = value;
            }
        }

        #endregion
    }
}
