using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Methods shared by the web visualization object and its factory.
	/// </summary>
	internal abstract class WebVisualizationCommon
	{
		/// <summary>
		/// Determines whether a given object type may act as child of this.
		/// </summary>
		/// <param name="childObjectType">The type of object.</param>
        /// <returns>true if the given object may act as child; false otherwise.</returns>
		public static bool AcceptsChildObject(System.Type childObjectType)
		{
            // Every child type is accepted.
            return true;
		}

        /// <summary>
		/// Determines whether a given object may act as parent for a new object of the given object type.
		/// </summary>
		/// <param name="parentObject">Specifies the parent object</param>
		/// <returns>true if the given object may act as parent; false otherwise</returns>
		public static bool AcceptsParentObject(IObject parentObject)
		{
            // Null and non-manager objects fail at the first checks, before the device settings
            // are queried.
            IVisualManagerObject parent = parentObject as IVisualManagerObject;
            return 
                parentObject != null &&
                parentObject is IVisualManagerObject &&
                WebVisualizationCommon.HasIntegratedWebServer(parent) &&
                WebVisualizationCommon.SupportsWebVisu(parent) &&
                ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IVisualManagerObject).FullName);
		}

        /// <summary>
        /// Checks whether the child object is allowed to be removed from the given parent.
        /// </summary>
        /// <param name="parentObject">The object that will act as new parent for the child after successful relationship modification.</param>
        /// <param name="childObjects">The relationship partners of this. These objects will loose their relationship to this after successful relationship modification.</param>
        /// <returns>One of the <see cref="eObjectRelationshipChange">Object Relationship Constants</see>.</returns> 
        public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            IVisualManagerObject parent = parentObject as IVisualManagerObject;

            // The same conditions as AcceptsParentObject; only a parent passing all of them
            // returns 0, every other case -1.
            if (parentObject != null &&
                parentObject is IVisualManagerObject &&
                WebVisualizationCommon.HasIntegratedWebServer(parent) &&
                WebVisualizationCommon.SupportsWebVisu(parent))
            {
                if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IVisualManagerObject).FullName))
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Determines whether it's possible to create web visualization objects for the device according to the parent of current object.
        /// </summary>
        public static bool SupportsWebVisu(IVisualManagerObject parent)
        {
            VisualizationTargetsettings helper = GetTargetsettingsHelper(parent);
            if (helper == null)
            {
                // Without a meta object the local target setting's default applies; the cast
                // assumes a boxed bool and throws on anything else.
                return (bool)LocalTargetSettings.WebVisualization.DefaultValue;
            }
            return helper.SupportsWebVisualization;
        }


        public static bool SupportsVisualizationInPlc(IVisualManagerObject parent)
        {
            VisualizationTargetsettings helper = GetTargetsettingsHelper(parent);
            if (helper == null)
            {
                // Falls back to the local default like SupportsWebVisu.
                return (bool)LocalTargetSettings.VisualizationInPlc.DefaultValue;
            }
            return helper.SupportsVisualizationInPlc;
        }

        public static bool HasIntegratedWebServer(IVisualManagerObject parent)
        {
            VisualizationTargetsettings helper = GetTargetsettingsHelper(parent);
            if (helper == null)
            {
                // Falls back to the local default like SupportsWebVisu.
                return (bool)LocalTargetSettings.IntegratedWebserver.DefaultValue;
            }
            return helper.HasIntegratedWebServer;
        }

        /// <summary>
        /// Determines whether webvisu should be inserted for the device by default
        /// </summary>
        public static bool InsertByDefault(IVisualManagerObject parent)
        {
            VisualizationTargetsettings helper = GetTargetsettingsHelper(parent);
            if (helper == null)
            {
                // Falls back to the local default like SupportsWebVisu.
                return (bool)LocalTargetSettings.WebVisualizationInsertByDefault.DefaultValue;
            }
            return helper.WebVisualizationInsertByDefault;
        }

        private static VisualizationTargetsettings GetTargetsettingsHelper(IVisualManagerObject parent)
        {
            // A null parent and a parent without a meta object are treated alike, so every caller
            // falls back to its local default.
            if (parent == null || parent.MetaObject == null)
            {
                return null;
            }
            return new VisualizationTargetsettings(parent.MetaObject);
        }
	}
}
