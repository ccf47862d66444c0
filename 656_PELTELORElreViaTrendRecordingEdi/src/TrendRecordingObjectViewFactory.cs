/*
 * Describes and creates the modeless editor view for trend recording objects. Each Create call
 * builds a new TrendRecordingObjectEditorView. Any object type assignable to
 * ITrendRecordingObject2 is accepted, whatever embedded types are passed. Name and description
 * come from the localized Strings resources, and each icon read loads an embedded icon through the
 * engine's resource manager.
 */
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TrendRecordingObjects;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TrendRecordingEditors
{
    [TypeGuid("{B92DA5F2-BDE1-4AFC-9DE9-2BAA3E23CAD4}")]
    internal sealed class TrendRecordingObjectViewFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory Members

        public IEditorView Create()
        {
            return new TrendRecordingObjectEditorView();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(ITrendRecordingObject2).IsAssignableFrom(objectType);
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TrendRecordingEditors.Resources.TrendRecordingLarge.ico"); }
        }

        public string Description
        {
            get { return Strings.TrendRecordingObjectEditor_Description; }
        }

        public string Name
        {
            get { return Strings.TrendRecordingObject_Name; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TrendRecordingEditors.Resources.TrendRecordingSmall.ico"); }
        }

        #endregion
    }
}
