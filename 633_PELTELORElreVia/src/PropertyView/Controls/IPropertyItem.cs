namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System;

    /// <summary>
    /// Represents a single property to be displayed in the property view.
    /// </summary>
    public interface IPropertyItem : ICloneable
    {
        #region Property Access

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the property.
        /// </summary>
        /// <value>The description of the property.</value>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the property object.
        /// </summary>
        /// <value>The value of the property.</value>
        object DataObject { get; set; }

        /// <summary>
        /// Gets or sets the name of the category of the property.
        /// </summary>
        /// <value>The category name.</value>
        string Category { get; set; }

        /// <summary>
        /// Gets or sets the type of the property.
        /// </summary>
        /// <value>The type of the property.</value>
        PropertyType Type { get; set; }

        /// <summary>
        /// Gets or sets a user specified tag.
        /// </summary>
        /// <value>Any object implementing the interface <see cref="ICloneable"/> or <c>null</c> if no value is specified.</value>
        object Tag { get; set; }

        /// <summary>
        /// Gets or sets the read/write access to the property.
        /// </summary>
        /// <value>The read/write access to the property.</value>
        PropertyAccess Access { get; set; }

        /// <summary>
        /// Gets or sets the lower bound of the property value.
        /// </summary>
        /// <value><c>String.Empty</c> if no lower bound is defined, the lower bound otherwise,  s.a. <see cref="Access"/>.</value>
        string LowerBound { get; set; }

        /// <summary>
        /// Gets or sets the upper bound of the property value.
        /// </summary>
        /// <value><c>String.Empty</c> if no upper bound is defined, the upper bound otherwise, s.a. <see cref="Access"/>.</value>
        string UpperBound { get; set; }

        #endregion

        #region Rendering Behaviour

        /// <summary>
        /// Gets or sets a GUID specifying the renderer used to display the data in this property. The GUID must 
        /// match the GUID of an object of type <see cref="PELTELOR.ElreVia.PropertyView2.ITreeTableViewRenderer"/> 
        /// located in plugins or this application.
        /// </summary>
        System.Guid RendererGuid { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="ITreeTableViewRendererFactory"/> that is responsible for creating
        /// a <see cref="PELTELOR.ElreVia.PropertyView2.ITreeTableViewRenderer"/> for this property.
        /// Overrides the  <see cref="RendererGuid"/>.
        /// </summary>
        ITreeTableViewRendererFactory RendererFactory { get; set; }

        #endregion

        #region Editing Behaviour

        /// <summary>
        /// Gets or sets a GUID specifying the editor used to edit the data in this property. The GUID must 
        /// match the GUID of an object of type <see cref="PELTELOR.ElreVia.PropertyView2.ITreeTableViewEditor"/> 
        /// located in plugins or this application.
        /// </summary>
        System.Guid EditorGuid { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="ITreeTableViewEditorFactory"/> that is responsible for creating
        /// a <see cref="PELTELOR.ElreVia.PropertyView2.ITreeTableViewEditor"/> for this property.
        /// Overrides the  <see cref="EditorGuid"/>.
        /// </summary>
        ITreeTableViewEditorFactory EditorFactory { get; set; }

        #endregion

        /// <summary>
        /// Get or sets a <see cref="IPropertyObjectWrapper"/> which wraps the <see cref="IPropertyItem.DataObject"/>
        /// of this property save to edit (<c>null</c> when setting is allowed to edit raw).
        /// </summary>
        IPropertyObjectWrapper ObjectWrapper { get; set; }
    }
}
