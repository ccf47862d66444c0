// InputActionCodeGenerationData.cs

using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Basic data passed to the input actions during code generation
    /// </summary>
    public class InputActionCodeGenerationDataBase : IInputCodeGenerationData
    {
        private long _lPos;
        private IVisualElem _elem;

        /// <summary>
        /// Stores both values unchecked; elem may be null.
        /// </summary>
        public InputActionCodeGenerationDataBase(long lBasePos, IVisualElem elem)
        {
            _lPos = lBasePos;
            _elem = elem;
        }

        public long BasePosition
        {
            get { return _lPos; }
        }

        public IVisualElem Element
        {
            get { return _elem; }
        }
    }

    /// <summary>
    /// Data passed to the input actions during code generation
    /// </summary>
    public class InputActionCodeGenerationData : InputActionCodeGenerationDataBase, IInputCodeGenerationData8, IInputCodeGenerationData7,
        IInputCodeGenerationData6, IInputCodeGenerationData5, IInputCodeGenerationData4, IInputCodeGenerationData3,
        IInputCodeGenerationData2, IInputCodeGenerationData
    {
        private IVariableToDeclare[] _variables;
        private IVariableToDeclare[] _variablesFb;
        private int _iLmVersion;
        private int _nProjectHandle;
        private Guid _gdOwningObject;

        /// <summary>
        /// Null variable arrays are replaced with empty ones, so DeclaredVariables and
        /// DeclaredFbVariables never return null.
        /// </summary>
        public InputActionCodeGenerationData(int nProjectHandle, Guid gdOwningObject, long lBasePos, IVisualElem elem,
            IVariableToDeclare[] vars, IVariableToDeclare[] varsFb, int iLmVersion)
            : base(lBasePos, elem)
        {
            if (vars == null)
            {
                vars = new IVariableToDeclare[0];
            }
            if (varsFb == null)
            {
                varsFb = new IVariableToDeclare[0];
            }

            _gdOwningObject = gdOwningObject;
            _nProjectHandle = nProjectHandle;
            _variables = vars;
            _variablesFb = varsFb;
            _iLmVersion = iLmVersion;
        }

        public IVariableToDeclare[] DeclaredVariables
        {
            get { return _variables; }
        }

        /// <summary>
        /// Overridable; the value comes from the input handling template, not from the constructor
        /// arguments.
        /// </summary>
        public virtual IInputSpecialVariables SpecialVariables
        {
            get { return FunctionBlockTemplates.InputHandlingTemplate.SpecialVars; }
        }

        /// <summary>
        /// Always false for this data object.
        /// </summary>
        public bool GenerateSingletonCode
        {
            get { return false; }
        }

        /// <summary>
        /// Only the major version is supplied by the caller. MinorLanguageModelVersion is fixed at
        /// 0.
        /// </summary>
        public int MajorLanguageModelVersion
        {
            get { return _iLmVersion; }
        }

        public int MinorLanguageModelVersion
        {
            get { return 0; }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid OwningObject
        {
            get { return _gdOwningObject; }
        }

        public IVariableToDeclare[] DeclaredFbVariables
        {
            get { return _variablesFb; }
        }

        /// <summary>
        /// Computed again on each read, not captured at construction.
        /// </summary>
        public Version VisuElemsVersion
        {
            get { return Utilities.GetCurrentVisuElemsVersion(); }
        }

        /// <summary>
        /// The only member that can change after construction; it stays null until a caller sets
        /// it.
        /// </summary>
        public IInputEvent InputEvent
        {
            get;
            set;
        }
    }
}
