// InputHandlingArrayDeclaration.cs

using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Array declaration needed by the input handling code
    /// </summary>
    internal class InputHandlingArrayDeclaration : IArrayDeclaration
    {
        private string _stBaseType;
        private int _iLowerBound;
        private int _iUpperBound;
        private string _stVariableName;

        /// <summary>
        /// Shared marker whose placeholder values pass the constructor checks: the strings are
        /// non-empty and the bounds 0..0 are equal.
        /// </summary>
        public static readonly IArrayDeclaration UsesArrayDeclarationSignal = new InputHandlingArrayDeclaration("dummy", "dummy", 0, 0);

        /// <summary>
        /// Checks run in order: base type, bounds, then name. Null strings throw
        /// ArgumentNullException and empty strings throw ArgumentException. Equal bounds are
        /// allowed, so 5..5 is accepted as a single element, while 6..5 throws.
        /// </summary>
        public InputHandlingArrayDeclaration(string stBaseType, string stVariableName, int iLowerBound, int iUpperBound)
        {
            if (stBaseType == null)
            {
                throw new ArgumentNullException("stBaseType");
            }
            if (stBaseType.Length == 0)
            {
                throw new ArgumentException("stBaseType");
            }
            if (iLowerBound > iUpperBound)
            {
                throw new ArgumentException("iLowerBound, iUpperBound");
            }
            if (stVariableName == null)
            {
                throw new ArgumentNullException("stVariableName");
            }
            if (stVariableName.Length == 0)
            {
                throw new ArgumentException("stVariableName");
            }

            _stBaseType = stBaseType;
            _stVariableName = stVariableName;
            _iLowerBound = iLowerBound;
            _iUpperBound = iUpperBound;
        }

        public string VariableName
        {
            get { return _stVariableName; }
        }

        public string BaseType
        {
            get { return _stBaseType; }
        }

        public int LowerBound
        {
            get { return _iLowerBound; }
        }

        public int UpperBound
        {
            get { return _iUpperBound; }
        }
    }
}
