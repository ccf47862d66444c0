/*
 * Compares method objects through the environment's generic embedded-object comparer, and accepts
 * only the embedded-type layouts the factories declare: a declaration plus an implementation for
 * POU methods, or a declaration alone for interface methods.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.MethodObject
{
    [TypeGuid("{72742D6D-2C4E-4337-8BAC-77F18C77B1A8}")]
    public class MethodObjectComparer : IObjectComparer
    {
        #region IObjectComparer members

        /// <summary>
        /// Both order and count matter: for example {IImplementationObject, IVarDeclObject} is
        /// refused for a POU method, as is a single declaration type.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            if (objectType == null || embeddedObjectTypes == null)
                return false;

            if (typeof(IPOUMethodObject).IsAssignableFrom(objectType) &&
                embeddedObjectTypes.Length == 2 &&
                typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) &&
                typeof(IImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]))
                return true;

            if (typeof(IInterfaceMethodObject).IsAssignableFrom(objectType) &&
                embeddedObjectTypes.Length == 1 &&
                typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]))
                return true;

            return false;
        }

        /// <summary>
        /// The whitespace, comment and property flags are passed to the generic comparer unchanged.
        /// </summary>
        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }

        #endregion
    }
}
