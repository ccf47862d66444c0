/*
 * Turns the replacement visualizations attached to a frame into replacement tables, and those into
 * generated declarations and statements that fill the runtime frame data. Update builds one
 * FrameStringTable per replacement, with one item per visible element whose value is not a
 * literal, after letting earlier tables and ancestors rewrite each value through
 * UpdateReplacementPath. CountFrameData then gives running indices to non-empty tables and their
 * items, using counters shared across the whole tree. FillDeclarations and FillImplementation use
 * those indices to name variables and array slots. The passes must run in that order, and
 * FillImplementation reads the item-name map that FillDeclarations fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
    /// <summary>
    /// Visual was inserted or replaced with String representation at runtime
    /// </summary>
    class FrameVisualCallTreeNode : BasicVisualCallTreeNode
    {
        /// <summary>
        /// Update fills this with one table per replacement, and the later passes read it. Update
        /// appends without clearing, so each call adds another set of tables.
        /// </summary>
        private List<FrameStringTable> _frameTable = new List<FrameStringTable>();

        private List<IVisualizationNode> _replacements;

        /// <summary>
        /// One scanner is shared by all instances, and IsLiteralValue reinitializes it with each
        /// string before reading.
        /// </summary>
        private static IScanner s_Scanner;
        /// <summary>
        /// Used as a set of token types: only the keys matter, and every value is null.
        /// </summary>
        private static Hashtable s_htLiteralTokens;

        static FrameVisualCallTreeNode()
        {
            s_Scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);

            // Possible Token types which should not be replaced
            s_htLiteralTokens = new Hashtable();
            s_htLiteralTokens.Add(TokenType.BooleanLiteral, null);
            s_htLiteralTokens.Add(TokenType.IntegerLiteral, null);
            s_htLiteralTokens.Add(TokenType.RealLiteral, null);
            s_htLiteralTokens.Add(TokenType.StringLiteral, null);
            s_htLiteralTokens.Add(TokenType.TimeLit, null);
            s_htLiteralTokens.Add(TokenType.UnsignedIntegerLiteral, null);
            s_htLiteralTokens.Add(TokenType.WCharLiteral, null);
            s_htLiteralTokens.Add(TokenType.ValueLiteral, null);
            s_htLiteralTokens.Add(TokenType.MultiBitLiteral, null);
            s_htLiteralTokens.Add(TokenType.BitLiteral, null);
        }

        /// <summary>
        /// replacements may be null. Update then builds no tables and only recurses into the
        /// children.
        /// </summary>
        public FrameVisualCallTreeNode(string stName, List<IVisualizationNode> replacements)
            : base(stName)
        {
            this._replacements = replacements;
        }

        public List<IVisualizationNode> Replacements
        {
            get { return _replacements; }
        }

        public override void Update(IEnumerable<IDataSourceObject> dataSourceObjects)
        {
            if (_replacements != null)
            {
                // Short names must be unique within this frame, compared ignoring case, because
                // each becomes the last part of a table name.
                HashSet<string> namesInUse = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                string path = CreatePath();

                for (int i = 0; i < _replacements.Count; ++i)
                {
                    IVisualizationNode current = _replacements[i];

                    // A qualified reference keeps only the part after its last dot. For example,
                    // "Lib.Pumps.PumpVisu" becomes "PumpVisu".
                    string name = current.ReferencedVisualization;
                    if (name.Contains("."))
                        name = name.Substring(name.LastIndexOf('.')+1);

                    string uniqueName = name;
                    int nCounter = 1;
                    // A repeated name gets a counter suffix. A second "PumpVisu" becomes
                    // "PumpVisu_1". A third tries "PumpVisu_1", finds it taken, and becomes
                    // "PumpVisu_2".
                    while (namesInUse.Contains(uniqueName))
                    {
                        uniqueName = name + "_" + nCounter++;
                    }
                    namesInUse.Add(uniqueName);

                    // The table name is this node's dotted path plus the unique short name, for
                    // example "Main.Frame1.PumpVisu". FillDeclarations later stores it as the
                    // frame name string.
                    FrameStringTable table = new FrameStringTable(path + "." + uniqueName);
                    IEnumerator iter = current.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        // Only basic type nodes carry a value; other enumerated entries are
                        // ignored.
                        IBasicTypeNode node = iter.Current as IBasicTypeNode;
                        if (node != null)
                        {
                            // check visible property of visualized element (options of visualization editor)
                            bool bVisible = true;
                            if (node.Attributes.HasAttribute("Visible"))
                            {
                                // An element counts as hidden only when its Visible attribute
                                // reads "False" in any letter case. Any other value, or no
                                // attribute at all, leaves it visible.
                                bVisible = !node.Attributes.GetAttributeValue("Visible").Equals("False", StringComparison.OrdinalIgnoreCase);
                            }
                            if (bVisible && node.Value != null)
                            {
                                string nodeValue = node.Value.ToString();
                                // Values whose first token is a literal are left out; only the
                                // other values become table items.
                                if (!IsLiteralValue(nodeValue))
                                {
                                    string nodeName = node.Name;
                                    string replacement = nodeValue;

                                    // Earlier tables of this node and any ancestor may rewrite the
                                    // value before the item is stored. The table being built is
                                    // not yet in _frameTable, so its own items are not consulted.
                                    UpdateReplacementPath(ref name, ref nodeName, ref replacement); // eg. "frame.IName"
                                    table.AddTableItem(new FrameStringTableItem(nodeName, replacement));
                                }
                            }
                        }
                    }

                    _frameTable.Add(table);
                }
            }

            // Children are updated after this node's tables exist, so their UpdateReplacementPath
            // calls can use those tables.
            base.Update(dataSourceObjects);
        }

        /// <summary>
        /// Only the first token decides, so a string that starts with a literal token counts as
        /// literal whatever follows.
        /// </summary>
        private bool IsLiteralValue(string st)
        {
            s_Scanner.Initialize(st);
            IToken token;
            TokenType eToken = s_Scanner.GetNext(out token);
            return s_htLiteralTokens.Contains(eToken);
        }

        /// <summary>
        /// A table applies only when its Name equals stVisu under string.Compare. Within that
        /// table, each item whose name begins the current replacement has every occurrence of its
        /// name replaced. For example, an item "IName" with replacement "GVL.x" turns "IName.y"
        /// into "GVL.x.y". Items apply in order, each to the result of the one before.
        /// </summary>
        public override void UpdateReplacementPath(ref string stVisu, ref string stName, ref string stReplacement)
        {
            // initialize replacements of existing FrameStringTables
            foreach (FrameStringTable table in _frameTable)
            {
                if (string.Compare(table.Name, stVisu) == 0)
                {
                    foreach (FrameStringTableItem item in table.TableItems)
                    {
                        if (stReplacement.StartsWith(item.Name))
                        {
                            stReplacement = stReplacement.Replace(item.Name, item.Replacement);
                        }
                    }
                }
            }

            // delegate resolving replacements to parent visual node
            base.UpdateReplacementPath(ref stVisu, ref stName, ref stReplacement);
        }

        public override void CountFrameData(ref int nFrameData, ref int nReplacementInfo)
        {
            // Empty tables get no index and produce no declarations or statements later. Example,
            // starting from 0 and 0: tables with 2, 0 and 1 items get indices 0, their default,
            // and 1, and their items get 0, 1 and 2. The children then continue from 2 and 3.
            foreach (FrameStringTable table in _frameTable)
            {
                // write replacement information only to ReplacementInfos if there are any and adjust counter for frame data
                if (table.TableItems.Count > 0)
                {
                    table.Index = nFrameData++;

                    // adjust counter for replacement infos
                    foreach (FrameStringTableItem item in table.TableItems)
                    {
                        item.Index = nReplacementInfo++;
                    }
                }
            }
            // Numbering the children after this node's tables keeps indices in depth-first order.
            // They stay unique across the tree because the counters are passed by reference.
            base.CountFrameData(ref nFrameData, ref nReplacementInfo);
        }

        /// <summary>
        /// Builds a string variable whose initial value is the given text as a literal, so the text
        /// is in place without any assignment statement.
        /// </summary>
        private VarInfo CreateVarStringInitBlobInitConst(string name, string type, string init, LanguageModelHelper lmHelp)
        {
            VarInfo varInfo = VarInfo.Create(name, type);
            varInfo.InitValueExpr = lmHelp.LIT(init);
            if (CompilerVersions.GE_V35_12)
            {
                // Following variables do not have to be initialized from blob -> every DeclVar will be initialized with its InitValueExpr
                //(which contains info about the literal values).
                varInfo.AddAttribute(CompileAttributes.ATTRIBUTE_BLOBINITCONST);
            }
            return varInfo;
        }

        public override void FillDeclarations(List<VarInfo> variables, LanguageModelHelper lmHelp, Dictionary<string, VarInfo> itemName2Var)
        {
            Debug.Assert(variables != null, "variables != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");

            // With the newer compiler, items with identical names share one name string variable
            // through itemName2Var, which must then be non-null.
            bool bShareSameReplacementInfoStringVariables = CompilerVersions.GE_V35_12;

            foreach (FrameStringTable table in _frameTable)
            {
                // only create replacement information, if there is replacement information.

                if (table.TableItems.Count > 0)
                {
                    // create information for each frame

                    // create __stlReplacementInfoName0^32 variable representing pointer array to each the name of each visual element 
                    // which should be replaced.
                    string nameR0Names = String.Format("__stlReplacementInfoName{0}", table.Index);
                    // The pointer arrays are sized to the table's item count. For example, table
                    // index 2 with 3 items gives ARRAY[0..2] under names ending in 2. The strings
                    // they point to are declared below with their exact lengths.
                    string typeR0Names = String.Format("ARRAY[0..{0}] OF POINTER TO STRING(255)", table.TableItems.Count - 1);
                    variables.Add(VarInfo.Create(nameR0Names, typeR0Names));

                    // create __stlReplacementInfoReplacement0^32 variable representing pointer array to each the replacement name 
                    // of visual element that should be replaced.
                    string nameR0Replacements = String.Format("__stlReplacementInfoReplacement{0}", table.Index);
                    string typeR0Replacements = String.Format("ARRAY[0..{0}] OF POINTER TO STRING(255)", table.TableItems.Count - 1);
                    variables.Add(VarInfo.Create(nameR0Replacements, typeR0Replacements));

                    // create _stltFrameData0^32.pstPath variable representing name of frame
                    string nameDataPath = String.Format("__stFrameDataName{0}", table.Index);
                    // The frame name string is declared exactly as long as the table name.
                    string typeDataPath = String.Format("STRING({0})", table.Name.Length);
                    variables.Add(CreateVarStringInitBlobInitConst(nameDataPath, typeDataPath, table.Name, lmHelp));

                    // create __stlReplacementInfoName0^32[0..N] for each replacement value which is to 
                    // be replaced as replacement information strings.
                    // Previous index replaces itemindex.
                    foreach (FrameStringTableItem item in table.TableItems)
                    {
                        string nameRName = String.Format("__stReplacementInfoName{0}", item.Index);
                        string typeRName = String.Format("STRING({0})", item.Name.Length);
                        VarInfo var = CreateVarStringInitBlobInitConst(nameRName, typeRName, item.Name, lmHelp);
                        // When sharing, the first item with a given name declares the variable and
                        // records it. Later items with that name, in this or any other table of
                        // the same traversal, declare nothing and reuse the first item's variable.
                        if (bShareSameReplacementInfoStringVariables)
                        {
                            // need the variable names if replacement info strings are shared.
                            if (!itemName2Var.ContainsKey(item.Name))
                            {
                                variables.Add(var);
                                itemName2Var.Add(item.Name, var); // needed later
                            }
                        }
                        else
                        {
                            variables.Add(var);
                        }

                        // create __stlReplacementInfoReplacement0^32[0..N] for each replacement value which 
                        // replaces the initial value as replacement information strings
                        // Previous index replaces itemindex.
                        string nameRReplacement = String.Format("__stReplacementInfoReplacement{0}", item.Index);
                        // Replacement strings are not shared: each item declares its own, named by
                        // its global index.
                        string typeRReplacement = String.Format("STRING({0})", item.Replacement.Length);
                        variables.Add(CreateVarStringInitBlobInitConst(nameRReplacement, typeRReplacement, item.Replacement, lmHelp));
                    }
                }
            }

            // Children declare after this node, in the same order in which CountFrameData numbered
            // them.
            base.FillDeclarations(variables, lmHelp, itemName2Var);
        }

        public override void FillImplementation(ISequenceStatement2 result, LanguageModelHelper lmHelp, Dictionary<string, VarInfo> itemName2Var)
        {
            Debug.Assert(result != null, "result != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");

            //write each replacement information on to ReplacementInformations
            foreach (FrameStringTable table in _frameTable)
            {
                // only create replacement information which only have been written to __arrFrameData, 
                // if there is replacement information.
                if (table.TableItems.Count > 0)
                {
                    // write each replacement information
                    int counter = 0;
                    // counter is the item's position within this table and selects the array slot.
                    // item.Index is the tree-wide number that names the item's own string
                    // variables.
                    foreach (FrameStringTableItem item in table.TableItems)
                    {
                        // __stlReplacementInfoName[0..N]
                        IExpression dependentVarExpression = lmHelp.CreateLiteralArrayAccess(String.Format("__stlReplacementInfoName{0}", table.Index), counter);

                        VarInfo dependentVar;
                        // If itemName2Var holds the name, the slot points at the shared variable,
                        // which may carry another item's index; otherwise it points at the item's
                        // own name string. itemName2Var must be non-null here even when sharing is
                        // off.
                        itemName2Var.TryGetValue(item.Name, out dependentVar);
                        if (dependentVar != null)
                        {
                            result.AddStatement(lmHelp.CreateAddressAssignStatment(dependentVarExpression, lmHelp.CreateVarExpr(dependentVar.name), false));
                        }
                        else
                        {
                            result.AddStatement(lmHelp.CreateAddressAssignStatment(dependentVarExpression, lmHelp.CreateVarExpr(String.Format("__stReplacementInfoName{0}", item.Index)), false));
                        }

                        // __stlReplacementInfoReplacement0[0..N]
                        dependentVarExpression = lmHelp.CreateLiteralArrayAccess(String.Format("__stlReplacementInfoReplacement{0}", table.Index), counter);
                        result.AddStatement(lmHelp.CreateAddressAssignStatment(dependentVarExpression, lmHelp.CreateVarExpr(String.Format("__stReplacementInfoReplacement{0}", item.Index)), false));

                        counter++;
                    }

                    // __arrFrameData[0]
                    IExpression frameDataExpr = lmHelp.CreateLiteralArrayAccess("__arrFrameData", table.Index);

                    // __arrFrameData[0].FrameRegistrationDataBase // base
                    IExpression frameRegDataBase = lmHelp.CreateCompoAccesExpression(frameDataExpr, "frameRegistrationDataBase");

                    // __arrFrameData[0].FrameRegistrationDataBase.ReplacementInfo //replacementInfo
                    IExpression replacementInfo = lmHelp.CreateCompoAccesExpression(frameRegDataBase, "ReplacementInfo");

                    // __arrFrameData[0].FrameRegistrationDataBase.ReplacementInfo.arrName:=ADR(__stlReplacementInfoName0) // destination for variable names
                    result.AddStatement(lmHelp.CreateAssignStatement2DerefCompoExpr(lmHelp.Duplicate(replacementInfo), "arrName", lmHelp.CreateAdrOfVar(String.Format("__stlReplacementInfoName{0}", table.Index)), Operator.Assign));


                    // __arrFrameData[0].FrameRegistrationDataBase.ReplacementInfo.arrReplacement:=ADR(__stlReplacementInfoReplacement0) // destination for replacement names
                    result.AddStatement(lmHelp.CreateAssignStatement2DerefCompoExpr(lmHelp.Duplicate(replacementInfo), "arrReplacement", lmHelp.CreateAdrOfVar(String.Format("__stlReplacementInfoReplacement{0}", table.Index)), Operator.Assign));

                    // __arrFrameData[0].Base.ReplacementInfo.nCount                   // Number of replacement information
                    result.AddStatement(lmHelp.CreateAssignStatement2DerefCompoExpr(lmHelp.Duplicate(replacementInfo), "nCount", lmHelp.LIT(table.TableItems.Count), Operator.Assign));

                    // _stltFrameData0.PStringValue                                    // p to frame name (path)
                    IExpression pstPathValue = lmHelp.CreateCompoAccesExpression(lmHelp.Duplicate(frameDataExpr), "pstPath");
                    // The frame path points at the name string that FillDeclarations declared
                    // under the same table index.
                    result.AddStatement(lmHelp.CreateAssignStatement2CompoExpr(pstPathValue, "PStringValue", lmHelp.CreateAdrOfVar(String.Format("__stFrameDataName{0}", table.Index)), Operator.Assign));
                }
            }

            // Children emit their statements after this node's statements.
            base.FillImplementation(result, lmHelp, itemName2Var);
        }
    }
}
