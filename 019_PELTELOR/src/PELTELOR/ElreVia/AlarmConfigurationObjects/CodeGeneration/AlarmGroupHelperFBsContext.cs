using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration {
    /// <summary>Stores information for completing a preview.</summary>
    internal class AlarmGroupHelperFBsContextSimple : HelperFBsContextBase {
        internal AlarmGroupHelperFBsContextSimple(AbstractAlarmGroupObject ago, OnlineChangeLicensing onlineChangeLicensing)
            : base(ago, onlineChangeLicensing) {
            Debug.Assert(ago != null, "ago != null");
            Debug.Assert(onlineChangeLicensing != null, "onlineChangeLicensing != null");
        }
        /// <summary>
        /// The cast holds because both constructors only accept an AbstractAlarmGroupObject as the
        /// stored object.
        /// </summary>
        internal AbstractAlarmGroupObject AlarmGroup { get { return (AbstractAlarmGroupObject)_obj; } }
        internal override string MessageGuidPragma { get { return AlarmGroup.MessageGuidPragma; } }
    }

    /// <summary>Stores information for code generation.</summary>
    internal class AlarmGroupHelperFBsContext : AlarmGroupHelperFBsContextSimple {
        /// <summary>
        /// Assigned once in the constructor and then only read through Enum.
        /// </summary>
        private readonly AlarmEnumGeneratorBase _enumGen;


        internal AlarmGroupHelperFBsContext(AbstractAlarmGroupObject ago, AlarmEnumGeneratorBase enumGen, OnlineChangeLicensing onlineChangeLicensing)
            : base(ago, onlineChangeLicensing) {
            Debug.Assert(ago != null, "ago != null");
            Debug.Assert(enumGen != null, "enumGen != null");
            Debug.Assert(onlineChangeLicensing != null, "onlineChangeLicensing != null");
            _enumGen = enumGen;
        }

        internal AlarmEnumGeneratorBase Enum { get { return _enumGen; } }
    }
}
