/*
 * Represents one network variable parameter as a leaf row of a tree table, with three columns:
 * name, value and default value. Only the value column can be edited. An edit is trimmed and
 * checked by CheckValue, written to the parameter, and then the model raises a change event for
 * this node's index in its Sentinel. CheckValue parses the parameter's type text with a static
 * scanner and parser shared by all nodes. For most types it then accepts the new text only if it
 * scans as a single literal of that type, followed by end of input, with no out-of-range flag.
 */
#region using

using System;
using System.Net;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
#endregion

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// NetVarParameterNode is the ui node for a network variable parameter.
    /// </summary>
    class NetVarParameterNode : ITreeTableNode
    {
        #region member variables

        /// <summary>
        /// Column indices used by GetValue, SetValue and IsEditable. The table's column order must
        /// match them.
        /// </summary>
        private const int COLIDX_PARAMETERNAME = 0;
        private const int COLIDX_PARAMETERVALUE = 1;
        private const int COLIDX_PARAMETEDEFAULTVALUE = 2;

        /// <summary>
        /// Holds the data that is shown and edited. _model is used only to raise the change event
        /// and to look up this node's row index through its Sentinel.
        /// </summary>
        private INetVarParameter _nwParam;
        private NetVarParameterModel _model;

        #endregion

        #region constructor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="nwParam">network variable parameter object</param>
        /// <param name="model">parameter model</param>
        public NetVarParameterNode(INetVarParameter nwParam, NetVarParameterModel model)
        {
            _nwParam = nwParam;
            _model = model;
        }

        #endregion

        #region ITreeTableNode Members

        /// <summary>
        /// Returns whether the node has children
        /// </summary>
        /// <returns></returns>
        public bool HasChildren
        {
            get
            {
                // The node is always a leaf, and ChildCount, GetIndex, SwapChildren and GetChild
                // all agree with that.
                return false;
            }
        }

        public int ChildCount
        {
            get => 0;
        }

        /// <summary>
        /// Returns the value of the column at index.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public object GetValue(int nColumnIndex)
        {
            // Any index outside 0 to 2 throws ArgumentOutOfRangeException.
            switch (nColumnIndex)
            {
                case COLIDX_PARAMETERNAME:
                    return _nwParam.Name;
                case COLIDX_PARAMETERVALUE:
                    return _nwParam.Value;
                case COLIDX_PARAMETEDEFAULTVALUE:
                    return _nwParam.DefaultValue;
                default:
                    throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Sets the value of the column at index.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COLIDX_PARAMETERVALUE:
                    // The trimmed text is both what gets validated and what gets stored, so " 10 "
                    // is saved as "10".
                    string value1 = value as string;
                    value1 = value1.Trim();
                    // Rejected input is dropped without a message. The parameter keeps its old
                    // value and no change event is raised.
                    if (CheckValue(value1))
                    {
                        _nwParam.Value = value1;
                        // The event carries a null parent and this node's index in the model's
                        // Sentinel, so the view can refresh just this row.
                        _model.RaiseChanged(new TreeTableModelEventArgs(null,
                                            _model.Sentinel.GetIndex(this), this));
                    }
                    break;
                // Writes to the read-only columns are accepted and ignored rather than throwing,
                // in line with IsEditable returning false for them.
                case COLIDX_PARAMETERNAME:
                case COLIDX_PARAMETEDEFAULTVALUE:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Returns the index of the node given by child.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public int GetIndex(ITreeTableNode node)
        {
            // no childs expected
            return -1;
        }

        /// <summary>
        /// Swaps the children at position nIndex1 and nIndex2.
        /// </summary>
        /// <param name="nIndex1"></param>
        /// <param name="nIndex2"></param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // no childs expected
        }

        /// <summary>
        /// Returns the child with the given index.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // no childs expected
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Returns whether the column is editable.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Only the value column is editable; an unknown index throws the same way GetValue
            // does.
            switch (nColumnIndex)
            {
                case COLIDX_PARAMETERNAME:
                    return false;
                case COLIDX_PARAMETERVALUE:
                    return true;
                case COLIDX_PARAMETEDEFAULTVALUE:
                    return false;
                default:
                    throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Returns the parent of the node
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                // The node does not link to its container. The row index for change events comes
                // from _model.Sentinel instead.
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Checks whether the new value for network variable is valid
        /// </summary>
        /// <param name="stValuePrm">new value</param>
        /// <returns>TRUE = ok</returns>
        private bool CheckValue(string stValuePrm)
        {
            // special types
            string stValue = stValuePrm;
            // The type name is compared without regard to case, so "IpAddress" also matches.
            if (_nwParam.Type.ToUpperInvariant() == "IPADDRESS")
            {
                try
                {
                    string[] ipList = stValue.Split('.');
                    if (ipList.Length != 4)
                    {
                        return false;
                    }
                    IPAddress.Parse(stValue);
                    return true;
                }
                catch
                {
                    return false;
                }
            }


            // local variables
            bool bOutOfRange = false;
            // These locals only receive the scanner's out values. Of them, only bOutOfRange is
            // actually checked.
            Operator op = default(Operator);
            bool boolean = false;
            ulong lvalue = 0;

            // analyze value
            s_scanner.Initialize(_nwParam.Type);
            // The parser reads from s_scanner, so the scanner must already hold the type text. If
            // the type cannot be parsed, the result is null and the value is rejected.
            ICompiledType vptType = s_parser3.ParseTypeDeclaration();

            if (vptType == null)
            {
                return false;
            }

            switch (vptType.Class)
            {
                    //number types
                case TypeClass.UsintTyp:
                case TypeClass.UintTyp:
                case TypeClass.UdintTyp:
                case TypeClass.UlintTyp:
                case TypeClass.SintTyp:
                case TypeClass.IntTyp:
                case TypeClass.DintTyp:
                case TypeClass.LintTyp:
                case TypeClass.ByteTyp:
                case TypeClass.WordTyp:
                case TypeClass.DwordTyp:
                case TypeClass.LwordTyp:
                    // Integer types are scanned as a typed literal made of the type name, '#' and
                    // the value. For example, type "INT" with value "300" is scanned as "INT#300".
                    // The value is rejected if the token is not an integer literal or if
                    // GetInteger reports it as out of range.
                    s_scanner.Initialize(_nwParam.Type + "#" + stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type == TokenType.IntLit)
                    {
                        s_scanner.GetInteger(s_token, out lvalue, out boolean, out op, out bOutOfRange);

                        if (bOutOfRange == true)
                            return false;
                    }
                    else
                        return false;
                    break;

                //character
                case TypeClass.BooleanTyp:
                    // Boolean text is scanned as written and must form a bool literal token.
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type != TokenType.BoolLit)
                        return false;
                    break;
                case TypeClass.CharTyp:
                    // All leading and trailing single quotes are stripped, and then one pair is
                    // added back. So x, 'x' and ''x'' all become 'x' before scanning.
                    stValue = stValue.Trim('\'');
                    stValue = stValue.Insert(0, "\'");
                    stValue += "\'";
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type != TokenType.CharacterLit)
                        return false;
                    break;
                case TypeClass.Strings:
                    // Double quotes are normalized the same way, so abc and "abc" both become
                    // "abc".
                    stValue = stValue.Trim('\"');
                    stValue = stValue.Insert(0, "\"");
                    stValue += "\"";
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type != TokenType.StringLit)
                        return false;
                    break;

                //real
                case TypeClass.RealTyp:
                case TypeClass.LrealTyp:
                    // Real types use the same typed prefix as integers, so "1.5" for REAL is
                    // scanned as "REAL#1.5". The token must be a float literal, and GetReal must
                    // not report it as out of range.
                    s_scanner.Initialize(_nwParam.Type + "#" + stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type == TokenType.FloatLit)
                    {
                        double value = 0;

                        s_scanner.GetReal(s_token, out value, out op, out bOutOfRange);

                        if (bOutOfRange == true)
                            return false;
                    }
                    else
                        return false;
                    break;

                //time types
                case TypeClass.TimeTyp:
                    // Time values get no prefix, so the user must type the full literal form. The
                    // token must be a TIME literal, and GetDuration must not flag it as out of
                    // range.
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type == TokenType.TimeLit)
                    {
                        uint value = 0;

                        s_scanner.GetDuration(s_token, out value, out bOutOfRange);

                        if (bOutOfRange == true)
                            return false;
                    }
                    else
                        return false;
                    break;
                // LTIME works the same way with LTimeLit tokens. GetLDuration reads the duration
                // into the 64-bit lvalue.
                case TypeClass.LtimeTyp:
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type == TokenType.LTimeLit)
                    {
                        s_scanner.GetLDuration(s_token, out lvalue, out bOutOfRange);

                        if (bOutOfRange == true)
                            return false;
                    }
                    else
                        return false;
                    break;
                // For dates and date-and-time values, only the token kind is checked; no range
                // check is made.
                case TypeClass.DateTyp:
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type != TokenType.DateLit)
                        return false;
                    break;
                case TypeClass.DateTimeTyp:
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type != TokenType.DateAndTimeLit)
                        return false;
                    break;
                // Any type class not listed above is always rejected.
                default:
                    return false;
            }
            // Anything after the first literal rejects the value. For example, "5 6" for an
            // integer type yields a second token instead of EOF. The IP address branch returns
            // earlier and skips this check.
            if (s_scanner.GetNext(out s_token) != TokenType.EOF)
            {
                return false;
            }
            return true;
        }

        #region member variables

        /// <summary>
        /// These fields are static and created once per type, so every node shares them. CheckValue
        /// re-initializes the scanner before each scan, and s_token keeps the last token read
        /// between calls.
        /// </summary>
        static PELTELOR.ElreVia.Core.LanguageModel.IScanner s_scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner("", false, false, false, false);
        /// <summary>
        /// The parser is bound to s_scanner, so re-initializing the scanner changes what
        /// ParseTypeDeclaration reads.
        /// </summary>
        static IParser3 s_parser3 = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(s_scanner) as IParser3;
        static IToken s_token = null;

        #endregion

    }
}
