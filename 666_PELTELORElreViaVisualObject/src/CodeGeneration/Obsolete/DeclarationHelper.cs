using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    public class DeclarationHelper : IStGeneratorElement
    {
        VarInfoList m_vil = new VarInfoList();
        /// <summary>
        /// Counter behind NextUniqueIndex; it only grows, so every GetUniqueVarName call starts
        /// past every number used before.
        /// </summary>
        int _iUniqueIndex = 0;
        /// <summary>
        /// Null and empty differ here: GenerateST's early empty return requires null.
        /// </summary>
        string m_stAdditionalDeclaration;

        /// <summary>
        /// Set only through the constructor or Clone; the property setters never change it.
        /// </summary>
        bool _bImplicitCodePragmas; //{implicit on/off}
        bool _bQualifiedOnly; //{attribute 'qualified_only'}

        #region Construction
        public DeclarationHelper()
        {
        }

        public DeclarationHelper(bool bImplicitPragma)
        {
            _bImplicitCodePragmas = bImplicitPragma;
        }

        public DeclarationHelper(VarInfo[] vars)
        {
            m_vil.AddVarInfos(vars);
        }

        public DeclarationHelper(VarInfoList vil)
        {
            m_vil = vil;
        }
        #endregion

        /// <summary>
        /// Returns the local variables as passed to the constructor
        /// </summary>
        public IEnumerable<VarInfo> GetLocalVars()
        {
            return m_vil;
        }

        public void Generate(IStGeneratorVisitor vis)
        {
            vis.visit(this);
        }

        public string GenerateST()
        {
            Hashtable ht = FillDeclarations();
            Debug.Assert(ht != null);

            if (ht.Keys.Count == 0 && m_stAdditionalDeclaration == null && CompilerVersions.GE_V33_0_10)
                return String.Empty;
            
            StringBuilder sb = new StringBuilder(100 + ht.Count * 100); //just a guess

            if (_bImplicitCodePragmas)
                sb.Append("{implicit on}");

            if (_bQualifiedOnly)
                sb.Append("{attribute 'qualified_only'}");
            
            // Block order follows Hashtable enumeration, not insertion order, while declarations
            // inside a block keep list order. Example: VAR a, VAR_INPUT b, VAR c give one block
            // holding a and c and another holding b.
            foreach (VarTypeInfo vti in ht.Keys)
            {
                ArrayList al = (ArrayList)ht[vti];
                sb.AppendFormat("{0}\r\n", VarInfo.GetVarTypeString(vti._op, vti._bConstant));
                foreach (string r in al)
                {
                    sb.AppendFormat("{0}\r\n", r);
                }
                // Every group gets its own closing END_VAR, even when two groups share a section
                // kind but differ in the constant flag.
                sb.Append("END_VAR\r\n");
            }

            if (m_stAdditionalDeclaration != null)
                sb.Append(m_stAdditionalDeclaration);

            if (_bImplicitCodePragmas)
                sb.Append("{implicit off}");

            return sb.ToString();
        }

        /// <returns>Hashtable: Key: VarTypeInfo; Value: ArrayList of declarationstrings</returns>
        Hashtable FillDeclarations()
        {
            Hashtable ht = new Hashtable();

            foreach (VarInfo vi in m_vil)
            {
                // A fresh key is built for each variable; VarTypeInfo's value equality makes equal
                // keys reach the same list.
                VarTypeInfo vti = new VarTypeInfo(vi);
                if (!ht.ContainsKey(vti))
                    ht.Add(vti, new ArrayList());
                ((ArrayList)(ht[vti])).Add(vi.GetDeclaration());
            }
            return ht;
        }


        #region VarInfo
        public void AddVariable(Operator vt, string stType, string stName, string stInitValue, VisualSourcePosition pos)
        {
            AddVariable(vt, stType, stName, stInitValue, pos, false);
        }


        /// <summary>
        /// The other field-based overloads funnel here. Where they omit values they pass an empty
        /// initial value, a null source position and non-constant.
        /// </summary>
        public void AddVariable(Operator vt, string stType, string stName, string stInitValue, VisualSourcePosition pos, bool bConstant)
        {
            VarInfo vi = VarInfo.Create();
            vi.vartype = vt;
            vi.name = stName;
            vi.type = stType;
            vi.InitValueString = stInitValue;
            vi.sourceposition = pos;
            vi.constant = bConstant;

            AddVariable(vi);
        }

        public void AddVariable(Operator vt, string stType, string stName, string stInitValue)
        {
            this.AddVariable(vt, stType, stName, stInitValue, null, false);
        }

        public void AddVariable(Operator vt, string stType, string stName, string stInitValue, bool constant)
        {
            this.AddVariable(vt, stType, stName, stInitValue, null, constant);
        }

        public void AddVariable(VarInfo vi)
        {
            m_vil.AddVarInfo(vi);
        }

        public void AddVariable(Operator vt, string stType, string stName)
        {
            AddVariable(vt, stType, stName, "", null);
        }

        public void AddVariable(Operator vt, string stType, string stName, VisualSourcePosition pos)
        {
            AddVariable(vt, stType, stName, "", pos);
        }

        public void AddVariable(string stType, string stName)
        {
            AddVariable(Operator.VAR, stType, stName, "", null);
        }

        public void AddVariable(string stType, string stName, VisualSourcePosition pos)
        {
            AddVariable(Operator.VAR, stType, stName, "", pos);
        }

        public void AddVariables(IEnumerable<VarInfo> vis)
        {
            m_vil.AddVarInfos(vis);
        }

        public int GetVarCount(Operator vartype)
        {
            int i = 0;
            foreach (VarInfo vi in m_vil)
            {
                if (vi.vartype == vartype)
                    i++;
            }
            return i;
        }

        /// <summary>
        /// returns the varinfo at the index (0 &lt;= iIndex &lt; GetVarCount(vartype))
        /// </summary>
        public VarInfo GetVar(Operator vartype, int iIndex)
        {
            // The index counts only variables of the requested kind. Example: with VAR a,
            // VAR_INPUT b, VAR c, GetVar(VAR, 1) returns c and GetVar(VAR, 2) throws.
            int i = 0;
            foreach (VarInfo vi in m_vil)
            {
                if (vi.vartype == vartype)
                {
                    if (i == iIndex)
                        return vi;
                    i++;
                }
            }
            throw new ArgumentOutOfRangeException("iIndex", iIndex, "Invalid index for VarInfoList");
        }


        #endregion

        public string AdditionalDeclarations
        {
            get
            {
                // Hides null from callers, so the getter alone cannot tell whether GenerateST will
                // take its empty shortcut.
                if (m_stAdditionalDeclaration == null)
                    return String.Empty;

                return m_stAdditionalDeclaration;
            }
            set { m_stAdditionalDeclaration = value; }
        }

        /// <summary>
        /// Created on first invalidation, and null until then; only its keys are consulted, and the
        /// values stay null.
        /// </summary>
        CaseInsensitiveHashtable _htInvalidVarnames;

        public void InvalidateVarName(string stVarName)
        {
            if (_htInvalidVarnames == null)
                _htInvalidVarnames = new CaseInsensitiveHashtable();

            _htInvalidVarnames[stVarName] = null;
        }

        public void InvalidateVarNames(VarInfo[] vars)
        {
            Debug.Assert(vars != null);
            foreach (VarInfo vi in vars)
            {
                InvalidateVarName(vi.name);
            }
        }

        List<string> _lstInvalidPrefixes = new List<string>();
        public void InvalidatePrefix(string st)
        {
            // Stored lowercased so GetUniqueVarName can match them against a lowercased base.
            _lstInvalidPrefixes.Add(st.ToLowerInvariant());
        }

        public string GetUniqueVarName(string stBase)
        {
            // In debug builds, requires that any additional declaration text comes with at least
            // one invalidated name or prefix.
            Debug.Assert(m_stAdditionalDeclaration == null || _htInvalidVarnames != null || _lstInvalidPrefixes.Count > 0);

            // A base starting with any invalidated prefix, compared case-insensitively, gets the
            // fixed marker string put in front. Only the first matching prefix matters.
            foreach (string stPrefix in _lstInvalidPrefixes)
            {
                if (stBase.ToLowerInvariant().StartsWith(stPrefix))
                {
                    stBase = "uniqueprefix_5234531" + stBase;
                    break;
                }
            }

            // Each pass consumes one counter value, rejected ones included, so the loop moves on
            // until a number is free. Example: with the counter at 3, base "tmp", "tmp_3"
            // invalidated and "tmp_4" already declared, the call returns "tmp_5" and the next call
            // starts at 6.
            while (true)
            {
                string stCandidate = string.Format("{0}_{1}", stBase, NextUniqueIndex);
                bool bFound = false;
                if (_htInvalidVarnames != null && _htInvalidVarnames.ContainsKey(stCandidate))
                    continue;

                foreach (VarInfo vi in m_vil)
                {
                    // Existing variable names are compared with ordinal, case-sensitive equality.
                    if (stCandidate == vi.name)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                    return stCandidate;
            }
        }

        internal bool QualifiedOnly
        {
            get { return _bQualifiedOnly; }
            set { _bQualifiedOnly = value; }
        }
        

        /// <summary>
        /// Grouping key for FillDeclarations, made of the section kind and the constant flag.
        /// Equals and GetHashCode compare only those two fields, so separately built keys for the
        /// same pair collide in the Hashtable. Without these overrides every variable would get its
        /// own block.
        /// </summary>
        class VarTypeInfo
        {
            internal bool _bConstant;
            internal Operator _op;

            public VarTypeInfo(VarInfo vi)
            {
                if (vi == null)
                    throw new ArgumentNullException("vi");
                _bConstant = vi.constant;
                _op = vi.vartype;
            }

            public override bool Equals(object obj)
            {
                VarTypeInfo vti = obj as VarTypeInfo;
                return (vti != null && vti._bConstant == _bConstant && vti._op == _op);
            }

            public override int GetHashCode()
            {
                return this._bConstant.GetHashCode() ^ this._op.GetHashCode();
            }
        }

        // Must not return negative numbers
        int NextUniqueIndex { get { return _iUniqueIndex++; } }

        /// <summary>
        /// The copy gets the flags, additional text, invalidated names and a cloned variable list.
        /// The unique-name counter and invalidated prefixes are not carried over, so the copy
        /// starts numbering at 0 with no prefixes.
        /// </summary>
        internal DeclarationHelper Clone()
        {
            DeclarationHelper declClone = new DeclarationHelper(this._bImplicitCodePragmas);
            declClone._bQualifiedOnly = this._bQualifiedOnly;
            declClone.m_stAdditionalDeclaration = this.m_stAdditionalDeclaration;
            if (this._htInvalidVarnames != null)
            {
                declClone._htInvalidVarnames = new CaseInsensitiveHashtable();
                foreach (DictionaryEntry de in _htInvalidVarnames) 
                {
                    declClone._htInvalidVarnames.Add(de.Key, de.Value);
                }
            }
            declClone.m_vil = this.m_vil.Clone();
            return declClone;
        }
    }
}
