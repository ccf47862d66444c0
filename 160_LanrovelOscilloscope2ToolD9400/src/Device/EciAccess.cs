/*
 * Wraps a native ECI database that is reached through NativeMethods. EciAccess owns the database
 * handle from Open until Close or Dispose. It hands out lightweight EciSignature, EciTask,
 * EciEventTask and EciVariable objects; each keeps a raw native pointer and queries it on every
 * property read. Signatures hold variables and tasks hold call strings, while the two enums
 * reinterpret the native integer codes for a signature's kind and a variable's data type.
 * EciVariableUser and EciVariableFunctionBlock copy a variable's type data into editable fields
 * and add a name, size, offset and optional task, so callers can describe derived entries such as
 * single array elements built by the reader.
 */
using System;
using EciDatabase;

namespace Lanrovel.Oscilloscope2.Tool.D9400.Device
{
    /// <summary>
    /// Kind of a signature, cast directly from the native type code in EciSignature.TypeClass; a
    /// code not listed here still casts, giving an unnamed enum value rather than an error.
    /// </summary>
    internal enum EciPouType
    {
        PROGRAM = 25,
        FUNCTION = 26,
        FUNCTIONBLOCK = 27,
        TYPE = 28,
        STRUCT = 29,
        VAR_GLOBAL = 41,
        VAR_CONFIG = 42,
        VAR_ACCESS = 43,
        VOID = 157
    }

    /// <summary>
    /// Data type of a variable, cast directly from the native code in EciVariable.TypeClass; the
    /// reader also assigns INT to ENUM variables and element types to expanded array entries.
    /// </summary>
    internal enum EciTypeClass
    {
        BOOL = 0,
        INT = 1,
        BYTE = 2,
        WORD = 3,
        DINT = 4,
        DWORD = 5,
        REAL = 6,
        TIME = 7,
        STRING = 8,
        ARRAY = 9,
        ENUM = 10,
        USERDEF = 11,
        BITORBYTE = 12,
        POINTER = 13, //A pointer [2 bytes]
        SINT = 14,    //-128..127              8 bit
        USINT = 15,   //0..255
        UINT = 16,
        UDINT = 17,
        DATE = 18,     //Oscilloscope: 32 Bit
        TOD = 19,      //Oscilloscope: 32 Bit
        DT = 20,       //Oscilloscope: 32 Bit
        VOID = 21,     //void
        LREAL = 22,    //Oscilloscope: 64 Bit
        REF = 23,      //call by reference parameter, similar to a pointer
        SUBRANGE = 24, //user defined subrange variable
        LBITORBYTE = 25,
        LINT = 26,     //Oscilloscope: 64 Bit
        ULINT = 27,    //Oscilloscope: 64 Bit
        LWORD = 28     //Oscilloscope: 64 Bit
    }

    /// <summary>
    /// Holds the native database handle; until Open runs, every query passes IntPtr.Zero to the
    /// native layer, and the child wrappers it returns keep pointers derived from this handle
    /// without owning them.
    /// </summary>
    internal class EciAccess : IDisposable
    {
        /// <summary>
        /// IntPtr.Zero means no database is open, which Close uses to skip a second release.
        /// </summary>
        private IntPtr _pDatabase;

        public EciAccess()
        {
            _pDatabase = IntPtr.Zero;
        }

        ~EciAccess()
        {
        }

        /// <summary>
        /// Close releases the handle before the finalizer is suppressed; a repeated Dispose does
        /// nothing further because Close checks for a zero handle.
        /// </summary>
        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// If OpenDatabase yields IntPtr.Zero, the object stays in the state that Close treats as
        /// closed.
        /// </summary>
        public void Open(string filename)
        {
            _pDatabase = NativeMethods.OpenDatabase(filename);
        }

        public void Close()
        {
            if (_pDatabase == IntPtr.Zero)
                return;

            NativeMethods.CloseDatabase(_pDatabase);
            // Clearing the handle makes later Close and Dispose calls return early instead of
            // releasing it twice.
            _pDatabase = IntPtr.Zero;
        }

        public uint ProjectId
        {
            get { return NativeMethods.GetProjectId(_pDatabase); }
        }

        public int SignatureCount
        {
            get { return NativeMethods.GetSignatureCount(_pDatabase); }
        }

        /// <summary>
        /// Index runs from 0 to SignatureCount - 1; each call builds a new wrapper, so two calls
        /// with the same index return distinct objects over the same native data.
        /// </summary>
        public EciSignature GetSignature(int index)
        {
            IntPtr pSignature = NativeMethods.GetSignature(_pDatabase, index);
            return new EciSignature(pSignature);
        }

        public int TaskCount
        {
            get { return NativeMethods.GetTaskCount(_pDatabase); }
        }

        /// <summary>
        /// Index runs from 0 to TaskCount - 1; the result is constructed directly from whatever
        /// pointer the native call yields, so it is never null here.
        /// </summary>
        public EciTask GetTask(int index)
        {
            IntPtr pTask = NativeMethods.GetTask(_pDatabase, index);
            return new EciTask(pTask);
        }
    }

    /// <summary>
    /// Read-only view of one signature; nothing is cached, so every property read calls into the
    /// native layer again.
    /// </summary>
    internal class EciSignature
    {
        private readonly IntPtr _pSignature;

        internal EciSignature(IntPtr pSignature)
        {
            _pSignature = pSignature;
        }

        public string Name
        {
            get { return NativeMethods.GetSignatureName(_pSignature); }
        }

        /// <summary>
        /// Despite the name, this gives the signature's kind (program, function block, type, global
        /// list) rather than a data type.
        /// </summary>
        public EciPouType TypeClass
        {
            get { return (EciPouType) NativeMethods.GetSignatureType(_pSignature); }
        }

        public int VariableCount
        {
            get { return NativeMethods.GetVarCount(_pSignature); }
        }

        public EciVariable GetVariable(int index)
        {
            return new EciVariable(NativeMethods.GetVar(_pSignature, index));
        }
    }

    /// <summary>
    /// A task's call list; GetCall returns the raw call text, which EciFileReader cuts at '(' and
    /// upper-cases to form task names.
    /// </summary>
    internal class EciTask
    {
        private readonly IntPtr _pTask;

        internal EciTask(IntPtr pTask)
        {
            _pTask = pTask;
        }

        public int CallCount
        {
            get { return NativeMethods.GetTaskCallCount(_pTask); }
        }

        public string GetCall(int i)
        {
            return NativeMethods.GetTaskCall(_pTask, i);
        }
    }

    /// <summary>
    /// Name and called POU of an event task, both read live from the native pointer.
    /// </summary>
    internal class EciEventTask
    {
        private readonly IntPtr _pEventTask;

        internal EciEventTask(IntPtr pEventTask)
        {
            _pEventTask = pEventTask;
        }

        public string Name
        {
            get { return NativeMethods.GetEventTaskName(_pEventTask); }
        }

        public string CalledPou
        {
            get { return NativeMethods.GetEventTaskCalledPOU(_pEventTask); }
        }
    }

    /// <summary>
    /// One variable inside a signature; every property fetches its value from the native layer on
    /// each read.
    /// </summary>
    internal class EciVariable
    {
        private readonly IntPtr _pVar;

        internal EciVariable(IntPtr pVar)
        {
            _pVar = pVar;
        }

        public string Name
        {
            get { return NativeMethods.GetVarName(_pVar); }
        }

        /// <summary>
        /// Offset as stored in the database; for members of a type or function block, EciFileReader
        /// shifts it by the instance's offset.
        /// </summary>
        public uint Offset
        {
            get { return NativeMethods.GetVarOffset(_pVar); }
        }

        public byte RefId
        {
            get { return NativeMethods.GetVarRefId(_pVar); }
        }

        public EciTypeClass TypeClass
        {
            get { return (EciTypeClass) NativeMethods.GetVarTypeClass(_pVar); }
        }

        public string TypeName
        {
            get { return NativeMethods.GetVarTypeName(_pVar); }
        }

        public uint Size
        {
            get { return NativeMethods.GetVarSize(_pVar); }
        }

        /// <summary>
        /// The mask is forwarded unchanged to the native layer.
        /// </summary>
        public bool GetFlag(uint flags)
        {
            return NativeMethods.GetVarFlag(_pVar, flags);
        }
    }

    #region convenience classes

    /// <summary>
    /// Editable copy of a variable. Type class, type name and RefId are copied once from the native
    /// variable, while name, size and offset come either from that variable or from the caller.
    /// This lets one native variable back many derived entries, such as the elements of an array.
    /// </summary>
    internal class EciVariableUser
    {
        private EciVariable _eciVariable;
        private readonly string _varName;
        protected EciTypeClass _typeClass;
        protected string _typeName;
        private byte _refId;
        private readonly bool _isGlobal;
        private readonly string _taskName = "";

        /// <summary>
        /// Explicit name, size and offset with no task: the entry counts as global, so
        /// QualifiedName gets a leading dot.
        /// </summary>
        public EciVariableUser(EciVariable eciVariable, string varName, uint varSize, uint Offset)
        {
            _varName = varName;
            this.Offset = Offset;
            Size = varSize;
            _isGlobal = true;
            BaseECIVariableUser(eciVariable);
        }

        /// <summary>
        /// Same as above but bound to a task, so IsGlobal is false and QualifiedName is prefixed
        /// with the task name.
        /// </summary>
        public EciVariableUser(EciVariable eciVariable, string varName, uint varSize, uint Offset, string taskName)
        {
            _varName = varName;
            this.Offset = Offset;
            Size = varSize;
            _taskName = taskName;
            _isGlobal = false;
            BaseECIVariableUser(eciVariable);
        }

        /// <summary>
        /// Takes name, size and offset from the native variable and marks the entry global.
        /// </summary>
        public EciVariableUser(EciVariable eciVariable)
        {
            _varName = eciVariable.Name;
            Offset = eciVariable.Offset;
            Size = eciVariable.Size;
            _isGlobal = true;
            BaseECIVariableUser(eciVariable);
        }

        public EciVariableUser(EciVariable eciVariable, string taskName)
        {
            _varName = eciVariable.Name;
            Offset = eciVariable.Offset;
            Size = eciVariable.Size;
            _taskName = taskName;
            _isGlobal = false;
            BaseECIVariableUser(eciVariable);
        }

        /// <summary>
        /// Runs at the end of every constructor; later changes through the TypeClass, TypeName and
        /// RefId setters do not reach the native variable, and a derived constructor's RefId
        /// assignment runs after this copy.
        /// </summary>
        public void BaseECIVariableUser(EciVariable eciVariable)
        {
            _eciVariable = eciVariable;
            _typeClass = _eciVariable.TypeClass;
            _typeName = _eciVariable.TypeName;
            _refId = _eciVariable.RefId;
        }

        public EciVariable Variable
        {
            get { return _eciVariable; }
        }

        public string Name
        {
            get { return _varName; }
        }

        public bool IsGlobal
        {
            get { return _isGlobal; }
        }

        public EciTypeClass TypeClass
        {
            get { return _typeClass; }
            set { _typeClass = value; }
        }

        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }

        /// <summary>
        /// Global entries get a leading dot, task entries a task prefix, and a non-global entry
        /// with an empty task name keeps the bare name; for a variable Speed this gives .Speed or
        /// MAIN.Speed.
        /// </summary>
        public virtual string QualifiedName
        {
            get
            {
                string name = Name;
                if (IsGlobal)
                {
                    name = "." + name;
                }
                else if (!string.IsNullOrEmpty(TaskName))
                {
                    name = TaskName + "." + name;
                }

                return name;
            }
        }

        public uint Size { get; set; }

        public bool GetFlag(uint flags)
        {
            return _eciVariable.GetFlag(flags);
        }

        public string TaskName
        {
            get { return _taskName; }
        }

        public uint Offset { get; set; }

        public byte RefId
        {
            get { return _refId; }
            set { _refId = value; }
        }
    }

    /// <summary>
    /// Member of a structured instance; RefId is assigned after the base constructor, so it
    /// replaces the value BaseECIVariableUser copied from the member's own native variable.
    /// </summary>
    internal class EciVariableFunctionBlock : EciVariableUser
    {
        private readonly string _fbInstanceName = "";
        private readonly string _fbType = "";

        public EciVariableFunctionBlock(EciVariable eciVariable, string varName, uint varSize, uint offset, byte refId,
            string fbInstanceName, string fbType)
            : base(eciVariable, varName, varSize, offset)
        {
            RefId = refId;
            _fbInstanceName = fbInstanceName;
            _fbType = fbType;
        }

        public EciVariableFunctionBlock(EciVariable eciVariable, string varName, uint varSize, uint offset, byte refId,
            string fbInstanceName, string fbType, string taskName)
            : base(eciVariable, varName, varSize, offset, taskName)
        {
            RefId = refId;
            _fbInstanceName = fbInstanceName;
            _fbType = fbType;
        }

        public string InstanceName
        {
            get { return _fbInstanceName; }
        }

        /// <summary>
        /// Uses the instance name, or the type name when the instance name is empty, followed by
        /// the member; with task PRG, instance fb1 and member Out this yields PRG.fb1.Out. IsGlobal
        /// is not consulted, so no leading dot is added.
        /// </summary>
        public override string QualifiedName
        {
            get
            {
                string name = (string.IsNullOrEmpty(InstanceName) ? FunctionBlockTypeName : InstanceName) + "."
                              + Name;
                if (!string.IsNullOrEmpty(TaskName))
                {
                    name = TaskName + "." + name;
                }

                return name;
            }
        }

        public string FunctionBlockTypeName
        {
            get { return _fbType; }
        }
    }

    #endregion
}
