using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// A member of an assembly: a CIP parameter placed in the assembly with its own bit size
    /// (written from its callers: CIPAssembly, the assembly list extensions and the editors).
    /// </summary>
    public class AssemblyParameter : CIPParameter
    {
        public AssemblyParameter() { }

        public AssemblyParameter(string stName, CipDataType datatype, int nBitSize)
        {
            GenericParameter(stName, datatype);
            AssemblyBitSize = nBitSize;
        }

        public AssemblyParameter(CIPParameter param, MemberReference memberReference) : this(param)
        {
            if (memberReference?.BitSize != null)
                AssemblyBitSize = memberReference.BitSize.Value;
        }

        public AssemblyParameter(CIPParameter param)
        {
            CopyAllDataFrom(param);
            var assemblyParameter = param as AssemblyParameter;
            AssemblyBitSize = assemblyParameter != null ? assemblyParameter.AssemblyBitSize : param.DataSize * 8;
            if (assemblyParameter != null)
                SkippedByIndirectParameter = assemblyParameter.SkippedByIndirectParameter;
        }

        /// <summary>The bits the parameter takes in the assembly.</summary>
        public int AssemblyBitSize { get; set; }

        /// <summary>Set when an indirect parameter reference stands for this member.</summary>
        public bool SkippedByIndirectParameter { get; set; }

        public override object Clone() => new AssemblyParameter(this);
    }

    /// <summary>An assembly parameter with its bit offset in the assembly.</summary>
    public class AssemblyParameterBitOffset
    {
        public AssemblyParameter Parameter { get; set; }
        public int BitOffset { get; set; }
    }

    /// <summary>A parameter group of an EDS file ([Groups] section).</summary>
    public class CIPParameterGroup
    {
    }

    /// <summary>The options of a generic device.</summary>
    public class GenericDeviceOptions
    {
    }
}
