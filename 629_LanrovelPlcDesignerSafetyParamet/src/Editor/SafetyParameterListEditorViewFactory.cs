/*
 * Creates the editor view for objects implementing ISafetyData and makes sure each such object has
 * at most one open view. The constructor subscribes to the frame's ViewOpening event; when an
 * opening editor view targets the same project handle and object guid as an already open
 * SafetyParameterListEditorView, that view is brought to the front and the opening is cancelled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Properties;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor
{
    /// <summary>
    /// SafetyParameterListEditorViewFactory can create SafetyParameterListEditorView
    /// </summary>
    [TypeGuid("{6333524A-CFEA-4BD7-BF7A-06A5F3EE340B}")]
    public class SafetyParameterListEditorViewFactory : IModelessEditorViewFactory, IEditorViewFactory
    {
        #region Constructors

        public SafetyParameterListEditorViewFactory()
        {
            Name = Properties.Resources.EditorViewTitle;
            Description = Resources.EditorViewDescription;
            SmallIcon = Resources.SafetyParameterlist;
            LargeIcon = Resources.SafetyParameterlist;

            var componentManager = ComponentManager.Singleton;
            PlugInName plugInName;
            // The engine's frame is used both here to subscribe and later in the handler to
            // enumerate open views.
            Engine = componentManager.InstanceFactory.GetSystemInstance<IEngine>(out plugInName);
            Engine.Frame.ViewOpening += Frame_ViewOpening;
        }

        #endregion

        #region Properties

        private IEngine Engine { get; }

        #endregion

        #region Event handling

        /// <summary>
        /// Only allow one editor for one editor object to be constructed. If already one editor is constructed bring it into front.
        /// </summary>
        private void Frame_ViewOpening(object sender, ViewCancelEventArgs e)
        {
            if (e.View is IEditorView view)
            {
                foreach (var openView in Engine.Frame.GetEditorViews())
                {
                    // The match uses the new view's editor handle and guid, so both must already
                    // be set when ViewOpening is raised.
                    if (openView is SafetyParameterListEditorView && openView.Editor.ProjectHandle == view.Editor.ProjectHandle && openView.Editor.ObjectGuid == view.Editor.ObjectGuid)
                    {
                        Engine.Frame.EditorViewInFront = openView;
                        // The loop does not stop at the first match, so every matching view is
                        // brought to front in turn and the new one is not opened.
                        e.Cancel = true;
                    }
                }
            }
        }
        #endregion

        #region implicit interface implementation IModelessEditorViewFactory

        /// <summary>
        /// Decides by the object type alone; the embedded object types play no part.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(ISafetyData).IsAssignableFrom(objectType);
        }

        #endregion

        #region implicit interface implementation IEditorViewFactory

        public string Name { get; }
        public string Description { get; }
        public Icon SmallIcon { get; }
        public Icon LargeIcon { get; }

        #endregion

        #region implicit interface implementation IEditorViewFactory

        /// <summary>
        /// Creates a new instance of the editor view 
        /// </summary>
        /// <returns>New SafetyParameterListEditorView</returns>
        public IEditorView Create()
        {
            // Each call builds a new view, which creates its own SafetyParameterListEditor.
            return new SafetyParameterListEditorView();
        }

        #endregion
    }
}
