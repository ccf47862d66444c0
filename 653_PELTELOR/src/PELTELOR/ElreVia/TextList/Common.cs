using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;

#pragma warning disable
namespace PELTELOR.ElreVia.TextList
{
    public static class Common
    {
        /// <summary>
        /// Common implementation for AcceptsParentObject methods
        /// </summary>
        /// <param name="parentObject">
        /// The object that will own the TextList
        /// </param>
        /// <returns>
        /// true - if the TextList can be put as child of this object
        /// false - If this is not possible
        /// </returns>
        public static bool AcceptsParentObject(IObject parentObject)
        {
            // A null parent means the object goes to the top of the tree, which has no global
            // object to act as parent.
            if (parentObject != null)
            {
                // A TextList can be added as child to an application or a C component
                if (ReflectionHelper.CheckImplementsInterface(parentObject,
                                                              typeof(IApplicationObject).FullName))
                {
                    return true;
                }

                // Checked by full type name so this assembly needs no reference to the C source
                // component plugin.
                if (ReflectionHelper.CheckImplementsInterface(parentObject,
                                                              "PELTELOR.ElreVia.CSourceCodeObject.ICSourceComponentObject"))
                {
                    return true;
                }

                // PLC logic parents are rejected explicitly; the result equals the default
                // rejection below.
                if (ReflectionHelper.CheckImplementsInterface(parentObject,
                                                              typeof(IPlcLogicObject).FullName))
                {
                    return false;
                }

                // All other can do not accept a TextList
                return false;
            }

            // The textlist can be added as global object in the applications tree.
            // This tree does not have an explicit global object, thus a TextList can
            // be added to this tree without having a parent object.
            return true;
        }
    }
}
#pragma warning restore
