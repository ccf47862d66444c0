/*
 * Builds project objects for imported interfaces and their methods from XML elements. The
 * interface constructor turns each Method child into a method import object flagged as an
 * interface method, then appends objects from additional data; together these become its Children.
 * Import writes a declaration header for the interface alone, and each method is imported
 * separately as a child with its own header and variable list. Non-interface methods also get an
 * implementation. The same method class also serves POU methods, where the flag picks the factory,
 * requires an access specifier and enables body reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.MethodObject;

namespace ELREVIA.IecXchange
{
    internal class InterfaceIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        private static readonly IObjectFactory s_objectFactory =
            APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{BA500454-239A-4e1c-91E7-B63C8126B31B}"));

        /// <summary>
        /// Filled once in the constructor: methods first, in document order, then objects from
        /// additional data.
        /// </summary>
        private readonly List<IIecXchangeImportObject> _children = new List<IIecXchangeImportObject>();

        internal InterfaceIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement, IIecXchangeReporter reporter)
            : base(parent, rootElement)
        {
            Name = GetName(rootElement, true);
            XNamespace ns = rootElement.GetDefaultNamespace();
            // Elements are matched in the root's default namespace, so Method elements in another
            // namespace are not picked up.
            foreach (XElement methodElement in rootElement.Elements(ns + "Method"))
                _children.Add(new MethodIecXchangeImportObject(this, methodElement, true));
            _children.AddRange(GetObjectsFromAddData(parent, rootElement, reporter));
        }

        public override IIecXchangeImportObject[] Children
        {
            get { return _children.ToArray(); }
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.Interface; }
        }

        public override string Name { get; protected set; }

        /// <summary>
        /// Only the header text is written; the interface's methods are not part of this text.
        /// Example: Name "IDrive" with extends types A and B gives "INTERFACE IDrive EXTENDS A, B".
        /// </summary>
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            LStringBuilder sb = new LStringBuilder();
            sb.Append(String.Format(@"INTERFACE {0}", Name));
            // extends
            List<string> extendsTypes = GetExtends(RootElement, reporter);
            if (extendsTypes.Count > 0)
            {
                sb.Append(" EXTENDS");
                // A comma goes before every type except the first, and each type is preceded by a
                // space.
                for (int i = 0; i < extendsTypes.Count; i++)
                {
                    if (i > 0)
                        sb.Append(",");
                    sb.Append(" " + extendsTypes[i]);
                }
            }

            string declText = sb.ToString();

            IInterfaceObject iface = APEnvironment.CreateInterfaceObject();
            ((ITextVarDeclObject)iface.Interface).TextDocument.Text = declText;
            // An empty property array is passed, so no extra object properties are set.
            return AddObject(nProjectHandle, parentObjectGuid, Name, iface, new IObjectProperty[0], reporter);
        }

        protected override IObjectFactory ObjectFactory
        {
            get { return s_objectFactory; }
        }
    }



    internal class MethodIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        /// <summary>
        /// Null for interface methods, because the constructor returns before reading the
        /// attribute.
        /// </summary>
        private readonly string _accessSpecifier;
        private readonly bool _interfaceMethod;
        private static readonly IObjectFactory s_interfaceMethodObjectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{B97EC42F-F6F6-4807-B0D7-23504B1C801A}"));
        private static readonly IObjectFactory s_pouMethodObjectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{FE026DD4-7A8C-4957-8914-469AC267B966}"));

        internal MethodIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement, bool interfaceMethod)
            : base(parent, rootElement)
        {
            _interfaceMethod = interfaceMethod;
            Name = GetName(rootElement, true);

            // Interface methods carry no access specifier, so they skip the attribute check below.
            if (interfaceMethod) return;

            _accessSpecifier = rootElement.Attribute("accessSpecifier")?.Value;
            // A POU method without a non-empty accessSpecifier attribute stops construction with a
            // schema exception naming the element.
            if (string.IsNullOrEmpty(_accessSpecifier))
                throw new System.Xml.Schema.XmlSchemaException(string.Format(Resources.ImportError_AttributeMissingInElement, @"accessSpecifier", rootElement.Name.LocalName));
        }

        public override IIecXchangeImportObject[] Children
        {
            get { return new IIecXchangeImportObject[0]; }
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.Method; }
        }

        public override string Name { get; protected set; }

        /// <summary>
        /// Header parts come in a fixed order: METHOD, access specifier, ABSTRACT, FINAL, name,
        /// then the return type. Example: accessSpecifier "public", abstract="true", name Run and
        /// return type BOOL give "METHOD PUBLIC ABSTRACT Run : BOOL", followed by a newline and the
        /// variable declarations.
        /// </summary>
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            XNamespace ns = RootElement.GetDefaultNamespace();
            LStringBuilder sb = new LStringBuilder();
            sb.Append(String.Format(@"METHOD"));
            if (!string.IsNullOrEmpty(_accessSpecifier))
                sb.Append(" " + _accessSpecifier.ToUpper());
            // The keyword is added only when the attribute exists and reads true.
            if (HasAttribute(RootElement, "abstract", out bool isAbstract) & isAbstract)
                sb.Append(" ABSTRACT");
            if (HasAttribute(RootElement, "final", out bool isFinal) & isFinal)
                sb.Append(" FINAL");
            sb.Append(String.Format(@" {0}", Name));
            string returns = GetReturns(RootElement, reporter);
            if (!string.IsNullOrEmpty(returns))
                sb.Append(String.Format(@" : {0}", returns));
            sb.Append(Environment.NewLine);

            // The variable list is read with the final argument false, as in the POU import.
            sb.Append(VarListReader.ReadVarList(RootElement, reporter, nProjectHandle, parentObjectGuid, false));

            bool bUnsupportedImpl = false;
            string unsupportedBodyLang = String.Empty;
            bool hasMultipleBodyContent = false;


            IObject methodObj;
            // Interface methods get only declaration text; no implementation object is attached.
            if (_interfaceMethod)
            {
                IInterfaceMethodObject iMethodObj = APEnvironment.CreateInterfaceMethodObject();
                (iMethodObj.Interface as ITextVarDeclObject).TextDocument.Text = sb.ToString();
                methodObj = iMethodObj;
            }
            else
            {
                IPOUMethodObject pMethodObj = APEnvironment.CreatePOUMethodObject();
                (pMethodObj.Interface as ITextVarDeclObject).TextDocument.Text = sb.ToString();
                PELTELOR.ElreVia.ImplementationObject.IImplementationObject impl = APEnvironment.CreateSTImplementationObject();
                // An empty ST implementation is set first, so the method keeps one when there is
                // no Body or its language is not supported.
                pMethodObj.Implementation = impl;
                XElement bodyElem = RootElement.Element(ns + "Body");
                if (bodyElem != null)
                {
                    impl = ReadPPXBody(bodyElem, pMethodObj, reporter, out unsupportedBodyLang, out hasMultipleBodyContent);
                    // A null result from ReadPPXBody marks the body language as unsupported, and
                    // the ST default stays in place.
                    bUnsupportedImpl = (impl == null);
                    if (impl != null)
                        pMethodObj.Implementation = impl;
                }
                methodObj = pMethodObj;
            }

            // Warnings are reported after the object is added because they need the new object's
            // guid.
            Guid guid = AddObject(nProjectHandle, parentObjectGuid, Name, methodObj, new IObjectProperty[0], reporter);
            if (bUnsupportedImpl)
                reporter.ReportWarning(nProjectHandle, guid, String.Format(Resources.ImportWarning_UnsupportedImplType, Name, unsupportedBodyLang));
            if (hasMultipleBodyContent)
                reporter.ReportWarning(nProjectHandle, guid, Resources.ImportWarning_MultipleBodyContent);
            return guid;
        }

        protected override IObjectFactory ObjectFactory
        {
            // Both factories are resolved once per type, and the instance flag picks which one
            // applies.
            get { return _interfaceMethod ? s_interfaceMethodObjectFactory : s_pouMethodObjectFactory; }
        }
    }
}
