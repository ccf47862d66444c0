/*
 * Marks types, events and delegates with a RegisterIdentifiersOrdinal read back through Ordinal; a
 * bool constructor exists for false only and maps it to NotUsed.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Methods, properties and fields are not valid targets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class |
                    AttributeTargets.Enum |
                    AttributeTargets.Event |
                    AttributeTargets.Interface |
                    AttributeTargets.Delegate,
                    Inherited=false)]
    [ReleasedClass]
    public class RegisterIdentifiersAttribute : Attribute
    {
        private RegisterIdentifiersOrdinal _ordinal;

        public RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal registerIdentifiersOrdinal)
        { 
            _ordinal = registerIdentifiersOrdinal;
        }

        /// <summary>
        /// Either argument stores NotUsed; Debug.Assert is compiled only with DEBUG defined, so a
        /// release build accepts true without notice.
        /// </summary>
        public RegisterIdentifiersAttribute(bool registerIdentifiers) 
        {
            // So false can be casted implicitly, but true is indeed used. This is a fatal faulty condition
            Debug.Assert(!registerIdentifiers, "Only parameter false is allowed for RegisterIdentifiersAttribute");
            _ordinal = RegisterIdentifiersOrdinal.NotUsed;
        }

        public RegisterIdentifiersOrdinal Ordinal
        {
            get 
            {
                return _ordinal; 
            }
        }

        /// <summary>
        /// The attribute's name without the "Attribute" suffix.
        /// </summary>
        public static string ShortName
        {
            get { return "RegisterIdentifiers"; }
        }
    }
}
