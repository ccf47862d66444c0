/*
 * Reads an ECI database through EciAccess and produces a task list for selection and a flat
 * dictionary of addressable variables. GetEciVariables first indexes function block and type
 * members by upper-cased type name. It then walks program signatures and the global list,
 * expanding structured instances into members relocated to the instance's offset and arrays into
 * per-element entries with aligned offsets. Array expansion depends on GetArrayTypeNameInfo
 * parsing the declared type text and on GetVariableInfo mapping element type names to sizes and
 * CLR types. The constructor opens the database and Dispose releases it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Tool.D9400.Device
{
    internal class EciFileReader : IDisposable
    {
        private EciAccess _eci;

        /// <summary>
        /// Opens the database immediately, so the reader can be queried right after construction.
        /// </summary>
        public EciFileReader(string eciFileName)
        {
            _eci = new EciAccess();
            _eci.Open(eciFileName);
        }

        public uint ProjectId
        {
            get { return _eci.ProjectId; }
        }

        /// <summary>
        /// Closes the database but keeps the EciAccess instance, unlike Dispose, which also drops
        /// it.
        /// </summary>
        public void Close()
        {
            if (_eci != null)
                _eci.Close();
        }

        public List<ITask> GetTasks()
        {
            var tasks = new List<ITask>();

            if (_eci == null)
                return tasks;

            // A fixed None entry with index 0 comes first; real tasks use their database position
            // plus one, so a skipped task leaves a gap in the index sequence rather than
            // renumbering later tasks.
            tasks.Add(new Task(Resources.None, 0));

            for (int i = 0; i < _eci.TaskCount; i++)
            {
                EciTask eciTask = _eci.GetTask(i);

                if (eciTask == null || eciTask.CallCount <= 0)
                    continue;

                // Only the first call names the task; any further calls are ignored here.
                string call = eciTask.GetCall(0);

                if (string.IsNullOrEmpty(call))
                    continue;

                // Cuts off the argument list; for example, " Main();" becomes " Main", then "MAIN"
                // after trimming and invariant upper-casing.
                int index = call.IndexOf('(');
                if (index >= 0)
                {
                    call = call.Substring(0, index);
                }

                call = call.Trim().ToUpper(CultureInfo.InvariantCulture);

                // A call such as "()" leaves an empty name after the cut and is skipped.
                if (string.IsNullOrWhiteSpace(call))
                    continue;

                tasks.Add(new Task(call, i + 1));
            }

            return tasks;
        }

        /// <summary>
        /// Minimal ITask whose ToString returns the name, so code that displays the object shows
        /// the task name.
        /// </summary>
        private class Task : ITask
        {
            internal Task(string name, int index)
            {
                Name = name;
                Index = index;
            }

            public string Name { get; }

            public int Index { get; }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Keys take these forms: Program.Var for program variables, Program.Instance.Member for
        /// structured members and Program.Array[i] for array elements. Entries from the global list
        /// use bare names such as G, G.Member or G[i].
        /// </summary>
        public Dictionary<string, EciVariableUser> GetEciVariables()
        {
            var eciVariables = new Dictionary<string, EciVariableUser>();

            if (_eci == null)
                return eciVariables;

            Hashtable globalVariables = new Hashtable();
            Hashtable signatureVariables;
            Hashtable typeVariables;

            int sigCount = _eci.SignatureCount;

            // Both lookups are built before the main loop because USERDEF variables are resolved
            // against them by upper-cased type name.
            globalVariables = GetFunctionBlocksVariables(_eci);
            typeVariables = GetTypeStructures(_eci);

            ArrayList arList = new ArrayList();

            for (int i = 0; i < _eci.TaskCount; i++)
            {
                EciTask task = _eci.GetTask(i);
                arList.Add(task);
            }

            for (int i = 0; i < sigCount; i++)
            {
                EciSignature sig = _eci.GetSignature(i);

                // Program variables are collected once per call of every task, but the keys depend
                // only on the program name; the ContainsKey checks below therefore keep the first
                // entry, and later passes add nothing.
                if (sig.TypeClass == EciPouType.PROGRAM)
                {
                    foreach (EciTask task in arList)
                    {
                        for (int callcount = 0; callcount < task.CallCount; callcount++)
                        {
                            string taskName = task.GetCall(callcount).TrimEnd("();".ToCharArray());
                            // The name used for keys and for QualifiedName is the program's
                            // signature name, which replaces the trimmed call text.
                            taskName = sig.Name;
                            signatureVariables = GetSignatureVariables(taskName, sig);

                            foreach (DictionaryEntry de in signatureVariables)
                            {
                                EciVariableUser sigVar = de.Value as EciVariableUser;

                                if (sigVar == null)
                                    continue;

                                string keyName = de.Key as string;

                                switch (sigVar.TypeClass)
                                {
                                    case EciTypeClass.USERDEF:
                                    {
                                        // Function block types are tried before plain types; a
                                        // USERDEF whose type is in neither table produces no
                                        // entries.
                                        string typeNameFb = sigVar.TypeName.ToUpperInvariant();

                                        if (globalVariables.Contains(typeNameFb))
                                        {
                                            foreach (var fbVar in GetVariablesFb(globalVariables, sigVar, typeNameFb))
                                            {
                                                var sb = new StringBuilder(keyName);
                                                sb.Append(".");
                                                sb.Append(fbVar.Name);
                                                if (!eciVariables.ContainsKey(sb.ToString()))
                                                {
                                                    eciVariables.Add(sb.ToString(),
                                                        new EciVariableFunctionBlock(fbVar.Variable, fbVar.Name,
                                                            fbVar.Size, fbVar.Offset, fbVar.RefId, sigVar.Name,
                                                            typeNameFb, taskName));
                                                }
                                            }
                                        }
                                        else if (typeVariables.Contains(typeNameFb))
                                        {
                                            foreach (var sVar in GetVariablesFb(typeVariables, sigVar, typeNameFb))
                                            {
                                                StringBuilder sb = new StringBuilder(keyName);
                                                sb.Append(".");
                                                sb.Append(sVar.Name);
                                                if (!eciVariables.ContainsKey(sb.ToString()))
                                                {
                                                    // TypeName and TypeClass are copied from the member
                                                    // because the constructor re-reads them from the
                                                    // member's native variable, which for an expanded
                                                    // array element is the whole array and would report
                                                    // ARRAY.
                                                    EciVariableFunctionBlock fbVar = new EciVariableFunctionBlock(
                                                        sVar.Variable, sVar.Name, sVar.Size, sVar.Offset, sVar.RefId,
                                                        sigVar.Name, typeNameFb, taskName) { TypeName = sVar.TypeName };
                                                    fbVar.TypeClass = sVar.TypeClass;
                                                    eciVariables.Add(sb.ToString(), fbVar);
                                                }
                                            }
                                        }

                                        break;
                                    }
                                    case EciTypeClass.ARRAY:
                                    {
                                        uint offset;

                                        // Elements are keyed under the program name, e.g.
                                        // PRG.arr[3]; the final offset returned through the out
                                        // parameter is not used here.
                                        foreach (EciVariableUser vrVar in ConvertEciArrayVariable(sigVar, taskName,
                                            out offset))
                                        {
                                            StringBuilder sb = new StringBuilder(taskName);
                                            sb.Append(".");
                                            sb.Append(vrVar.Name);
                                            if (!eciVariables.ContainsKey(sb.ToString()))
                                            {
                                                eciVariables.Add(sb.ToString(), vrVar);
                                            }
                                        }

                                        break;
                                    }
                                    case EciTypeClass.ENUM:
                                    {
                                        // Enumeration variables become INT entries; only the type
                                        // fields change, while name, size and offset come from the
                                        // variable.
                                        EciVariableUser vrVar = new EciVariableUser(sigVar.Variable, taskName)
                                        {
                                            TypeClass = EciTypeClass.INT,
                                            TypeName = "INT"
                                        };
                                        if (!eciVariables.ContainsKey(keyName))
                                        {
                                            eciVariables.Add(keyName, vrVar);
                                        }
                                        break;
                                    }
                                    default:
                                    {
                                        if (!eciVariables.ContainsKey(keyName))
                                        {
                                            eciVariables.Add(keyName, new EciVariableUser(sigVar.Variable, taskName));
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (sig.TypeClass == EciPouType.VAR_GLOBAL && sig.Name == "@VAR_GLOBAL@")
                {
                    // Only the VAR_GLOBAL signature named exactly @VAR_GLOBAL@ is read as the
                    // global list; its plain entries have no task, so QualifiedName gives them a
                    // leading dot.
                    int varCount = sig.VariableCount;

                    for (int j = 0; j < varCount; j++)
                    {
                        EciVariableUser globVar = new EciVariableUser(sig.GetVariable(j));

                        switch (globVar.TypeClass)
                        {
                            case EciTypeClass.USERDEF:
                            {
                                // Global structured variables are resolved only against TYPE
                                // signatures; these Adds, like the default case, have no
                                // ContainsKey check, so a repeated key makes Dictionary.Add throw
                                // ArgumentException.
                                var typeNameFb = globVar.TypeName.ToUpperInvariant();

                                if (typeVariables.Contains(typeNameFb))
                                {
                                    foreach (var fbVar in GetVariablesFb(typeVariables, globVar, typeNameFb))
                                    {
                                        var sb = new StringBuilder(globVar.Name);
                                        sb.Append(".");
                                        sb.Append(fbVar.Name);
                                        eciVariables.Add(sb.ToString(),
                                            new EciVariableFunctionBlock(fbVar.Variable, fbVar.Name, fbVar.Size,
                                                fbVar.Offset, fbVar.RefId, globVar.Name, typeNameFb));
                                    }
                                }

                                break;
                            }
                            case EciTypeClass.ARRAY:
                            {
                                uint offset;

                                // Global array elements are keyed by their element name alone,
                                // e.g. G[2].
                                foreach (EciVariableUser vrVar in ConvertEciArrayVariable(globVar, out offset))
                                {
                                    if (!eciVariables.ContainsKey(vrVar.Name))
                                        eciVariables.Add(vrVar.Name, vrVar);
                                }

                                break;
                            }
                            default:
                                eciVariables.Add(globVar.Name, globVar);
                                break;
                        }
                    }
                }
            }

            return eciVariables;
        }
        /// <summary>
        /// Maps a CLR type back to a type class and returns false with VOID for anything else: bool
        /// gives BOOL, short INT, byte BYTE, ushort WORD, int DINT, uint DWORD and sbyte SINT.
        /// Because GetVariableInfo stores BOOL as byte, a BOOL array element ends up with type
        /// class BYTE while its type name stays BOOL.
        /// </summary>
        public static bool GetEciTypeInfo(Type type, out EciTypeClass typeClass)
        {
            typeClass = EciTypeClass.VOID;

            if (type == typeof(bool))
            {
                typeClass = EciTypeClass.BOOL;
                return true;
            }
            
            if (type == typeof(short))
            {
                typeClass = EciTypeClass.INT;
                return true;
            }

            if (type == typeof(byte))
            {
                typeClass = EciTypeClass.BYTE;
                return true;
            }

            if (type == typeof(ushort))
            {
                typeClass = EciTypeClass.WORD;
                return true;
            }

            if (type == typeof(int))
            {
                typeClass = EciTypeClass.DINT;
                return true;
            }

            if (type == typeof(uint))
            {
                typeClass = EciTypeClass.DWORD;
                return true;
            }

            if (type == typeof(sbyte))
            {
                typeClass = EciTypeClass.SINT;
                return true;
            }

            if (type == typeof(byte))
            {
                typeClass = EciTypeClass.USINT;
                return true;
            }

            if (type == typeof(ushort))
            {
                typeClass = EciTypeClass.UINT;
                return true;
            }

            if (type == typeof(uint))
            {
                typeClass = EciTypeClass.UDINT;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parses a declaration such as ARRAY [0..9] OF INT: bounds are read around the '..' and
        /// ',' separators, and the last space-separated word names the element type. Tracing that
        /// example, the text after the prefix is "0..9] OF INT", the bounds are 0 and 9, and INT
        /// maps to short with length 2. The second-dimension bounds stay -1 for one-dimensional
        /// arrays.
        /// </summary>
        public static void GetArrayTypeNameInfo(string typeNameInfo, out int lowerIndex, out int upperIndex,
            out int lowerIndex2, out int upperIndex2, out string typeAsString, out Type mappedType, out int typeLength)
        {
            // Drops the seven-character prefix "ARRAY ["; shorter text makes Remove throw
            // ArgumentOutOfRangeException.
            string tempString = typeNameInfo.Remove(0, 7);
            lowerIndex2 = -1;
            upperIndex2 = -1;
            mappedType = null;
            typeAsString = string.Empty;

            // 1. Dimension
            int cPos1 = tempString.IndexOf(",", StringComparison.Ordinal);
            int pPos1 = tempString.IndexOf(".", StringComparison.Ordinal);
            // Skipping pPos1 + 2 steps over both dots, so dim1 starts at the upper bound.
            string dim1 = tempString.Remove(0, pPos1 + 2);
            // A comma anywhere in the remaining text selects the two-dimensional path; for ARRAY
            // [1..2,0..3] OF DINT the bounds become 1..2 and 0..3, with element length 4.
            if (cPos1 >= 0)
            // 2 dimensional array
            {
                cPos1 = dim1.IndexOf(",", StringComparison.Ordinal);
                upperIndex = Convert.ToInt32(dim1.Remove(cPos1, dim1.Length - cPos1), CultureInfo.InvariantCulture);
                lowerIndex = Convert.ToInt32(tempString.Remove(pPos1, tempString.Length - pPos1),
                    CultureInfo.InvariantCulture);

                // 2. Dimension
                string dim2 = dim1.Remove(0, cPos1 + 1);
                cPos1 = dim2.IndexOf(",", StringComparison.Ordinal);
                // Returning with length 0 makes ConvertEciArrayVariable produce no elements;
                // typeAsString stays empty and mappedType null.
                if (cPos1 >= 0)
                {
                    // 3 dimensional arrays not supported
                    typeLength = 0;
                    return;
                }

                pPos1 = dim2.IndexOf(".", StringComparison.Ordinal);
                string dim3 = dim2.Remove(0, pPos1 + 2);
                int len;
                {
                    len = dim3.IndexOf("]", StringComparison.Ordinal);
                }
                upperIndex2 = Convert.ToInt32(dim3.Remove(len, dim3.Length - len), CultureInfo.InvariantCulture);
                lowerIndex2 = Convert.ToInt32(dim2.Remove(pPos1, dim2.Length - pPos1), CultureInfo.InvariantCulture);
            }
            else
            {
                // 1 dimensional array
                int len;
                {
                    len = dim1.IndexOf("]", StringComparison.Ordinal);
                }
                upperIndex = Convert.ToInt32(dim1.Remove(len, dim1.Length - len), CultureInfo.InvariantCulture);
                lowerIndex = Convert.ToInt32(tempString.Remove(pPos1, tempString.Length - pPos1),
                    CultureInfo.InvariantCulture);
            }

            // The element type is the last word, so for a pointer array GetVariableInfo sees the
            // pointed-to type.
            int typePos = tempString.LastIndexOf(" ", StringComparison.Ordinal);
            typeAsString = tempString.Remove(0, typePos + 1);
            GetVariableInfo(typeAsString, out mappedType, out typeLength);

            // Pointer elements take 4 bytes even when the pointed-to type is unknown and
            // GetVariableInfo returned 0, so such arrays still expand.
            if (typeNameInfo.IndexOf("OF POINTER TO", StringComparison.OrdinalIgnoreCase) != -1)
            {
                // PointerType        
                typeLength = 4;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on upper-case names; BOOL is stored as a one-byte byte, and
        /// any other name, such as REAL or TIME, yields length 0 and object, which stops array
        /// expansion.
        /// </summary>
        public static void GetVariableInfo(string typeName, out Type mappedType, out int typeLength)
        {
            if (typeName == "BOOL")
            {
                typeLength = 1;
                mappedType = typeof(byte);
            }
            else if (typeName == "BYTE")
            {
                typeLength = 1;
                mappedType = typeof(byte);
            }
            else if (typeName == "DINT")
            {
                typeLength = 4;
                mappedType = typeof(int);
            }
            else if (typeName == "DWORD")
            {
                typeLength = 4;
                mappedType = typeof(uint);
            }
            else if (typeName == "INT")
            {
                typeLength = 2;
                mappedType = typeof(short);
            }
            else if (typeName == "SINT")
            {
                typeLength = 1;
                mappedType = typeof(sbyte);
            }
            else if (typeName == "UDINT")
            {
                typeLength = 4;
                mappedType = typeof(uint);
            }
            else if (typeName == "UINT")
            {
                typeLength = 2;
                mappedType = typeof(ushort);
            }
            else if (typeName == "USINT")
            {
                typeLength = 1;
                mappedType = typeof(byte);
            }
            else if (typeName == "WORD")
            {
                typeLength = 2;
                mappedType = typeof(ushort);
            }
            else
            {
                typeLength = 0;
                mappedType = typeof(object);
            }
        }

        /// <summary>
        /// Groups the members of every TYPE signature under its upper-cased name, in signature
        /// order; GetVariablesFb relies on that order because the first member's offset is the base
        /// for relocation.
        /// </summary>
        private static Hashtable GetTypeStructures(EciAccess eci)
        {
            Hashtable hTable = new Hashtable();
            int sigCount = eci.SignatureCount;

            for (int i = 0; i < sigCount; i++)
            {
                EciSignature sig = eci.GetSignature(i);

                if (sig.TypeClass == EciPouType.TYPE )
                {
                    int varCount = sig.VariableCount;
                    for (int j = 0; j < varCount; j++)
                    {
                        EciVariable var = sig.GetVariable(j);
                        var varUser = new EciVariableUser(var);
                        string keyName = sig.Name.ToUpperInvariant();
                        if (!hTable.Contains(keyName))
                        {
                            hTable.Add(keyName, new ArrayList());
                        }
                        (hTable[keyName] as ArrayList).Add(varUser);
                    }
                }
            }
            return hTable;
        }


        /// <summary>
        /// Same grouping for FUNCTIONBLOCK signatures; a block with no variables gets no key, so a
        /// USERDEF of that type falls through to the type lookup.
        /// </summary>
        private static Hashtable GetFunctionBlocksVariables(EciAccess eci)
        {
            Hashtable hTable = new Hashtable();
            int sigCount = eci.SignatureCount;

            for (int i = 0; i < sigCount; i++)
            {
                EciSignature sig = eci.GetSignature(i);

                if (sig.TypeClass == EciPouType.FUNCTIONBLOCK)
                {
                    int varCount = sig.VariableCount;
                    for (int j = 0; j < varCount; j++)
                    {
                        EciVariable var = sig.GetVariable(j);
                        string keyName = sig.Name.ToUpperInvariant();
                        if (!hTable.Contains(keyName))
                        {
                            hTable.Add(keyName, new ArrayList());
                        }
                        (hTable[keyName] as ArrayList).Add(new EciVariableUser(var));
                    }
                }
            }
            return hTable;
        }

        /// <summary>
        /// Keys are taskName.variable; Hashtable.Add throws ArgumentException if the signature
        /// lists the same name twice.
        /// </summary>
        private static Hashtable GetSignatureVariables(string taskName, EciSignature signature)
        {
            int varCount = signature.VariableCount;
            Hashtable standardVariables = new Hashtable();
            Hashtable taskVariables = new Hashtable();

            for (int i = 0; i < varCount; i++)
            {
                EciVariableUser sigVar = new EciVariableUser(signature.GetVariable(i));

                if (!standardVariables.Contains(sigVar.Name))
                {
                    taskVariables.Add(taskName + "." + sigVar.Name, sigVar);
                }
            }
            return taskVariables;
        }

        /// <summary>
        /// Relocates a type's members onto one instance: delta is the instance offset minus the
        /// first member's offset, and it is added to every member. With the instance at 100 and
        /// members at 0, 2 and 6, the entries land at 100, 102 and 106; RefId is taken from the
        /// instance variable.
        /// </summary>
        private static IEnumerable<EciVariableUser> GetVariablesFb(Hashtable fbVariables, EciVariableUser sigVar,
            string typeNameFb)
        {
            List<EciVariableUser> vars = new List<EciVariableUser>();
            uint val = sigVar.Variable.Offset;

            if (!fbVariables.Contains(typeNameFb))
            {
                return vars.AsReadOnly();
            }

            ArrayList fbVars = fbVariables[typeNameFb] as ArrayList;
            if (fbVars != null && fbVars.Count == 0)
            {
                return vars.AsReadOnly();
            }

            EciVariableUser firstVar = (fbVars != null ? fbVars[0] : null) as EciVariableUser;
            if (firstVar == null)
            {
                return vars.AsReadOnly();
            }

            // In an unchecked context this subtraction wraps when the first member's offset
            // exceeds the instance's, and adding delta back wraps again, so each sum still equals
            // the intended position.
            uint delta = val - firstVar.Offset;

            foreach (EciVariableUser fbVar in fbVars)
            {
                EciVariableUser newVar = new EciVariableUser(fbVar.Variable) { RefId = sigVar.Variable.RefId };

                // Array members are expanded into elements starting at the relocated offset; val
                // is reused only to receive the out parameter.
                if (newVar.TypeClass == EciTypeClass.ARRAY)
                {
                    newVar.Offset = fbVar.Variable.Offset + delta;
                    vars.AddRange(ConvertEciArrayVariable(newVar, out val));
                }
                else
                {
                    newVar.Offset = fbVar.Variable.Offset + delta;
                    vars.Add(newVar);
                }
            }

            return vars.AsReadOnly();
        }


        #region convenience functions
        
        // Don't change the type of 'bigoffset'.
        static void AddEciArrayVariable(EciVariableUser sigVar, string varName, string taskName, int typeLength, Type mappedType, string typeAsString, ref List<EciVariableUser> eciVariables, ref uint offset)
        {
            // Appends one element and advances the shared offset past it. The element is first
            // aligned to a multiple of its own size: with offset 101 and a 4-byte element it is
            // placed at 104, and the next offset becomes 108. A null sigVar sets the caller's list
            // to null and adds nothing.
            if (sigVar == null)
            {
                eciVariables = null;
                return;
            }

            // Math.DivRem receives the uint offset and size widened to long, which selects the
            // overload whose remainder is an out long.
            long bigoffset;

            // An empty task name builds a global element, otherwise a task-bound one; the native
            // variable behind it is the whole array.
            EciVariableUser vrVar = string.IsNullOrEmpty(taskName)
                ? new EciVariableUser(sigVar.Variable, varName, Convert.ToUInt32(typeLength), offset)
                : new EciVariableUser(sigVar.Variable, varName, Convert.ToUInt32(typeLength), offset, taskName);

            do
            {
                Math.DivRem(offset, vrVar.Size, out bigoffset);
                if (bigoffset != 0)
                {
                    offset += 1;
                }

            } while (bigoffset != 0);

            vrVar.Offset = offset;
            // Every element inherits the array's RefId.
            vrVar.RefId = sigVar.RefId;
            offset += vrVar.Size;

            EciTypeClass vrTypeClass;
            // Only mapped CLR types overwrite the type fields; otherwise the element keeps ARRAY
            // and the array's declaration as its type name.
            if (GetEciTypeInfo(mappedType, out vrTypeClass))
            {
                vrVar.TypeClass = vrTypeClass;
                vrVar.TypeName = typeAsString;
            }
            eciVariables.Add(vrVar);
        }

        /// <summary>
        /// Task-less form, used for global arrays and for arrays inside structured members.
        /// </summary>
        static IEnumerable<EciVariableUser> ConvertEciArrayVariable(EciVariableUser sigVar, out uint offset)
        {
            return ConvertEciArrayVariable(sigVar, "", out offset);
        }
        
        /// <summary>
        /// Expands an array into one entry per element and returns the offset just past the last
        /// element through offset. For ARRAY [0..9] OF INT at offset 100, the elements run from
        /// a[0] at 100 to a[9] at 118, and offset ends at 120.
        /// </summary>
        static IEnumerable<EciVariableUser> ConvertEciArrayVariable(EciVariableUser sigVar, string taskName, out uint offset)
        {
            List<EciVariableUser> vars = new List<EciVariableUser>();
            int lowerIndex;
            int upperIndex;
            int lowerIndex2 = -1;
            int upperIndex2 = -1;
            // Elements start at the entry's own Offset, which GetVariablesFb may already have
            // relocated.
            offset = sigVar.Offset;
            string typeAsString;
            Type mappedType;
            int typeLength;
            GetArrayTypeNameInfo(sigVar.TypeName, out lowerIndex, out upperIndex, out lowerIndex2, out upperIndex2, out typeAsString, out mappedType, out typeLength);

            if (typeLength == 0)
            {
                // Variable type nicht erkannt
                return vars;
            }

            for (int i = lowerIndex; i <= upperIndex; i++)
            {
                string name = string.Empty;

                // 2 dimensionale Arrays
                if (lowerIndex2 >= 0)
                {
                    // Row-major order: ARRAY [1..2,0..3] yields a[1,0] through a[1,3], then a[2,0]
                    // through a[2,3], eight entries in all.
                    for (int j = lowerIndex2; j <= upperIndex2; j++)
                    {
                        name = sigVar.Name + "[" + i.ToString() + "," + j.ToString() + "]";
                        AddEciArrayVariable(sigVar, name, taskName, typeLength, mappedType, typeAsString, ref vars, ref offset);
                    }
                }
                else
                {
                    name = sigVar.Name + "[" + i.ToString() + "]";
                    AddEciArrayVariable(sigVar, name, taskName, typeLength, mappedType, typeAsString, ref vars, ref offset);
                }
            }

            return vars.AsReadOnly();
        }

        /// <summary>
        /// Disposing closes the database and drops EciAccess; afterwards GetTasks and
        /// GetEciVariables return empty collections.
        /// </summary>
        public void Dispose()
        {
            if (_eci != null)
            {
                _eci.Dispose();
                _eci = null;
            }
        }

        #endregion
    }
}
