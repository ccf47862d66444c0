/*
 * Decides where these data model objects may be placed. A parent is accepted only if it is an
 * IOpcUaSymbolPublishingObject that does not already hold a sub-object assignable to
 * IOpcUaDataModelObject, which limits each parent to one. No child type is ever accepted.
 */
namespace ELREVIA.OpcUaDataModel.Infrastructure
{
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.UI;
    using ELREVIA.OpcUaSymbolPublishing;
    using System;
    using System.Linq;

    internal static class ObjectRelationshipChecks
    {
        internal static bool AcceptsParentObject(IObject parent)
        {
            return
                parent is IOpcUaSymbolPublishingObject
                && !ContainsObjectOfType<IOpcUaDataModelObject>(parent);
        }

        internal static bool AcceptsChildObject(Type childObjectType)
        {
            return false;        
        }

        /// <summary>
        /// Looks up each sub-object guid as a meta object stub in the parent's project and tests
        /// the stub's ObjectType. A parent with no sub-objects yields false.
        /// </summary>
        private static bool ContainsObjectOfType<T>(IObject obj)
        {
            return obj.MetaObject.SubObjectGuids.Select(gdChild => APEnvironment.ObjectMgr.GetMetaObjectStub(obj.MetaObject.ProjectHandle, gdChild))
                                                .Any(mosChild => typeof(T).IsAssignableFrom(mosChild.ObjectType));
        }
    }
}
