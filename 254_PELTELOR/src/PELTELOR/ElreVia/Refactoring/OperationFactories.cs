/*
 * Creates rename, remove, add, reorder and combined refactoring operations behind the factory
 * interface. Overloads taking a signature object Guid first resolve it with FindSignature, throw
 * ArgumentException when nothing is found, and then delegate to the overload that takes the
 * ISignature. Property and transition renames also walk the POU's child objects in the primary
 * project through the object manager, finding the named child and, for properties, its getter and
 * setter signatures. A small equatable struct pairs an operation type with an object type for use
 * as a key with a precomputed hash.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Refactoring.AddVariable;
using PELTELOR.ElreVia.Refactoring.MultiRefactoringOp;
using PELTELOR.ElreVia.Refactoring.RemoveVariable;
using PELTELOR.ElreVia.Refactoring.Reorder;
using PELTELOR.ElreVia.Refactoring.Rename;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Has no fields: every method builds a new operation from its arguments and the global object
    /// manager and project services.
    /// </summary>
    internal sealed class OperationFactories : IRefactoringFactories7
    {
        /// <seealso cref="IRefactoringFactories.CreateRenameSignatureOperation(ISignature,String,String)"/>
        public IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(ISignature signature, string stReason, string newName)
        {
            // The overload without a selection flag passes true, so the operation starts selected.
            return new RenameSignatureOperation(signature, stReason, newName, true);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenameSignatureOperation(ISignature,String,String,Boolean)"/>
        public IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(ISignature signature, string stReason, string newName, bool bSelectedByDefault)
        {
            return new RenameSignatureOperation(signature, stReason, newName, bSelectedByDefault);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenameVariableOperation"/>
        public IRefactoringRenameVariableOperation CreateRenameVariableOperation(ISignature signature, IVariable variable, string stReason, string newName)
        {
            // Takes the signature and variable objects directly; no lookup or validation happens
            // here.
            return new RenameVariableOperation(signature, variable, stReason, newName);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenamePropertyOperation(ISignature,String,Guid,ISignature,ISignature,String,String)"/>
        public IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(ISignature pouSignature, string stProperty,
            Guid propertyGuid, ISignature getter, ISignature setter, string stReason, string newName)
        {
            // As with signature renames, leaving out the flag means selected by default.
            return new RenamePropertyOperation(pouSignature, stProperty, propertyGuid, getter, setter, stReason, newName, true);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenamePropertyOperation(ISignature,String,Guid,ISignature,ISignature,String,String,Boolean)"/>
        public IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(ISignature pouSignature, string stProperty,
            Guid propertyGuid, ISignature getter, ISignature setter, string stReason, string newName, bool bSelectedByDefault)
        {
            return new RenamePropertyOperation(pouSignature, stProperty, propertyGuid, getter, setter, stReason, newName, bSelectedByDefault);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenameTransitionOperation"/>
        public IRefactoringRenameTransitionOperation CreateRenameTransitionOperation(ISignature pouSignature, String stTransition, ISignature transition, string stReason, string newName)
        {
            return new RenameTransitionOperation(pouSignature, stTransition, transition, stReason, newName);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenameSignatureOperation(Guid,String,String)"/>
        public IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(Guid signatureObjectGuid, string stReason, string newName)
        {
            IPreCompileContext pre;
            // Resolves the signature from its object Guid; a null result becomes ArgumentException
            // naming the Guid parameter.
            ISignature signature = signatureObjectGuid.FindSignature(out pre);
            if (signature == null)
                throw new ArgumentException(string.Format(@"No signature with Guid {0} found", signatureObjectGuid), @"signatureObjectGuid");
            return CreateRenameSignatureOperation(signature, stReason, newName);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenameVariableOperation(Guid,String,String,String)"/>
        public IRefactoringRenameVariableOperation CreateRenameVariableOperation(Guid signatureObjectGuid, string stVariable, string stReason, string newName)
        {
            IPreCompileContext pre;
            ISignature signature = signatureObjectGuid.FindSignature(out pre);
            if (signature == null)
                throw new ArgumentException(string.Format(@"No signature with Guid {0} found", signatureObjectGuid), @"signatureObjectGuid");
            // The variable is looked up by name through the signature indexer; a null result
            // becomes KeyNotFoundException naming both the variable and the signature.
            IVariable variable = signature[stVariable];
            if (variable == null)
                throw new KeyNotFoundException(string.Format("No variable {0} in signature {1} found", stVariable, signature.OrgName));
            // Assertion that the found variable's OrgName equals the requested name, ignoring
            // case.
            Trace.Assert(stVariable.Equals(variable.OrgName, StringComparison.OrdinalIgnoreCase));
            return CreateRenameVariableOperation(signature, variable, stReason, newName);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenamePropertyOperation(Guid,String,String,String)"/>
        public IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(Guid pouSignatureGuid, String stProperty, string stReason, string newName)
        {
            // Delegates with bSelectedByDefault set to true.
            return CreateRenamePropertyOperation(pouSignatureGuid, stProperty, stReason, newName, true);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenamePropertyOperation(Guid,String,String,String,Boolean)"/>
        public IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(Guid pouSignatureGuid, String stProperty, string stReason, string newName, bool bSelectedByDefault)
        {
            IPreCompileContext pre;
            ISignature pouSignature = pouSignatureGuid.FindSignature(out pre);
            if (pouSignature == null)
                throw new ArgumentException(string.Format(@"No signature with Guid {0} found", pouSignatureGuid), @"pouSignatureGuid");
            // Every object manager lookup below uses the primary project's handle.
            int nProj = Common.Projects.PrimaryProject.Handle;
            // Scans only the direct sub-objects of the POU for a property or interface property
            // child with the requested name.
            foreach (Guid childGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, pouSignatureGuid).SubObjectGuids)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, childGuid);
                if (typeof(PELTELOR.ElreVia.PropertyObject.IPropertyObject).IsAssignableFrom(child.ObjectType) ||
                    typeof(PELTELOR.ElreVia.PropertyObject.IInterfacePropertyObject).IsAssignableFrom(child.ObjectType))
                {
                    // string.Equals here is ordinal and case-sensitive, so a property named
                    // "Value" does not match "value".
                    if (child.Name.Equals(stProperty))
                    {
                        // Each stays null when no matching accessor is found, and the operation is
                        // still created with that null.
                        ISignature getter = null;
                        ISignature setter = null;
                        foreach (Guid accGuid in child.SubObjectGuids)
                        {
                            IPreCompileContext accPre;
                            ISignature acc = accGuid.FindSignature(out accPre);
                            // An accessor counts only when its signature resolves and its
                            // precompile context is the same instance as the POU's.
                            if (acc != null && accPre == pre)
                            {
                                IMetaObjectStub accStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, accGuid);
                                // The kind is checked on the stub's type before the full object is
                                // loaded for reading; either accessor kind picks getter or setter
                                // by IsGetAccessor, and with several accessors of one kind the
                                // last one seen wins.
                                if (typeof(PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject).IsAssignableFrom(accStub.ObjectType))
                                {
                                    var accessor = (PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject)APEnvironment.ObjectMgr.GetObjectToRead(nProj, accGuid).Object;
                                    if (accessor.IsGetAccessor)
                                        getter = acc;
                                    else
                                        setter = acc;
                                }
                                else if (typeof(PELTELOR.ElreVia.PropertyObject.IInterfacePropertyAccessorObject).IsAssignableFrom(accStub.ObjectType))
                                {
                                    var accessor = (PELTELOR.ElreVia.PropertyObject.IInterfacePropertyAccessorObject)APEnvironment.ObjectMgr.GetObjectToRead(nProj, accGuid).Object;
                                    if (accessor.IsGetAccessor)
                                        getter = acc;
                                    else
                                        setter = acc;
                                }
                            }
                        }
                        Trace.Assert(child.Name.Equals(stProperty, StringComparison.OrdinalIgnoreCase));
                        // Returns at the first child with the name; later children are not
                        // examined.
                        return CreateRenamePropertyOperation(pouSignature, stProperty, child.ObjectGuid, getter, setter, stReason, newName, bSelectedByDefault);
                    }
                }
            }
            // Reached when the POU has no property or interface property child with that name.
            throw new InvalidOperationException("No suitable property implementations found!");
        }

        /// <seealso cref="IRefactoringFactories.CreateRenameTransitionOperation(Guid,String,String,String)"/>
        public IRefactoringRenameTransitionOperation CreateRenameTransitionOperation(Guid pouSignatureGuid, String stTransition, string stReason, string newName)
        {
            IPreCompileContext pre;
            ISignature pouSignature = pouSignatureGuid.FindSignature(out pre);
            if (pouSignature == null)
                throw new ArgumentException(string.Format(@"No signature with Guid {0} found", pouSignatureGuid), @"pouSignatureGuid");
            int nProj = Common.Projects.PrimaryProject.Handle;
            // Same scan of direct sub-objects as for properties, here matching transition objects
            // by exact, case-sensitive name.
            foreach (Guid childGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, pouSignatureGuid).SubObjectGuids)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, childGuid);
                if (typeof(PELTELOR.ElreVia.TransitionObject.ITransitionObject).IsAssignableFrom(child.ObjectType) && child.Name.Equals(stTransition))
                {
                    // Resolves the transition's own signature from the child's Guid, reusing pre
                    // as the out target.
                    ISignature transition = child.ObjectGuid.FindSignature(out pre);
                    Trace.Assert(child.Name.Equals(stTransition, StringComparison.OrdinalIgnoreCase));
                    return CreateRenameTransitionOperation(pouSignature, stTransition, transition, stReason, newName);
                }
            }
            // Reached when no transition child with that name exists.
            throw new InvalidOperationException("No suitable property implementations found!");
        }

        /// <seealso cref="IRefactoringFactories.CreateMultiRefactoringOperation"/>
        public IMultiRefactoringOperation CreateMultiRefactoringOperation(IEnumerable<IRefactoringOperation> operations)
        {
            // The sequence of operations is handed on as given.
            return new MultiRefactoringOperation(operations);
        }

        /// <seealso cref="IRefactoringFactories.CreateRenameLanguageModelProvidingObjectOperation"/>
        public IRefactoringRenameLanguageModelProvidingObjectOperation CreateRenameLanguageModelProvidingObjectOperation(int nProjectHandle, Guid objectGuid, string stReason, string newName)
        {
            // The current name comes from the object's stub and the dotted full name from the
            // object manager, both in the given project rather than the primary one.
            string currentName = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Name;
            string stDeviceDottedName = APEnvironment.ObjectMgr.GetDottedFullName(nProjectHandle, objectGuid);
            return new Rename.RenameObjectOperation(nProjectHandle, objectGuid, currentName, stReason, newName, stDeviceDottedName);
        }

        /// <seealso cref="IRefactoringFactories.CreateRemoveVariableOperation(ISignature, IVariable, string, bool)"/>
        public IRefactoringRemoveVariableOperation CreateRemoveVariableOperation(ISignature signature, IVariable variable, string stReason, bool bAcknowledged)
        {
            return new RemoveVariableOperation(signature, variable, stReason, bAcknowledged);
        }

        /// <seealso cref="IRefactoringFactories.CreateRemoveVariableOperation(Guid, string, string, bool)"/>
        public IRefactoringRemoveVariableOperation CreateRemoveVariableOperation(Guid signatureObjectGuid, string stVariable, string stReason, bool bAcknowledged)
        {
            IPreCompileContext pre;
            ISignature signature = signatureObjectGuid.FindSignature(out pre);
            if (signature == null)
                throw new ArgumentException(string.Format(@"No signature with Guid {0} found", signatureObjectGuid), @"signatureObjectGuid");
            IVariable variable = signature[stVariable];
            if (variable == null)
                throw new KeyNotFoundException(stVariable);
            Trace.Assert(stVariable.Equals(variable.OrgName, StringComparison.OrdinalIgnoreCase));
            return CreateRemoveVariableOperation(signature, variable, stReason, bAcknowledged);
        }

        /// <seealso cref="IRefactoringFactories3.CreateAddVariableOperation(Guid,IVarDeclaration,string)"/>
        public IRefactoringAddVariableOperation CreateAddVariableOperation(Guid signatureObjectGuid, IVarDeclaration declaration = null, string stReason = null)
        {
            IPreCompileContext pre;
            ISignature signature = signatureObjectGuid.FindSignature(out pre);
            if (signature == null)
                throw new ArgumentException(string.Format(@"No signature with Guid {0} found", signatureObjectGuid), @"signatureObjectGuid");
            return CreateAddVariableOperation(signature, declaration, stReason);
        }

        /// <seealso cref="IRefactoringFactories3.CreateAddVariableOperation(ISignature,IVarDeclaration,string)"/>
        public IRefactoringAddVariableOperation CreateAddVariableOperation(ISignature signature, IVarDeclaration declaration = null, string stReason = null)
        {
            // Constructs the operation directly; the Guid overload above ends here after its
            // lookup.
            return new AddVariableOperation(signature, declaration, stReason);
        }

        /// <seealso cref="IRefactoringFactories5.CreateReorderVariablesOperation(ISignature,IList&lt;IVariable&gt;,string,string)"/>
        public IRefactoringReorderVariablesOperation CreateReorderVariablesOperation(ISignature signature, IList<IVariable> newOrder = null, string scopeHint = null, string stReason = null)
        {
            // The constructor takes stReason before newOrder and scopeHint, unlike this method's
            // parameter order.
            return new ReorderVariablesOperation(signature, stReason, newOrder, scopeHint);
        }

        /// <seealso cref="IRefactoringFactories5.ReorderVariablesIsPossible"/>
        public bool ReorderVariablesIsPossible(ISignature signature, out string stReason)
        {
            // Delegates to the static check on ReorderVariablesOperation; stReason is whatever
            // that check outputs.
            return ReorderVariablesOperation.ReorderVariablesIsPossible(signature, out stReason);
        }

        /// <seealso cref="IRefactoringFactories5.CreateReorderVariablesOperation(Guid,IList&lt;String&gt;,String,String)"/>
        public IRefactoringReorderVariablesOperation CreateReorderVariablesOperation(Guid signatureObjectGuid, IList<string> newOrder = null, string scopeHint = null, string stReason = null)
        {
            IPreCompileContext pre;
            ISignature signature = signatureObjectGuid.FindSignature(out pre);
            if (signature == null)
                throw new ArgumentException(string.Format(@"No signature with Guid {0} found", signatureObjectGuid), @"signatureObjectGuid");
            // A null newOrder stays null and is passed on as null; an empty list yields an empty
            // variable list.
            IList<IVariable> newOrderVar = null;
            if (newOrder != null)
            {
                newOrderVar = new List<IVariable>(newOrder.Count);
                foreach (string varName in newOrder)
                {
                    // Names are resolved in the given order; the first unknown name aborts with
                    // ArgumentOutOfRangeException carrying the whole list and naming that variable
                    // and the signature.
                    IVariable variable = signature[varName];
                    if (variable == null)
                        throw new ArgumentOutOfRangeException(@"newOrder", newOrder, string.Format(@"Variable {0} not found in signature {1}", varName, signature.OrgName));
                    newOrderVar.Add(variable);
                }
            }
            return CreateReorderVariablesOperation(signature, newOrderVar, scopeHint, stReason);
        }
    }

    /// <summary>
    /// Value-type key for an operation type and an object type: two keys are equal when both types
    /// are equal, and the hash is computed once in the constructor.
    /// </summary>
    internal struct OperationEmbeddedTypeKey : IEquatable<OperationEmbeddedTypeKey>
    {
        private readonly Type _operationType;
        private readonly Type _objectType;

        private readonly int _cachedHash;

        internal OperationEmbeddedTypeKey(Type operationType, Type objectType)
        {
            _operationType = operationType;
            _objectType = objectType;
            // Worked example: type hashes 2 and 5 give 2 * 13 + 5 = 31, while the swapped pair
            // gives 5 * 13 + 2 = 67, so the order of the two types matters. Both types must be
            // non-null, since GetHashCode is called on each.
            int hash = operationType.GetHashCode() * 13 + objectType.GetHashCode();
            _cachedHash = hash;
        }

        public bool Equals(OperationEmbeddedTypeKey other)
        {
            // Operation types are compared first with an early false; object types are compared
            // only when those match.
            if (!_operationType.Equals(other._operationType))
                return false;
            if (!_objectType.Equals(other._objectType))
                return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            // Only boxed OperationEmbeddedTypeKey values can be equal; any other object, including
            // null, gives false.
            return (obj is OperationEmbeddedTypeKey) && Equals((OperationEmbeddedTypeKey)obj);
        }

        public override int GetHashCode()
        {
            // Returns the hash from the constructor; keys built from equal types hash alike.
            return _cachedHash;
        }
    }
}
