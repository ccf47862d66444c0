/*
 * Models one function block to be generated: its name, optional inheritance text, member
 * declarations, attributes and a set of methods keyed by name. AddMethod ties each method to this
 * block through its ParentGuid. Prototype renders the header text from the flags and attributes.
 * Generate hands the whole object to a visitor, and Clone copies it, including methods without
 * their statements, for reuse as a template.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    public class FbHelper : IStGeneratorElement
    {
        string m_stName;
        string m_stInheritance;
        /// <summary>
        /// Keyed by method name; adding a method under an existing name replaces the earlier one.
        /// </summary>
        CaseInsensitiveHashtable m_htMethods = new CaseInsensitiveHashtable();
        DeclarationHelper m_FbDecls = new DeclarationHelper();
        /// <summary>
        /// A new identity for every instance, Clone included, until the Guid setter overwrites it.
        /// </summary>
        Guid m_Guid = Guid.NewGuid();
        AttributeCollection _attributes = new AttributeCollection();

        bool _bImplicitPragma;  // {implicit on}{implicit off}
        bool _bDoRuntimeChecks; // Overrules Project Setting 

        public FbHelper(string stName) : this(stName, false) {}
        public FbHelper(string stName, bool bImplicit) : this(stName, null, bImplicit) { }
        public FbHelper(string stName, string stInheritance) : this(stName, stInheritance, false) { }
        public FbHelper(string stName, string stInheritance, bool bImplicit)
        {
            m_stName = stName;
            m_stInheritance = stInheritance;
            _bImplicitPragma = bImplicit;
            // Only at construction does the implicit flag reach the declaration helper; setting
            // Implicit later leaves the declarations unchanged.
            if (_bImplicitPragma)
                m_FbDecls = new DeclarationHelper(true);
        }

        public void Generate(IStGeneratorVisitor vis)
        {
            vis.visit(this);
        }

        /// <summary>
        /// The method's ParentGuid is the block's Guid at this moment; later changes to Guid are
        /// not pushed to methods already added.
        /// </summary>
        public void AddMethod(MethodHelper mh)
        {
            m_htMethods[mh.Name] = mh;
            mh.ParentGuid = m_Guid;
        }

        public MethodHelper GetMethod(string stName)
        {
            if (m_htMethods.ContainsKey(stName))
            {
                return (MethodHelper)(m_htMethods[stName]);
            }
            throw new ArgumentOutOfRangeException(stName, "Invalid Functionblock method");            
        }

        public MethodHelper GetMethod(string stName, bool bDoNotThrowIfNotFound)
        {
            if (!bDoNotThrowIfNotFound)
                return GetMethod(stName);
            // Returns whatever the table yields for an unknown name instead of throwing;
            // IsMethodDefined treats that result as null.
            return (MethodHelper)(m_htMethods[stName]);
        }

        public DeclarationHelper Declaration
        {
            get { return m_FbDecls; }
        }

        public string Name
        {
            get { return m_stName; }
            set { m_stName = value; }
        }

        internal string Inheritance
        {
            get { return m_stInheritance; }
            set { m_stInheritance = value; }
        }

        public Guid Guid
        {
            get { return m_Guid; }
            set
            {
                m_Guid = value;
            }
        }

        public string Prototype
        {
            get
            {
                StringBuilder sb = new StringBuilder(100 + _attributes.Count * 60);
                if (Implicit)
                    sb.Append("{implicit on}\r\n");
                foreach (DictionaryEntry attr in this._attributes)
                {
                    sb.AppendFormat("{{attribute '{0}'", attr.Key);
                    if (attr.Value != null)
                        sb.AppendFormat(" := '{0}'", attr.Value);
                    sb.Append("}\r\n");
                }

                // When runtime checks are off and the GE_V341 check holds, the no-check attribute
                // is written after any attributes from the collection.
                if (!_bDoRuntimeChecks && CompilerVersions.GE_V341)
                {
                    sb.AppendLine(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_CHECK));
                }

                sb.AppendFormat("FUNCTION_BLOCK {0} ", m_stName);

                // Appended verbatim after the name, so the text must carry its own keyword and
                // spacing. Example: name "FB_A" with " EXTENDS Base " yields "FUNCTION_BLOCK FB_A
                // EXTENDS Base ".
                if (m_stInheritance != null && m_stInheritance.Length > 0)
                    sb.Append(m_stInheritance);

                sb.Append("\r\n");
                if (Implicit)
                    sb.Append("{implicit off}\r\n");

                return sb.ToString();
            }
        }

        public MethodHelper[] Methods
        {
            get 
            {
                // Array order follows the table's enumeration, not the order of AddMethod calls.
                MethodHelper[] arr = new MethodHelper[m_htMethods.Count];
                m_htMethods.Values.CopyTo(arr, 0);
                return arr;
            }
        }

        public bool IsMethodDefined(string stMethod)
        {
            return this.m_htMethods[stMethod] != null;
        }

        public bool Implicit
        {
            get { return _bImplicitPragma; }
            set { _bImplicitPragma = value; }
        }

        public bool DoRuntimeChecks
        {
            get { return _bDoRuntimeChecks; }
            set { _bDoRuntimeChecks = value; }
        }

        public AttributeCollection Attributes
        {
            get { return _attributes; }
        }

        public FbHelper Clone()
        {
            // The copy gets a new Guid. Re-adding the cloned methods gives each one a new Guid
            // too, with ParentGuid set to the copy's Guid.
            FbHelper newfb = new FbHelper(m_stName, m_stInheritance, this._bImplicitPragma);
            newfb.m_FbDecls = m_FbDecls.Clone();
            newfb._bDoRuntimeChecks = this._bDoRuntimeChecks;
            foreach (DictionaryEntry de in m_htMethods)
            {
                newfb.AddMethod(((MethodHelper)de.Value).CloneWithoutStatements());
            }

            newfb._attributes = this._attributes.Clone();
            return newfb;

        }
    }
}
