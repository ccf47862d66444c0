using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    /// <summary>
    /// Models a single element of the Visu_Type Enum
    /// </summary>
    public class VisuType
    {
        string _stEnum;
        int _int;

        /// <summary>
        /// VisuType
        /// </summary>
        /// <param name="stEnumWithoutBase">the enum without base, e.g. Sizable</param>
        /// <param name="intVal">the integer constant</param>
        public VisuType(string stEnumWithoutBase, int intVal)
        {
            // For example, "Sizable" becomes "Visu_Types.Sizable".
            _stEnum = string.Format("Visu_Types.{0}", stEnumWithoutBase);
            _int = intVal;
        }
        public string EnumValue
        {
            get { return _stEnum; }
        }

        public int Value
        {
            get { return _int; }
        }
    }
}
