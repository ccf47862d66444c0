using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    /// <summary>
    /// Contains name and value of a parameter assignment of a frame that should be assigned to a frame methode.
    /// Extracted from the search string of a 'Frame by Type or Instance'-filter.
    /// </summary>
    public  class FrameParameterAssignmentInfo
    {
        private string _varName;
        private string _value;

        /// <summary>
        /// Both values must be non-empty. The name is the frame parameter whose type matched, and
        /// the value is the filter text exactly as typed.
        /// </summary>
        internal FrameParameterAssignmentInfo(string varName, string value)
        {
            Debug.Assert(!string.IsNullOrEmpty(varName), "!string.IsNullOrEmpty(varName)");
            Debug.Assert(!string.IsNullOrEmpty(value), "!string.IsNullOrEmpty(value)");

            _varName = varName;
            _value = value;
        }

        internal string VariableName { get { return _varName; } }
        internal string Value { get { return _value; } }
    }
}
