using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Base Visitor Class for NWL IboxTrees Export
    /// </summary>
    internal abstract class NWLExportVisitor
    {
        protected readonly PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLExportReporter _reporter;
        /// <summary>
        /// Initializes an instance of NWLExportVisitor.
        /// </summary>
        /// <param name="reporter">PLCopenXMLExportReporter object.</param>
        /// <exception cref="System.ArgumentNullException"> thrown if reporter is null.</exception>
        protected NWLExportVisitor(
            PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLExportReporter reporter)
        {
            if (reporter == null)
                throw new System.ArgumentNullException("reporter");
            _reporter = reporter;

        }

        /// <summary>
        /// Gets Next LocalId of GraphicalObjectClass.
        /// </summary>
        /// <returns>LocalId of object.</returns>
        protected abstract ulong GetNextLocalId();

        /// <summary>
        /// Adds GraphicalObjectBase to NetworkDiagramObject.
        /// </summary>
        /// <param name="gob">GraphicalObjectBase.</param>
        protected abstract void AddObject(GraphicalObjectBase gob);

        /// <summary>
        /// Creates a ConnectionPointIn for IboxTree's Output.
        /// </summary>
        /// <param name="iBoxTree">The IboxTree Object.</param>
        /// <returns>Returns the ConnectionPointIn instance.</returns>
        protected abstract ConnectionPointIn CreateConnectionPointIn(IBoxTree iBoxTree);

        /// <summary>
        /// Identifies the type of the box tree.
        /// </summary>
        /// <param name="ibtb">The box tree to identify.</param>
        /// <param name="bSynthesizeOutput">if set to <c>true</c>, <paramref name="ibtb"/> has an output.</param>
        /// <returns>
        /// A string that indicates the type of the tree.
        /// </returns>
        protected static string IdentifyBox(IBoxTreeBox ibtb, out bool bSynthesizeOutput)
        {
            string stFunctionName;
            switch (ibtb.CallType)
            {
                case Operator.Program:
                    stFunctionName = "program";
                    bSynthesizeOutput = false;
                    break;
                case Operator.FBCall:
                    stFunctionName = "functionblock";
                    bSynthesizeOutput = false;
                    break;
                case Operator.Function:
                    stFunctionName = "function";
                    bSynthesizeOutput = true;
                    break;
                case Operator.CallAction:
                    stFunctionName = "action";
                    bSynthesizeOutput = false;
                    break;
                case Operator.MethodCall:
                    stFunctionName = "method";
                    bSynthesizeOutput = true;
                    break;
                case Operator.Super:
                    stFunctionName = "super";
                    bSynthesizeOutput = true;
                    break;
                default:
                    if (ibtb is IBoxTreeBox8 ibtb8 && ibtb8.ProvidesSTSnippet)
                        stFunctionName = "execute";
                    else
                        stFunctionName = "operator";
                    bSynthesizeOutput = true;
                    break;
            }

            return stFunctionName;
        }

        /// <summary>
        /// Maps each assignment to the NOT block already made for it, so an assignment is emitted
        /// as one block however often it is referenced.
        /// </summary>
        protected LDictionary<IBoxTreeAssign, ulong> _assignmentsWithModifier = new LDictionary<IBoxTreeAssign, ulong>();

        /// <summary>
        /// Retrieves the localid of the box which was created for <paramref name="ibta"/> or creates a new instance.
        /// If a new instance is created it will be added to the object.
        /// </summary>
        /// <param name="ibta">The parse tree.</param>
        /// <param name="bNegated">if set to <c>true</c> [b negated].</param>
        /// <param name="edge">The edge.</param>
        /// <returns>
        /// A connection point in for the given parse tree.
        /// </returns>
        protected ConnectionPointIn GetOrCreateAssignerBox(IBoxTreeAssign ibta, bool bNegated, EdgeModifier edge)
        {
            // Only meaningful for negated or edge-triggered assignments; a plain assignment needs
            // no helper block.
            Debug.Assert(bNegated || edge != EdgeModifier.None);
            ulong iLocalId;
            if (!_assignmentsWithModifier.TryGetValue(ibta, out iLocalId))
            {
                iLocalId = GetNextLocalId();
                // The edge goes on the input and the negation on the output. An edge without
                // negation also sets bNegated on the output, so the NOT block's inline negation
                // cancels it and the output stays positive.
                ConnectionPointIn conPointIn = CreateConnectionPointIn(ibta.RValue);

                LList<BoxInputVariable> inputVarList = new LList<BoxInputVariable>();
                BoxInputVariable inputVar = new BoxInputVariable(null, "In0", false, edge, StorageModifier.None, false, conPointIn);

                inputVarList.Add(inputVar);

                LList<BoxOutputVariable> outputVarList = new LList<BoxOutputVariable>();
                BoxOutputVariable outputVar = new BoxOutputVariable(null, "Out1", !bNegated && edge != EdgeModifier.None, EdgeModifier.None,
                    StorageModifier.None, false, null);
                outputVarList.Add(outputVar);

                LDictionary<string, XmlDocument> addDat = new LDictionary<string, XmlDocument>();
                XmlDocument calltype = new XmlDocument();
                calltype.AppendChild(calltype.CreateElement("CallType"));
                calltype.DocumentElement.InnerXml = "operator";
                // The call type marks the block as an operator, and the inline-modifier entry
                // marks the NOT as a modifier rather than a real block.
                addDat["http://www.3s-software.com/plcopenxml/fbdcalltype"] = calltype;
                XmlDocument InlineNegationDoc = new XmlDocument();
                InlineNegationDoc.AppendChild(InlineNegationDoc.CreateElement("InlineNegation"));
                InlineNegationDoc.DocumentElement.InnerXml = "true";
                addDat["http://www.3s-software.com/plcopenxml/fbdinlinemodifier"] = InlineNegationDoc;

                AddData ad = new AddData(addDat);
                Block negatedBlock = new Block(null, ad, null, iLocalId, 0, 0, null, 0, inputVarList, null, outputVarList, "NOT",
                    null); //not used

                AddObject(negatedBlock);

                _assignmentsWithModifier.Add(ibta, iLocalId);
            }

            // Every caller gets a fresh connection to Out1 of the shared block.
            Connection con = new Connection(null, null, null, iLocalId, "Out1");
            Connections cons = new Connections(new LList<Connection>() { con });

            ConnectionPointIn conPointRecursive = new ConnectionPointIn(null, cons, null, null);
            return conPointRecursive;
        }

        /// <summary>
        /// Gets the add data.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="addData">The add data dictionary.</param>
        /// <param name="stElement">The element.</param>
        /// <returns>an <see cref="AddData"/> with the contents of the  <paramref name="addData"/>
        /// and the additional data elements generated by the <see cref="APEnvironment.AddDataProviders"/> </returns>
        protected AddData GetAddData(INWLItem item, LDictionary<string, XmlDocument> addData, string stElement)
        {
            AddData ad;
            // A null dictionary is replaced with an empty one, so the providers always have a
            // container to add to.
            if (addData == null)
                ad = new AddData(new LDictionary<string, XmlDocument>());
            else
                ad = new AddData(addData);

            foreach (var provider in APEnvironment.AddDataProviders)
            {
                var arrDat = this.GetAddDataObjectForBody(provider, stElement, item, _reporter);
                if (arrDat != null)
                {
                    foreach (var dat in arrDat)
                    {
                        // Provider entries with no content are dropped and are not written.
                        if (dat.Content != default(XmlDocument))
                            ad.AddNewData(dat.Name, System.Enum.GetName(typeof(PELTELOR.ElreVia.PLCopenXML.HandleUnknown), dat.HandleUnknown), dat.Content);
                    }
                }
            }

            return ad;
        }

        /// <summary>
        /// Generates the get add data object for body.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="stElement">The element.</param>
        /// <param name="item">The item.</param>
        /// <param name="reporter">The reporter.</param>
        /// <returns>returns IData[]</returns>
        protected abstract PELTELOR.ElreVia.PLCopenXML.IData[] GetAddDataObjectForBody(IPLCopenXMLAddDataProviderNWL provider, string stElement, INWLItem item, PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLExportReporter reporter);

        /// <summary>
        /// Creates a block.
        /// </summary>
        /// <param name="ibtb">The iboxtree Object.</param>
        /// <param name="localId">The LocalId.</param>
        /// <param name="stCallType">The Calltype.</param>
        /// <param name="stInputParamTypes">The Input Parameter Types.</param>
        /// <param name="stOutputParamTypes">The Output Parameter Types.</param>
        /// <param name="inputVariables">The InputVariables List.</param>
        /// <param name="inOutVariables">The InOutVariables List.</param>
        /// <param name="outputVariables">The OutputVariables List.</param>
        /// <returns>Returns a block object.</returns>
        protected Block CreateBlock(IBoxTreeBox ibtb, ulong localId, string stCallType, string stInputParamTypes, string stOutputParamTypes,
            LList<BoxInputVariable> inputVariables, LList<BoxInOutVariable> inOutVariables, LList<BoxOutputVariable> outputVariables)
        {
            // The box type keeps the case of the declaration because the block name has to match
            // it.
            var stBoxType = ibtb.BoxType;//block name must have the case of the declaration
            var stInstanceName = ibtb.Instance?.OperandExpr;
            string stComment = ibtb.Instance?.Comment ?? default(string);

            LDictionary<string, XmlDocument> addDat = new LDictionary<string, XmlDocument>();

            XmlDocument calltype = new XmlDocument();
            calltype.AppendChild(calltype.CreateElement("CallType"));
            calltype.DocumentElement.InnerXml = stCallType;
            addDat["http://www.3s-software.com/plcopenxml/fbdcalltype"] = calltype;

            XmlDocument inputParamTypes = new XmlDocument();
            inputParamTypes.AppendChild(inputParamTypes.CreateElement("InputParamTypes"));
            // Both parameter type lists are trimmed before they are stored, so surrounding
            // whitespace never reaches the XML.
            inputParamTypes.DocumentElement.InnerXml = stInputParamTypes.Trim();
            addDat["http://www.3s-software.com/plcopenxml/inputparamtypes"] = inputParamTypes;

            XmlDocument outputParamTypes = new XmlDocument();
            outputParamTypes.AppendChild(outputParamTypes.CreateElement("OutputParamTypes"));
            outputParamTypes.DocumentElement.InnerXml = stOutputParamTypes.Trim();
            addDat["http://www.3s-software.com/plcopenxml/outputparamtypes"] = outputParamTypes;

            // ST code is exported only for boxes that are not plain IEC block types; a missing
            // snippet is written as an empty element, not left out.
            if (!Common.ValidIecBlockTypes.Contains(ibtb.CallType) && ibtb is IBoxTreeBox8 calltype8 && calltype8.ProvidesSTSnippet)
            {
                var stSnippet = calltype8.STSnippet?.Snippet?.TextDocument.Text;
                XmlDocument stSnippetXml = new XmlDocument();
                stSnippetXml.AppendChild(stSnippetXml.CreateElement("STCode"));
                stSnippetXml.DocumentElement.InnerText = stSnippet ?? string.Empty;

                addDat["http://www.3s-software.com/plcopenxml/stcode"] = stSnippetXml;
            }

            // The presence of the signature_en or signature_eno entry is the marker; the importer
            // checks only that the key exists and ignores the content.
            if (Common.HasSignatureEn(ibtb))
            {
                XmlDocument enNotBuiltInDoc = new XmlDocument();
                enNotBuiltInDoc.AppendChild(enNotBuiltInDoc.CreateElement("SignatureEN"));
                enNotBuiltInDoc.AppendChild(enNotBuiltInDoc.CreateComment("The EN input is user-defined in the block signature, not the built‑in enable input."));
                addDat["http://www.3s-software.com/plcopenxml/signature_en"] = enNotBuiltInDoc;
            }

            if (Common.HasSignatureEno(ibtb))
            {
                XmlDocument enoNotBuiltInDoc = new XmlDocument();
                enoNotBuiltInDoc.AppendChild(enoNotBuiltInDoc.CreateElement("SignatureENO"));
                enoNotBuiltInDoc.AppendChild(enoNotBuiltInDoc.CreateComment("The ENO output is user-defined in the block signature, not the built‑in enable output."));
                addDat["http://www.3s-software.com/plcopenxml/signature_eno"] = enoNotBuiltInDoc;
            }

            AddData ad = GetAddData(ibtb, addDat, "block");

            Block block = new Block(
                    null,
                    ad,
                    stComment,
                    localId,
                    0,
                    0,
                    null,
                    0,
                    inputVariables,
                    inOutVariables,
                    outputVariables,
                    stBoxType,
                    stInstanceName
                );
            return block;
        }
    }
}
