/*
 * Supplies extra cross-reference nodes for names written inside trace objects, so that
 * cross-reference searches also cover trace settings and not only code.
 * ProvideAdditionalCrossReferences walks the objects of the primary project and keeps those whose
 * type is TraceObject. It passes each one to GetAdditionalXRefsForTrace, which sends the trigger
 * text, the filter condition and each variable-list entry to CreateXRefNodes when the caller's
 * predicate accepts that text. CreateXRefNodes builds one device-named node for a device-parameter
 * expression. Otherwise it parses the expression against the owning application's precompile
 * context through Lookup and VarVisitor and emits one node per resolved variable or symbol. Node
 * positions are packed by TraceObject.EncodePosition, so each node points back to the trace field
 * and offset it came from.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using ILanguageModelManager = PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager;

namespace PELTELOR.ElreVia.TraceObject.Refactoring
{

     /// <summary>
     /// Implementation of IAdditionalXRefs. Creates virtual cross references for
     /// the variables defined in a Trace objects trigger, filter or variables.
     /// 
     /// Variables defined by a device parameter get a node for the device,
     /// all other variables get nodes from the precompile context of the application.
     ///</summary>
    [TypeGuid("{CEADC03F-6056-4226-BC9B-E2D2838DA992}")]
    public class AdditionalXRefs : ISimpleAdditionalCrossReferenceProvider, ISimpleFilteredAdditionalCrossReferenceProvider
     {
         /// <summary>
         /// Snapshot of one variable occurrence reported while visiting a parsed expression: the
         /// expression node, its access flag, and the signature and variable it resolved to, either
         /// of which can be null.
         /// </summary>
         private struct VarRefInfo
         {
             public VarRefInfo(IVariableExpression varExp_, AccessFlag access_, ISignature sig_, IVariable variable_)
             {
                 varExp = varExp_;
                 access = access_;
                 sig = sig_;
                 variable = variable_;
             }
             
             public readonly IVariableExpression varExp;
             public readonly AccessFlag access;
             public readonly ISignature sig;
             public readonly IVariable variable;

         }
     
         /// <summary>
         /// Gathers the occurrences reported by VisitAllVariables and resolves each one against the
         /// scope passed with that callback.
         /// </summary>
         private class VarVisitor : IVariableVisitor
         {
             public VarVisitor()
             {
                 m_refs = new List<VarRefInfo>();
             }
             
             public void visit(IVariableExpression varExp, AccessFlag access, IPrecompileScope5 scope)
             {
                 // The cast requires every reported expression to implement IVariableExpression2;
                 // an InvalidCastException propagates out of VisitAllVariables and is caught in
                 // Lookup, which then returns no references for the whole expression.
                 var varExp2 = (IVariableExpression2) varExp;
                 var var = varExp2.GetVariable(scope);
                 var sig = varExp2.GetSignature(scope);
                 m_refs.Add(new VarRefInfo(varExp, access, sig, var));
             }

             /// <summary>
             /// Exposes the collected list itself, in the order the occurrences were visited.
             /// </summary>
             public IEnumerable<VarRefInfo> Refs
             {
                 get { return m_refs; }
             }
             
             private readonly List<VarRefInfo> m_refs;
         }

         /// <summary>
         /// Create virtual cross references for all Trace objects
         /// </summary>
         public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences()
         {
             // An always-true predicate means every trigger, filter and variable text of every
             // trace is examined.
             return ProvideAdditionalCrossReferences(s => true);
         }
         
         /// <summary>
         /// Create virtual cross references for all Traces objects, filtered by the given predicate
         /// </summary>
         public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences(Predicate<string> prefiltering)
         {
             // The method is an iterator, so the project scan starts only when the caller
             // enumerates the result; without a primary project the sequence is empty.
             IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
             if (primary == null)
             {
                 yield break;
             }

             foreach (var gdTraceObj in APEnvironment.ObjectMgr.GetAllObjects(primary.Handle))
             {
                 var mosTrace = APEnvironment.ObjectMgr.GetMetaObjectStub(primary.Handle, gdTraceObj);
                 // The check compares types exactly, so only stubs whose type is TraceObject
                 // itself are processed and subclasses are skipped.
                 if (typeof(TraceObject) != mosTrace.ObjectType)
                 {
                     continue;
                 }
                 foreach (var xref in GetAdditionalXRefsForTrace(mosTrace, prefiltering))
                 {
                     yield return xref;
                 }
             }
         }
         
         /// <summary>
         /// Create virtual cross reference nodes for variables in the following
         ///  - in the trace trigger expression
         ///  - in the trace filter expression
         ///  - in the trace variable list
         /// </summary>
         private static IEnumerable<ICrossReferenceNode> GetAdditionalXRefsForTrace(IMetaObjectStub mos, Predicate<string> prefiltering)
         {
             // 1st get the application object this Trace object belongs to
             var mosAO = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
             // A trace whose parent is not an application has no precompile context to resolve
             // names against, so it contributes no nodes.
             if (!typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mosAO.ObjectType))
             {
                 return new ICrossReferenceNode[] { };
             }

             Guid gdApp = mosAO.ObjectGuid;

             // Loads the trace object so its record can be read; the record holds the three kinds
             // of text scanned below.
             var mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
             
             var traceRecord = ((TraceObject) mo.Object).Record;
             
             IEnumerable<ICrossReferenceNode> result = new ICrossReferenceNode[] { };

             // The predicate sees the raw text before any parsing, so callers can skip texts that
             // cannot match.
             if (prefiltering(traceRecord.stTriggerVariable))
             {
                 // The variable index -1 marks the trigger and filter texts, which have no list
                 // index; the InputPosition value tells the two apart in the encoded position.
                 result = Fun.Join(result, CreateXRefNodes(mos, gdApp, traceRecord.stTriggerVariable, -1, InputPosition.TriggerVar));
             }
             
             if (prefiltering(traceRecord.stCondition))
             {
                result = Fun.Join(result, CreateXRefNodes(mos, gdApp, traceRecord.stCondition, -1, InputPosition.FilterExp));
             }

             int traceVarCount = traceRecord.VariableList.Count;
             for (int i = 0; i < traceVarCount; i++)
             {
                 var traceVar = traceRecord.VariableList[i];
                 if (prefiltering(traceVar.stVariableName))
                 {
                     // For a list entry, the index i is encoded. For example, a name at offset 5
                     // in the third entry is encoded from (2, Variable, 5).
                     result = Fun.Join(result, CreateXRefNodes(mos, gdApp, traceVar.stVariableName, i, InputPosition.Variable));
                 }
             }
             
             return result;
        }

        /// <summary>
        /// Checks whether the expression is a device parameter and returns the name of the device
        /// </summary>
        private static bool IsDeviceParameter(string stExp, out string stDeviceName)
        {
            bool bIsDeviceParameter = false;
            stDeviceName = null;
            // ParamLoc.Parse returns null for text that is not a parameter location; only a parsed
            // location that also has a device path counts as a device parameter.
            var paramLoc = ParamLoc.Parse(stExp);
            if (paramLoc != null)
            {
                var dp = paramLoc.DevicePath;
                if (dp != null)
                {
                    var stResPath = dp.ToString();
                    // The device name is the first dot-separated part of the path text, so
                    // "Dev.Sub" gives "Dev". Split always returns at least one element, so a path
                    // without dots yields the whole text.
                    var stDeviceNameParts = stResPath.Split(new[] { '.' });
                    stDeviceName = stDeviceNameParts[0];
                    bIsDeviceParameter = true;
                }
            }
            return bIsDeviceParameter;
        }

        /// <summary>
        /// Creates a virtual cross reference node for the Device variable
        /// </summary>
        /// <remarks>
        /// Devices are no language objects, thus the node is created with the
        /// first signature of the application's precompile context.
        /// </remarks>
        /// <param name="mosTrace">connection to the <see cref="IMetaObjectStub"/> of the trace of this variable</param>
        /// <param name="gdApp">unique ID of the application where trace was found</param>
        /// <param name="stDeviceName">Name of Device</param>
        /// <param name="lPosition">position in the trace object, the cross reference node will be placed at</param>
        /// <returns>a cross reference node</returns>
        private static ICrossReferenceNode CreateVirtualCrossReferenceNode(IMetaObjectStub mosTrace, Guid gdApp, string stDeviceName, long lPosition)
        {
            ICrossReferenceNode result = null;

            // The source range is exactly as long as the device name.
            var sourcePos = APEnvironment.CrossReferenceService.CreateSourcePosition(mosTrace.ProjectHandle, mosTrace.ObjectGuid, lPosition, 0, (short) stDeviceName.Length);
            // Device references are always recorded as read access, whatever the expression does
            // with them.
            var accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(sourcePos, AccessFlag.MA_READ, mosTrace.ParentObjectGuid, mosTrace.ObjectGuid);

            // get the matching signature
            var preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext9;
            // Returns null when the application has no IPreCompileContext9 or no signatures;
            // CreateXRefNodes then yields nothing for this expression.
            if (preCompileContext != null
                && preCompileContext.AllSignatures.Length > 0)
            {
                var signature = preCompileContext.AllSignatures[0];

                result = APEnvironment.CrossReferenceService.CreateNode(stDeviceName, accessInfo, null, signature,
                        CrossRefSearchType.NSType_Symbol, CrossRefOccurence.XS_PROGRAMMATIC, CrossReferenceMatchType.XM_EXACT_MATCH);
            }

            return result;
        }


        private static IEnumerable<ICrossReferenceNode> CreateXRefNodes(IMetaObjectStub mosTrace, Guid gdApp, string stExp, int nVar, InputPosition ip)
        {
            // Blank or whitespace-only text produces no nodes. Like the caller, this method is an
            // iterator, so parsing happens only on enumeration.
            if (String.IsNullOrEmpty(stExp.Trim()))
            {
                yield break;
            }

            string stDeviceName;
            if (IsDeviceParameter(stExp, out stDeviceName))
            {
                // Device parameters encode offset 0, so the node points at the start of the trace
                // field rather than at a position inside it.
                var lPosEncoded = TraceObject.EncodePosition(nVar, ip, 0);
                
                var virtualXRefNode = CreateVirtualCrossReferenceNode(mosTrace, gdApp, stDeviceName, lPosEncoded);

                if (virtualXRefNode == null)
                {
                    yield break;
                }

                yield return virtualXRefNode;
                
            }
            else
            {
                // Non-device expressions are resolved in the application's context; Lookup returns
                // an empty sequence when parsing or visiting fails.
                var varRefs = Lookup(gdApp, Guid.Empty, stExp);

                foreach (VarRefInfo varRef in varRefs)
                {
                    // Occurrences that resolved to neither a variable nor a signature get no node.
                    if (varRef.variable == null && varRef.sig == null)
                    {
                        continue;
                    }

                    var nPos = varRef.varExp.Position.PositionOffset; // offset from the start of stExp
                    var varName = varRef.varExp.ToString();
                    var nLen = (short) varName.Length;

                    // The offset within the expression is combined with the field index and kind,
                    // so the same name used in two trace fields gets two distinct positions.
                    var lPosEncoded = TraceObject.EncodePosition(nVar, ip, nPos);

                    // A resolved variable is reported as a variable reference; an occurrence with
                    // only a signature is reported as a symbol.
                    var t = (varRef.variable != null) ? CrossRefSearchType.NSType_Variable : CrossRefSearchType.NSType_Symbol;

                    // Unlike device nodes, these keep the access flag reported by the visitor, so
                    // reads and writes inside the expression stay distinguishable.
                    yield return CreateXRefNode(mosTrace, varName,
                        varRef.variable, varRef.sig,
                        CreateSourcePos(mosTrace, lPosEncoded, nLen),
                        t, CrossReferenceMatchType.XM_EXACT_MATCH, varRef.access);
                }
            }
        }

        private static ISourcePosition CreateSourcePos(IMetaObjectStub mosTrace, long nPos, short nLength)
        {
              return APEnvironment.CrossReferenceService.CreateSourcePosition(mosTrace.ProjectHandle, mosTrace.ObjectGuid, nPos, null, nLength);
        }

        private static ICrossReferenceNode CreateXRefNode(IMetaObjectStub mos, string stName, IVariable variable, ISignature signature, ISourcePosition pos, CrossRefSearchType searchType, CrossReferenceMatchType matchType, AccessFlag access)
        {
            // The parent GUID ties the access to the owning application, and the object GUID ties
            // it to the trace object itself.
            var accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(pos, access, mos.ParentObjectGuid, mos.ObjectGuid);
            return APEnvironment.CrossReferenceService.CreateNode(stName, accessInfo, variable, signature, searchType, CrossRefOccurence.XS_PROGRAMMATIC, matchType);
        }
        
        /// <summary>
        /// Parses stExp and lets the precompile utilities report each variable in it, resolved
        /// against the signature for gdSig in the application's context. It returns an empty array
        /// when the context, the utilities or the parse result is missing.
        /// </summary>
        private static IEnumerable<VarRefInfo> Lookup(Guid gdApp, Guid gdSig, string stExp)
        {
            var preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext9;
            if (preCompileContext == null) return new VarRefInfo[] { };
            
            var preCompUtils = PreCompUtils;
            if (preCompUtils == null)
            {
                return new VarRefInfo[] { };
            }

            try
            {
                var exp = TOU.ParseExpression(stExp);
                if (exp == null)
                {
                    return new VarRefInfo[] { };
                }

                // The cast result can be null and is passed on unchanged to VisitAllVariables.
                var signature = preCompileContext.GetSignature(gdSig) as ISignature4;

                var visitor = new VarVisitor();

                preCompUtils.VisitAllVariables(
                        visitor,
                        signature,
                        preCompileContext,
                        exp
                        );

                return visitor.Refs;
            }
            catch (Exception)
            {
                return new VarRefInfo[] { };
            }
        }

        /// <summary>
        /// Null when the registered utilities do not implement IPreCompileUtilities6, which makes
        /// Lookup return nothing.
        /// </summary>
        private static IPreCompileUtilities6 PreCompUtils
        {
            get { return APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6; }
        }
     }
}
