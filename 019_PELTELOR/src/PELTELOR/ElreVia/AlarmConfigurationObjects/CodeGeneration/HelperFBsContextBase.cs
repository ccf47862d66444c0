using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration {
    internal abstract class HelperFBsContextBase {
        protected readonly OnlineChangeLicensing _onlineChangeLicensing;
        protected readonly IObject _obj;

        protected HelperFBsContextBase(IObject obj, OnlineChangeLicensing onlineChangeLicensing) {
            Debug.Assert(obj != null, "obj != null");
            Debug.Assert(onlineChangeLicensing != null, "onlineChangeLicensing != null");
            _obj = obj;
            _onlineChangeLicensing = onlineChangeLicensing;
        }

        internal OnlineChangeLicensing OnlineChangeLicensing { get { return _onlineChangeLicensing; } }

        internal IObject Object { get { return _obj; } }
        
        /// <summary>Message GUID pragma followed by the online change licensing attributes.</summary>
        internal string CommonAttributes { get { return MessageGuidPragma + _onlineChangeLicensing.DefaultAttributes; } }

        /// <summary>
        /// Supplied by subclasses; AlarmGroupHelperFBsContextSimple reads it from the alarm group.
        /// </summary>
        internal abstract string MessageGuidPragma { get; }
    }
}
