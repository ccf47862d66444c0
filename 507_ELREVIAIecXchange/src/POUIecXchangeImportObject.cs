/*
 * Imports programs, function blocks, classes and functions as POU objects. The constructor gathers
 * methods, actions and transitions from the XML element, records whether it holds global
 * variables, and appends additional-data objects; these form Children and are imported under the
 * POU. Import builds the declaration header and variable list, then sets an implementation read
 * from MainBody when its language is supported. Finally it adds the object and reports any
 * warnings against the new guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.MethodObject;


namespace ELREVIA.IecXchange
{
    internal class POUIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        /// <summary>
        /// Children are ordered as methods, actions, transitions, then additional-data objects,
        /// each group in document order.
        /// </summary>
        private readonly List<IIecXchangeImportObject> _children = new List<IIecXchangeImportObject>();
        private static readonly IObjectFactory s_objectFactory =
            APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}"));

        internal POUIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement, IIecXchangeReporter reporter)
            : base(parent, rootElement)
        {
            Name = GetName(rootElement, true);
            XNamespace ns = rootElement.GetDefaultNamespace();
            foreach (XElement methodElement in rootElement.Elements(ns + "Method"))
                _children.Add(new MethodIecXchangeImportObject(this, methodElement, false));
            foreach (XElement actionElement in rootElement.Elements(ns + "Action"))
                _children.Add(new ActionIecXchangeImportObject(this, actionElement));
            foreach (XElement transitionElement in rootElement.Elements(ns + "Transition"))
                _children.Add(new TransitionIecXchangeImportObject(this, transitionElement));
            // True when at least one GlobalVars child exists in the root's default namespace.
            ContainsGlobalVars = (rootElement.Element(ns + "GlobalVars") != null);
            _children.AddRange(GetObjectsFromAddData(parent, rootElement, reporter));
        }

        public override IIecXchangeImportObject[] Children
        {
            get { return _children.ToArray(); }
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.POU; }
        }

        public override string Name { get; protected set; }

        /// <summary>
        /// Header order is type, name, ABSTRACT, FINAL, IMPLEMENTS, EXTENDS, then return type.
        /// Example: a FunctionBlock named Motor with abstract="true", implementing I1 and I2 and
        /// extending Base, gives "FUNCTION_BLOCK Motor ABSTRACT IMPLEMENTS I1, I2 EXTENDS Base".
        /// </summary>
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            LStringBuilder sb = new LStringBuilder();
            XNamespace ns = RootElement.GetDefaultNamespace();
            string pouType = GetPouType(RootElement, reporter);
            sb.Append(pouType);
            sb.Append(" " + Name);
            if (HasAttribute(RootElement, "abstract", out bool isAbstract) & isAbstract)
                sb.Append(" ABSTRACT");
            if (HasAttribute(RootElement, "final", out bool isFinal) & isFinal)
                sb.Append(" FINAL");

            List<string> implements = GetImplements(RootElement, reporter);
            if (implements.Count > 0)
            {
                sb.Append(" IMPLEMENTS");
                // The implemented interfaces are separated by commas.
                sb.Append(" " + string.Join(", ", implements));
            }

            List<string> extends = GetExtends(RootElement, reporter);
            if (extends.Count > 0)
                sb.Append(" EXTENDS " + extends[0]); // only one type is supported in extends

            string returns = GetReturns(RootElement, reporter);
            // A return type is appended only when one is found, e.g. " : INT" for a function.
            if (!string.IsNullOrEmpty(returns))
                sb.Append(" : " + returns);

            sb.Append(Environment.NewLine);

            sb.Append(VarListReader.ReadVarList(RootElement, reporter, nProjectHandle, parentObjectGuid, false));

            IPOUObject  pouObj = CreatePOUObject;
            (pouObj.Interface as ITextVarDeclObject).TextDocument.Text = sb.ToString();

            // body
            IImplementationObject impl = APEnvironment.CreateSTImplementationObject();
            // An empty ST implementation is set first, so the POU keeps one when MainBody is
            // missing or its language is not supported.
            pouObj.Implementation = impl;
            XElement bodyElem = RootElement.Element(ns + "MainBody");
            bool bUnsupportedImpl = false;
            string unsupportedBodyLang = String.Empty;
            bool hasMultipleBodyContent = false;

            if (bodyElem != null)
            {
                impl = ReadPPXBody(bodyElem, pouObj, reporter, out unsupportedBodyLang, out hasMultipleBodyContent);
                // A null result from ReadPPXBody marks the body language as unsupported.
                bUnsupportedImpl = (impl == null);
                if (impl != null)
                    pouObj.Implementation = impl;
            }

            Guid guid = AddObject(nProjectHandle, parentObjectGuid, Name, pouObj, new IObjectProperty[0], reporter);
            if (bUnsupportedImpl)
                reporter.ReportWarning(nProjectHandle, guid, String.Format(Resources.ImportWarning_UnsupportedImplType, unsupportedBodyLang, Type, Name));
            if (hasMultipleBodyContent)
                reporter.ReportWarning(nProjectHandle, guid, Resources.ImportWarning_MultipleBodyContent);
            return guid;
        }

        internal bool ContainsGlobalVars { get; private set; }

        /// <summary>
        /// Virtual so a derived class can supply a different POU object; each access creates a new
        /// one.
        /// </summary>
        protected virtual IPOUObject CreatePOUObject
        {
            get { return APEnvironment.CreatePOUObject(); }
        }

        protected override IObjectFactory ObjectFactory
        {
            get { return s_objectFactory; }
        }

        /// <summary>
        /// Matches on the local name only, so the element's namespace does not matter.
        /// </summary>
        internal static bool IsPOUElement(XElement element)
        {
            return element.Name.LocalName == "Program"
                   || element.Name.LocalName == "FunctionBlock"
                   || element.Name.LocalName == "Class"
                   || element.Name.LocalName == "Function";
        }

        private static string GetPouType(XElement rootElement, IIecXchangeReporter reporter)
        {
            switch (rootElement.Name.LocalName)
            {
                case "Function":
                    return "FUNCTION";
                // Class and FunctionBlock both map to FUNCTION_BLOCK.
                case "Class":
                case "FunctionBlock":
                    return "FUNCTION_BLOCK";
                case "Program":
                    return "PROGRAM";
                default:
                    // Any other element name reports an error with its position and returns a
                    // placeholder type, which is still written into the header.
                    reporter.ReportError(string.Format(Resources.ImportError_Attribute_WrongFormat, "pouType", GetElementPos(rootElement)));
                    return "UNKNOWN_POU";
            }
        }
    }
}
