using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Creates an <see cref="IPropertiesEditorView"/>.
    /// </summary>
    [TypeGuid("{18C375A3-D90F-4945-8817-4E0BDE03FE81}")]
    public class TextListPropertiesEditorViewFactory : IPropertiesEditorViewFactory
    {
        #region ICustomEditorViewFactory and ICustomPropertiesEditorViewFactory Members

        /// <summary>
        /// Creates a <see cref="IPropertiesEditorView"/> for the specified object.
        /// </summary>
        /// <param name="mos"> A stub with information about an object.</param>
        /// <returns> A newly created <see cref="IPropertiesEditorView"/>, or <b>null</b> if it can not be created.</returns>
        public IPropertiesEditorView Create(IMetaObjectStub mos)
        {
            // A new control for each call, with the stub ignored; it has no editor until
            // Initialize runs.
            return new TextListPropertiesControl();
        }

        #endregion

        #region IMenuEntry Members

        /// <summary>
        /// Gets the category name of the editor. The category name will appear in the "Open With" dialog box.
        /// </summary>
        public string Name
        {
            get { return Strings.TextListPropertyControlFactory_Name; }
        }

        /// <summary>
        /// Gets a short description for the adapter.
        /// </summary>
        public string Description
        {
            get { return Strings.TextListPropertyControlFactory_Description; }
        }

        /// <summary>
        /// Gets the small icon of the text list properties editor.
        /// </summary>
        public Icon SmallIcon
        {
            // The resource name must match the embedded resource exactly or the icon cannot be
            // found.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListSmall.ico"); }
        }
        #endregion

        #region ICustomEditorViewFactory Members

        /// <summary>
        /// Gets the large icon of <see cref="IMenuEntry"/>
        /// </summary>
        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListLarge.ico"); }
        }

        #endregion

        #region IPropertiesEditorViewFactory Members

        /// <summary>
        /// Test is a the kind of object is supported
        /// </summary>
        /// <param name="objectType">The object type</param>
        /// <param name="embeddedObjectTypes"></param>
        /// <returns>True if supported</returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // A null type is rejected; any type that implements ITextListObject is accepted,
            // whatever embeddedObjectTypes holds.
            return objectType != null && typeof(ITextListObject).IsAssignableFrom(objectType);
        }
        #endregion
    }
}
