/*
 * Registers the task configuration editor with the editor framework. It accepts only objects
 * assignable to ITaskConfigObject with no embedded object types, supplies the icon, name and
 * description from resources, and creates a new TaskConfigEditor on each request.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    [TypeGuid("{6A9ABA34-B09D-49ad-9563-DF41426A3701}")]
    public class TaskConfigEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// Example: a task configuration type with embedded types null or an empty array gives
        /// true; any embedded type makes it false.
        /// </summary>
        public Boolean AcceptsObjectType(System.Type objectItfType, System.Type[] embeddedObjectItfTypes)
        {
            // return true if the object implements ITaskConfigObject
            return (typeof(ITaskConfigObject).IsAssignableFrom(objectItfType) && ((null == embeddedObjectItfTypes) || (0 == embeddedObjectItfTypes.Length)));
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskConfigEditor.ico"); }
        }

        public Icon LargeIcon
        {
            // The small icon is reused, so both sizes come from the same resource.
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskConfigEditorFactoryName"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskConfigEditorFactoryDescription"); }
        }

        public static Guid TypeGuid
        {
            get 
            {
                // Reads the TypeGuid attribute of TaskConfigEditor, not of this factory; without
                // that attribute, indexing [0] throws.
                TypeGuidAttribute attr = (TypeGuidAttribute)(typeof(TaskConfigEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]);
                return attr.Guid;
            }
        }

        /// <summary>
        /// Each call returns a separate editor instance; no instance is cached.
        /// </summary>
        public IEditorView Create()
        {
            return new TaskConfigEditor();
        }
    }
}
