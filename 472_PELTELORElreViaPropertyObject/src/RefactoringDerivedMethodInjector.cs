/*
 * Extends a property rename to related property accessors in other POUs. Each requested rename is
 * indexed by POU GUID and old name. The getter and setter of each rename are looked up through
 * cross references using the relation kinds in FLAGS, and every related __GET or __SET accessor
 * with the same old name gets its own rename operation, which is added both to the index and to
 * the refactoring arguments.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{ea0a4e89-1609-4ee0-82ce-8a0ce36583c2}")]
	public class RefactoringDerivedMethodInjector : IProvideDependentRefactorings
	{
		private const SignatureRelationFlags FLAGS = 
			  SignatureRelationFlags.UseDerivedCallers
			| SignatureRelationFlags.UseWeakReferences
			| SignatureRelationFlags.UseCalledDelegates
			| SignatureRelationFlags.UseSpecializingClasses;

		public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
		{
			var htRenameProperties = new Dictionary<Tuple<Guid, string>, IRefactoringRenamePropertyOperation>();

			foreach (var oper in args.Operation.OfType<IRefactoringRenamePropertyOperation>())
			{
				// The old name is upper-cased so that keys match whatever case the caller used.
				var key = Tuple.Create(oper.Signature.ObjectGuid, oper.OldName.ToUpperInvariant());
				htRenameProperties[key] = oper;
			}

			bool bIsDirectRefactoring = true;
			// Iterates a snapshot, so the operations added below do not disturb the loop and are
			// not expanded in turn.
			foreach (IRefactoringRenamePropertyOperation oper in htRenameProperties.Values.ToArray())
			{
				ISignature[] signs = new ISignature[] { oper.Getter, oper.Setter };
				foreach (ISignature sign in signs)
				{
					if (sign == null)
						continue;

					var rels = APEnvironment.CrossReferenceService.GetRelatedSignatures(sign, FLAGS);
					foreach (var rel in rels)
					{
						if (!rel.Signature.HasAttribute("property"))
							continue;

						var subSignName = rel.Signature.Name; // Name!
						if (!subSignName.StartsWith("__GET") && !subSignName.StartsWith("__SET"))
							continue;

						// record the POU GUID, plus the property name as raw string
						Guid pouGuid = rel.Signature.ParentObjectGuid;
						string rawPropName = subSignName.Substring(5);

						if (rawPropName.Length <= 0)
							continue;

						// Skips POUs that already have a rename for this property, which also
						// stops the getter and setter of one POU from producing a second
						// operation.
						var key = Tuple.Create(pouGuid, rawPropName);

						if (htRenameProperties.ContainsKey(key))
							continue;

						string oldName = rel.Signature.OrgName.Substring(5);

						if (!oldName.Equals(oper.OldName, StringComparison.OrdinalIgnoreCase))
							continue;

						var relationship = (rel as IRelatedSignature2)?.SignatureRelationship;
						// The flag is declared outside the loops, so after one overriding relation
						// every later operation in this call is created with false.
						if (ESignatureRelationship.Overriding == relationship)
							bIsDirectRefactoring = false;

						var factories = APEnvironment.RefactoringService.Factories;
						var ff7 = factories as IRefactoringFactories7;
						IRefactoringRenamePropertyOperation opGetOrSet = null;
						// Factories without IRefactoringFactories7 are not given the direct flag.
						if (ff7 == null)
						{
							opGetOrSet = factories.CreateRenamePropertyOperation(pouGuid, oldName, rel.Reason, oper.NewName);
						}
						else
						{
							opGetOrSet = ff7.CreateRenamePropertyOperation(pouGuid, oldName, rel.Reason, oper.NewName, bIsDirectRefactoring);
						}
 
						htRenameProperties.Add(key, opGetOrSet);
						args.AddOperation(opGetOrSet);
					}
				}
			}
		}
	}
}
