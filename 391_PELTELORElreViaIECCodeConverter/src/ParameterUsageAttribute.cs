using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// How a converted method uses a parameter of the IEC method it stands for: VAR_INPUT or VAR_IN_OUT.
    /// The generated visualization interfaces (170) mark their parameters with it.
    /// </summary>
    public enum ParameterUsageKind
    {
        [ReleasedEnumMember]
        @in,
        [ReleasedEnumMember]
        inout,
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited=false)]
    [ReleasedClass]
    public class ParameterUsageAttribute : Attribute
    {
        private ParameterUsageKind _kind;

        public ParameterUsageAttribute(ParameterUsageKind kind)
        {
            _kind = kind;
        }

        public ParameterUsageKind Kind
        {
            get
            {
                return _kind;
            }
        }
    }
}
