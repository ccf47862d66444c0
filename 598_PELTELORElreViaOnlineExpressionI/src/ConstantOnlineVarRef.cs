/*
 * Presents a fixed constant as an online variable reference, so it can stand wherever a monitored
 * value is expected: Value returns the constant, state, timestamp and forced flag are fixed
 * defaults, raw and prepared values are null, and monitoring calls do nothing. Its Expression is a
 * DummyExpression whose text is the constant formatted with {0} and whose type is derived from the
 * TypeClass.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal sealed class ConstantOnlineVarRef : IOnlineVarRef
    {
        private object _constantValue;
        private DummyExpression _expression;
        internal ConstantOnlineVarRef(object constantValue, TypeClass tc)
        {
            _constantValue = constantValue;
            _expression = new DummyExpression(DeriveType(tc), String.Format("{0}", constantValue));
        }

        /// <summary>
        /// Process-wide cache of parsed types keyed by TypeClass; entries, null ones included, are
        /// never removed, so each class is parsed at most once.
        /// </summary>
        private static Dictionary<TypeClass, ICompiledType> s_dictTypes = new Dictionary<TypeClass, ICompiledType>();

        public IExpression Expression { get { return _expression; } }

        public DateTime Timestamp { get { return default(DateTime); } }

        public VarRefState State { get { return (VarRefState)0; } }

        public bool Forced { get { return false; } }

        public Object Value { get { return _constantValue; } }

        public byte[] RawValue { get { return null; } }

        public object PreparedValue
        {
            get { return null; }
            set { }
        }

        public byte[] PreparedRawValue { get { return null; } }

        public void SuspendMonitoring()
        {
        }

        public void ResumeMonitoring()
        {
        }

        public string GetStateMessage()
        {
            return null;
        }

        public void Release()
        {
        }

        public event OnlineVarRefEventHandler Changed;

        private static ICompiledType DeriveType(TypeClass tc)
        {
            ICompiledType type;
            if (s_dictTypes.TryGetValue(tc, out type))
            {
                // type already exists
                return type;
            }

            // create new type
            if (tc == (TypeClass)29)
            {
                // This class maps to no type; null is cached so later calls skip the parse.
                type = null;
            }
            else
            {
                // The enum member's name, upper-cased, is the source text that is scanned and then
                // parsed as a type declaration.
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(tc.ToString().ToUpperInvariant(), false, false, false, false);
                IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                type = parser.ParseTypeDeclaration();
            }
            s_dictTypes.Add(tc, type);
            return type;
        }

    }
}
