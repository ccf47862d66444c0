/*
 * When variables in a global variable list are renamed, this adds the same renames to every
 * network variable list that is not imported and whose sender GVL is one of the renamed lists.
 * ProvideDependentRefactorings first sorts the incoming rename operations into GVL renames and NVL
 * renames. It then scans the project for NVL objects linked to the affected GVLs. Finally it emits
 * one cascading rename per GVL rename, unless a rename of the same old name already targets that
 * NVL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.NVLObject
{
    /// <summary>
    /// Supplies follow-up refactorings so an NVL's copied declarations keep the names of its sender
    /// GVL.
    /// </summary>
    [TypeGuid("{582554b8-63ee-4386-aed4-b8f8533cdd7d}")]
    public class DependentRefactoringProvider : IProvideDependentRefactorings
    {
        /// <summary>
        /// Receives the operations collected so far; any new operations are appended through
        /// args.AddOperation instead of being returned.
        /// </summary>
        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            List<Tuple<IMetaObjectStub, IRefactoringRenameVariableOperation>> renameGvlOps;
            List<Tuple<IMetaObjectStub, IRefactoringRenameVariableOperation>> renameNvlOps;
            HashSet<Guid> affectedGvls;
            
            CollectInterestingOperations(args, out renameGvlOps, out renameNvlOps, out affectedGvls);
            
            // With no GVL renames no NVL can need a cascade, so the project scan is skipped; NVL
            // renames alone are left as they are.
            if (renameGvlOps.Count == 0)
                return;

            var nvls = CollectAffectedNvls(args.SourceProject, affectedGvls);
            
            foreach (var nvl in nvls)
            {
                // operations already present for this nvl
                var nvlOps = renameNvlOps.Where(o => o.Item1.ObjectGuid == nvl.MetaObject.ObjectGuid).ToList();

                // SenderGVLGuid ties the NVL to the GVL it mirrors, so only renames coming from
                // that one GVL are copied to it.
                var guid = nvl.SenderGVLGuid;
                
                var gvlsAffectingNvl = renameGvlOps.Where(
                    o => o.Item1.ObjectGuid == guid);

                foreach (var gvlTuple in gvlsAffectingNvl)
                {
                    // Skips a GVL rename whose old name the NVL is already being renamed from, so
                    // one variable never gets two renames. Example: the GVL renames a to b and the
                    // NVL already renames a to c, so no new operation is added.
                    if (nvlOps.Any(o => o.Item2.OldName == gvlTuple.Item2.OldName))
                        continue;

                    var desc = string.Format(Strings.NVLRefactoringCascadingRename, nvl.SenderGVLName);

                    // The new operation targets the NVL object and reuses the GVL operation's old
                    // and new names, with a description naming the sender GVL.
                    var op =
                        Common.RefactoringFactories.CreateRenameVariableOperation(nvl.MetaObject.ObjectGuid,
                            gvlTuple.Item2.OldName,
                            desc, gvlTuple.Item2.NewName);

                    args.AddOperation(op);
                }
            }
        }

        /// <summary>
        /// Walks every object in the project and loads only those whose stub type is exactly
        /// NVLObject, because Equals does not match derived types.
        /// </summary>
        private static List<NVLObject> CollectAffectedNvls(int projectHandle, HashSet<Guid> affectedGvls)
        {
            var ret = new List<NVLObject>();
            
            foreach (var objGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
                if (typeof(NVLObject).Equals(mos.ObjectType))
                {
                    // The full object is read only after the cheap stub type check has passed.
                    var nvl = (NVLObject) APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objGuid).Object;
                    
                    // ignore import nvls
                    if (nvl.ImportFromFileActive)
                        continue;

                    // Keeps the NVL only when its sender GVL is among the GVLs being renamed.
                    if (affectedGvls.Contains(nvl.SenderGVLGuid))
                    {
                        ret.Add(nvl);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Splits args.Operation into GVL and NVL rename lists and records the guids of renamed
        /// GVLs. Only rename-variable operations whose signature is an ISignature5 with POU type
        /// GlobalVariableList are considered.
        /// </summary>
        private static void CollectInterestingOperations(RefactoringCollectDependingRefactoringsEventArgs args, 
                                                         out List<Tuple<IMetaObjectStub, IRefactoringRenameVariableOperation>> renameGvlOps,
                                                         out List<Tuple<IMetaObjectStub, IRefactoringRenameVariableOperation>> renameNvlOps,
                                                         out HashSet<Guid> affectedGvls)
        {
            renameGvlOps   = new List<Tuple<IMetaObjectStub, IRefactoringRenameVariableOperation>>();
            renameNvlOps   = new List<Tuple<IMetaObjectStub, IRefactoringRenameVariableOperation>>();
            affectedGvls = new HashSet<Guid>(); 

            foreach (var refOp in args.Operation)
            {
                var op = refOp as IRefactoringRenameVariableOperation;
                if (op != null)
                {
                    var signature = op.Signature as ISignature5;
                    if (signature != null && signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.GlobalVariableList)
                    {
                        IMetaObjectStub mos;
                        // Resolves the owning object first by the signature's MessageGuid and
                        // otherwise by its ObjectGuid. Operations that resolve to neither are
                        // dropped.
                        if (APEnvironment.ObjectMgr.ExistsObject(args.SourceProject, signature.MessageGuid))
                            mos = APEnvironment.ObjectMgr.GetMetaObjectStub(args.SourceProject, signature.MessageGuid);
                        else if (APEnvironment.ObjectMgr.ExistsObject(args.SourceProject, signature.ObjectGuid))
                            mos = APEnvironment.ObjectMgr.GetMetaObjectStub(args.SourceProject, signature.ObjectGuid);
                        else
                            continue;
                        
                        // Any type implementing IGVLObject counts as a GVL, while NVLs must match
                        // NVLObject exactly. The recorded GVL guids later filter the NVL scan.
                        if (typeof(IGVLObject).IsAssignableFrom(mos.ObjectType))
                        {
                            renameGvlOps.Add(Tuple.Create(mos, op));
                            affectedGvls.Add(mos.ObjectGuid);
                        }
                        else if (typeof(NVLObject).Equals(mos.ObjectType))
                        {
                            renameNvlOps.Add(Tuple.Create(mos, op));
                        }
                    }
                }
            }
        }
    }
}
