using System;
using System.Collections;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    public class MethodHelper : IStGeneratorElement
    {
        string m_stName;
        string m_stReturnType;
        DeclarationHelper m_decl = new DeclarationHelper();
        IStStatement m_Statements;
        /// <summary>
        /// Fresh for each instance; AdaptFbToDescription may replace it with a Guid stored in the
        /// description.
        /// </summary>
        Guid m_Guid = Guid.NewGuid();
        /// <summary>
        /// Stays Empty until the method is added to an FbHelper.
        /// </summary>
        Guid m_ParentGuid = Guid.Empty;
        AttributeCollection _attributes = new AttributeCollection();

        bool _bImplicitPragma;  // {implicit on}{implicit off}
        bool _bDoRuntimeChecks; // Overrules Project Setting 

        public MethodHelper(string stName, string stReturnType) 
            : this(stName, stReturnType, false)
        {
        }

        public MethodHelper(string stName, string stReturnType, bool bImplicit)
        {
            m_stName = stName;
            m_stReturnType = stReturnType;
            _bImplicitPragma = bImplicit;
        }


        public void Generate(IStGeneratorVisitor vis)
        {
            // The statement body's local variables are appended to this declaration on each call,
            // before the visitor runs.
            m_decl.AddVariables(this.Statements.GetLocalVars());
            vis.visit(this);
        }

        public DeclarationHelper Declaration
        {
            get { return m_decl; }
        }

        public IStStatement Statements
        {
            get
            {
                // Without assigned statements, each read returns a new empty Statement that is not
                // stored, so changes made to it are lost.
                if (m_Statements == null)
                    return new Statement();
                return m_Statements;
            }
            set { m_Statements = value; }
        }

        public string Name
        {
            get { return m_stName; }
        }

        public Guid Guid
        {
            get { return m_Guid; }
            set { m_Guid = value; }
        }

        public Guid ParentGuid
        {
            get { return m_ParentGuid; }
            set { m_ParentGuid = value; }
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

                if (!_bDoRuntimeChecks && CompilerVersions.GE_V341)
                {
                    sb.AppendLine(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_CHECK));
                }

                // The return type is inserted as given; a null return type leaves nothing after
                // the colon.
                sb.AppendFormat("METHOD {0} : {1}\r\n", m_stName, m_stReturnType);
                if (Implicit)
                    sb.Append("{implicit off}\r\n");

                return sb.ToString();
            }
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

        internal MethodHelper CloneWithoutStatements()
        {
            // The copy keeps name, return type, flags, declarations and attributes, but gets a new
            // Guid, an Empty ParentGuid and no statements.
            MethodHelper mhNew = new MethodHelper(m_stName, m_stReturnType, _bImplicitPragma);
            mhNew.m_decl = this.m_decl.Clone();
            mhNew._attributes = this._attributes.Clone();
            mhNew._bDoRuntimeChecks = this._bDoRuntimeChecks;
            return mhNew;
        }
    }
}
