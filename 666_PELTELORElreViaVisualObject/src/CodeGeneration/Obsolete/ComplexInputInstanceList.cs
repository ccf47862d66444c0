using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    /// <summary>
    /// The complex input instances of the textual code generator: one array per input function
    /// block and complex input implementation, each element of that kind taking the next index.
    /// The textual form of ComplexInputInstances: instance names and declarations are ST text.
    /// </summary>
    public class ComplexInputInstanceList
    {
        private const string VariablePrefix = "GEN_CI";

        private readonly UniqueIdentifierGenerator _idGen;

        /// <summary>(function block name, implementation name) to the array variable and the highest index handed out.</summary>
        private readonly Dictionary<KeyValuePair<string, string>, KeyValuePair<string, int>> _arrayDecls = new Dictionary<KeyValuePair<string, string>, KeyValuePair<string, int>>();

        /// <summary>(element identification, implementation name) to the array variable and the element's index.</summary>
        private readonly Dictionary<KeyValuePair<string, string>, KeyValuePair<string, int>> _elemInstances = new Dictionary<KeyValuePair<string, string>, KeyValuePair<string, int>>();

        /// <summary>The arrays in the order they were created, so the declarations keep that order.</summary>
        private readonly List<KeyValuePair<string, string>> _arrayOrder = new List<KeyValuePair<string, string>>();

        public ComplexInputInstanceList(UniqueIdentifierGenerator idGen)
        {
            if (idGen == null)
                throw new ArgumentNullException("idGen");
            _idGen = idGen;
        }

        /// <summary>
        /// Registers the element's instance of the complex input in the input function block and
        /// returns its access, "GEN_CI...[index]".
        /// </summary>
        public string AddInstance(IVisualElem elem, string inputFbName, IComplexInput input)
        {
            var key = new KeyValuePair<string, string>(inputFbName, input.ImplementationName);
            KeyValuePair<string, int> arrayDecl;
            if (_arrayDecls.TryGetValue(key, out arrayDecl))
            {
                arrayDecl = new KeyValuePair<string, int>(arrayDecl.Key, arrayDecl.Value + 1);
            }
            else
            {
                arrayDecl = new KeyValuePair<string, int>(_idGen.GetUniqueVariableName(inputFbName, VariablePrefix), 0);
                _arrayOrder.Add(key);
            }
            _arrayDecls[key] = arrayDecl;
            _elemInstances[new KeyValuePair<string, string>(elem.Identification.ToString(), input.ImplementationName)] = arrayDecl;
            return InstanceAccess(arrayDecl);
        }

        /// <summary>The access of a registered element's instance of the complex input.</summary>
        public string this[Guid elemIdentification, string inputImplName]
        {
            get
            {
                KeyValuePair<string, int> arrayDecl;
                if (!_elemInstances.TryGetValue(new KeyValuePair<string, string>(elemIdentification.ToString(), inputImplName), out arrayDecl))
                    throw new ArgumentException("No complex input instance registered for the element", "elemIdentification");
                return InstanceAccess(arrayDecl);
            }
        }

        /// <summary>The arrays' declarations (a VAR section; empty when no instance was added).</summary>
        public string Declarations
        {
            get
            {
                if (_arrayOrder.Count == 0)
                    return string.Empty;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("VAR");
                foreach (KeyValuePair<string, string> key in _arrayOrder)
                {
                    KeyValuePair<string, int> arrayDecl = _arrayDecls[key];
                    // The bound is the highest index handed out, not the count.
                    sb.AppendLine(string.Format("{0} : ARRAY[0..{1}] OF {2};", arrayDecl.Key, arrayDecl.Value, key.Value));
                }
                sb.AppendLine("END_VAR");
                return sb.ToString();
            }
        }

        private static string InstanceAccess(KeyValuePair<string, int> arrayDecl)
        {
            return string.Format("{0}[{1}]", arrayDecl.Key, arrayDecl.Value);
        }
    }
}
