using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls
{
    internal sealed class StandardLibCallFactory
    {
        private static StandardLibCallFactory _instance;

        private Dictionary<string, System.Type> _callMappings;

        private StandardLibCallFactory()
        {
            // Keys are case-insensitive, so LEFT and left both match. Dictionary.Add throws if a
            // name is added twice in any casing.
            _callMappings = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            _callMappings.Add("concat", typeof(StandardLib.Concat));
            // W-variants share the STRING implementation class; no separate type is registered.
            _callMappings.Add("wconcat", typeof(StandardLib.Concat));

            _callMappings.Add("len", typeof(StandardLib.Len));
            _callMappings.Add("wlen", typeof(StandardLib.Len));

            _callMappings.Add("left", typeof(StandardLib.Left));
            _callMappings.Add("wleft", typeof(StandardLib.Left));

            _callMappings.Add("right", typeof(StandardLib.Right));
            _callMappings.Add("wright", typeof(StandardLib.Right));

            _callMappings.Add("mid", typeof(StandardLib.Mid));
            _callMappings.Add("wmid", typeof(StandardLib.Mid));

            _callMappings.Add("insert", typeof(StandardLib.Insert));
            _callMappings.Add("winsert", typeof(StandardLib.Insert));

            _callMappings.Add("delete", typeof(StandardLib.Delete));
            _callMappings.Add("wdelete", typeof(StandardLib.Delete));

            _callMappings.Add("replace", typeof(StandardLib.Replace));
            _callMappings.Add("wreplace", typeof(StandardLib.Replace));

            _callMappings.Add("find", typeof(StandardLib.Find));
            _callMappings.Add("wfind", typeof(StandardLib.Find));

        }

        internal static StandardLibCallFactory Instance
        {
            get
            {
                // The instance is created on the first access and reused afterwards.
                if (_instance == null)
                {
                    _instance = new StandardLibCallFactory();
                }
                return _instance;
            }
        }

        internal bool IsStandardLibCall(ICallExpression call)
        {
            string key = GetKey(call);
            // Only the callee text is matched; argument types play no part.
            return _callMappings.ContainsKey(key);
        }

        /// <summary>
        /// Builds the key with which to index the _callMappings dictionary.
        /// </summary>
        /// <remarks>We are not building an IIdentifier but just extracting the name of the function and then ignore the parameters.
        /// This way it is not possible anymore to overload these functions since then we could not distinct between e.g. left(STRING, INT) an left(WSTRING, INT).
        /// If we wanted to do so, we would have to build the key string from the call's parameters.
        /// Identifier for call to function BLACKBOX(3, STRING#"Text", 8): 
        /// #IDENTIFIER{Guid=a118f04a-16c2-9c44-ac2e-7e4db987df28, QualifiedName="BLACKBOX", NamespaceId=0, NamespaceIdLocalWins=False, TypeArguments=null, Parameters=({0}({CONST_INT}3), {1}({#STRING Const}STRING#"Text"), {2}({CONST_INT}8)), Operator=PARAMETRIZED}.
        /// </remarks>
        /// <param name="callExpression">The call whose callee name is used as key.</param>
        /// <returns>A string representation of the function name.</returns>
        private string GetKey(ICallExpression callExpression)
        {
            // The callee's textual form is used as the key, so a callee written with extra
            // qualification will not match these plain names.
            return callExpression.Callee.ToString();
        }

        /// <summary>
        /// Returns null for unregistered names. Otherwise it builds a new instance per call and
        /// initializes it before returning.
        /// </summary>
        internal StandardLibCall GetCall(ICallExpression callExpression, Guid gdOnlineApplication, Dictionary<object, IOnlineVarRef> onlineVarRefs)
        {
            StandardLibCall call = null;
            string key = GetKey(callExpression);
            if (_callMappings.ContainsKey(key))
            {
                // Activator needs a public parameterless constructor on every mapped type.
                call = Activator.CreateInstance(_callMappings[key]) as StandardLibCall;
                call.Initialize(callExpression, gdOnlineApplication, onlineVarRefs);
            }
            return call;
        }
    }

    /// <summary>
    /// Base for string helper calls. ConstantExpression reads the fields set in Initialize, so it
    /// must not be used before Initialize runs.
    /// </summary>
    internal abstract class StandardLibCall
    {
        protected Guid _gdOnlineApplication = Guid.Empty;
        protected Dictionary<object, PELTELOR.ElreVia.Core.Online.IOnlineVarRef> _onlineVarRefs;
        protected ICallExpression _call;

        public StandardLibCall()
        {
        }

        internal abstract string ConstantExpression
        {
            get;
        }

        internal void Initialize(ICallExpression call, Guid gdOnlineApplication, Dictionary<object, PELTELOR.ElreVia.Core.Online.IOnlineVarRef> onlineVarRefs)
        {
            this._call = call;
            this._gdOnlineApplication = gdOnlineApplication;
            this._onlineVarRefs = onlineVarRefs;
        }
    }
}
