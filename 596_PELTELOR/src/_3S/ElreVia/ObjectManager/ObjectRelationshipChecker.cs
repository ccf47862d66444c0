using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ObjectManager {
  internal class ObjectRelationshipChecker : IObjectRelationshipChecker {
    private readonly IEnumerable<IObjectRelationshipCheckProvider> _providers = APEnvironment.CreateObjectRelationshipCheckProviders();

    internal ObjectRelationshipChecker() { }

    internal ObjectRelationshipChecker(IEnumerable<IObjectRelationshipCheckProvider> providers) {
      _providers = providers;
    }

    public bool AcceptsParentObject(int projectHandle, IObjectFactory objectFactory, IObject parentObject) {
      if (objectFactory == null) {
        throw new ArgumentNullException(nameof(objectFactory));
      }

      foreach (var provider in _providers) {
        try {
          provider.CheckParentObjectAcceptance(projectHandle, objectFactory.ObjectType, objectFactory.EmbeddedObjectTypes, parentObject, -1,
            out var handled, out var accepted);

          if (handled && !accepted) {
            return false;
          }
        }
        catch {
          // If a provider throws an exception, we just assume that it did not handle the relationship and continue with the legacy checks
        }
      }

      return objectFactory.AcceptsParentObject(parentObject);
    }

    public bool AcceptsParentObject(int projectHandle, IObject obj, IObject parentObject) {
      if (obj == null) {
        throw new ArgumentNullException(nameof(obj));
      }

      foreach (var provider in _providers) {
        try {
          provider.CheckParentObjectAcceptance(projectHandle, obj, parentObject,
            out var handled, out var accepted);

          if (handled && !accepted) {
            return false;
          }
        }
        catch {
          // If a provider throws an exception, we just assume that it did not handle the relationship and continue with the legacy checks
        }
      }
      if (obj is IObject2 && parentObject == null) {
        return ((IObject2) obj).AcceptsTopLevel(projectHandle);
      }
      return obj.AcceptsParentObject(parentObject);
    }

    public bool AcceptsChildObject(int projectHandle, IObject obj, Type childObjectType, Type[] embeddedChildObjectTypes) {
      if (obj == null) {
        throw new ArgumentNullException(nameof(obj));
      }

      foreach (var provider in _providers) {
        try {
          provider.CheckParentObjectAcceptance(projectHandle, childObjectType, embeddedChildObjectTypes, obj, -1, out var handled,
            out var accepted);

          if (handled && !accepted) {
            return false;
          }
        }
        catch {
          // If a provider throws an exception, we just assume that it did not handle the relationship and continue with the legacy checks
        }
      }

      return obj.AcceptsChildObject(childObjectType);
    }

    public bool AcceptsChildObject(int projectHandle, IOrderedSubObjects obj, Type childObjectType, Type[] embeddedChildObjectTypes,
        int index) {
      if (obj == null) {
        throw new ArgumentNullException(nameof(obj));
      }

      var iObject = obj as IObject;

      if (iObject == null) {
        throw new ArgumentException("obj must be an IObject.");
      }

      foreach (var provider in _providers) {
        try {
          provider.CheckParentObjectAcceptance(projectHandle, childObjectType, embeddedChildObjectTypes, iObject, index,
            out var handled, out var accepted);

          if (handled && !accepted) {
            return false;
          }
        }
        catch {
          // If a provider throws an exception, we just assume that it did not handle the relationship and continue with the legacy checks
        }
      }

      return obj.AcceptsChildObject(childObjectType, index);
    }

    public int CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects) {
      if (obj == null) {
        throw new ArgumentNullException(nameof(obj));
      }

      foreach (var provider in _providers) {
        try {
          provider.CheckRelationships(obj, parentObject, childObjects, out var handled, out var result);

          if (handled && result != 0) {
            return result;
          }
        }
        catch {
          // If a provider throws an exception, we just assume that it did not handle the relationship and continue with the legacy checks
        }
      }

      return obj.CheckRelationships(parentObject, childObjects);
    }
  }
}
