/*
 * Holds the description of one property shown in the grid. This includes its name, data value,
 * category, type, access, string bounds, optional renderer and editor factories with their Guids,
 * and a free tag. The tree view dispatchers read Type, ObjectWrapper, the factories and the Guids
 * from it to choose renderers and editors. Clone makes a shallow copy but clones the data object
 * when it can. Equals compares only data, access and the two Guids.
 */
using System;

using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    ///  A PropertyItem instance represents a single property.
    /// </summary>
    
    public class PropertyItem : IPropertyItem, ICloneable
    {

        #region Attributes

        /// <summary>
        /// The string fields start empty, the type starts as STRING and access starts as
        /// WRITE_ACCESS, unless the full constructor replaces them.
        /// </summary>
        private string _stName = string.Empty;
	    private string _stDescription = string.Empty;
	    private Object _dataObject;
	    private string _category = string.Empty;
	    private PropertyType _type = PropertyType.STRING;
	    private PropertyAccess _access = PropertyAccess.WRITE_ACCESS;
	    private IPropertyObjectWrapper _wrapper;
	    private string _lowerBound = String.Empty;
	    private string _upperBound = String.Empty;

        /// <summary>
        /// A factory left null means the dispatchers fall back to type-based selection; they check
        /// the factory, not the Guid.
        /// </summary>
        private Guid _rendererGuid = Guid.Empty;
        private ITreeTableViewRendererFactory _rendererFactory;
        private Guid _editorGuid = Guid.Empty;
        private ITreeTableViewEditorFactory _editorFactory;

        private object _tag;

        #endregion

        #region Constructors

        /// <summary>
		/// Constructor
		/// </summary>
		public PropertyItem()
		{}
		
	    /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stName">Name of property.
		/// </param>
		/// <param name="stDescription">Short description of the property.
		/// </param>
		/// <param name="dataObject">Data associated to this property.
		/// </param>        
        /// <param name="category">Category
		/// </param>
		/// <param name="type">Types like BOOL, NUMBER, STRING, FONT ...
		/// </param>
		/// <param name="access">Whether the property is read and/or write.
		/// </param>
		public PropertyItem(string stName, string stDescription, Object dataObject, 
			string category, PropertyType type, PropertyAccess access, string lowerBound, string upperBound,
            Guid rendererGuid, ITreeTableViewRendererFactory rendererFactory, 
            Guid editorGuid, ITreeTableViewEditorFactory editorFactory, object tag)
		{
			// Values are stored as given, with no null checks, so nulls can replace the
			// empty-string defaults. ObjectWrapper is not set here and must be assigned through
			// its property, which ENUM items need.
			_stName = stName;
			_stDescription = stDescription;
			_dataObject = dataObject;
			_category = category;
			_type = type;
			_access = access;
			_lowerBound = lowerBound;
			_upperBound = upperBound;

            _rendererGuid = rendererGuid;
            _rendererFactory = rendererFactory;
            _editorGuid = editorGuid;
            _editorFactory = editorFactory;

            _tag = tag;
		}



        #endregion
     
        #region IPropertyItem

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public string Description
        {
            get { return _stDescription; }
            set { _stDescription = value; }
        }

        public object DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }
        public PropertyType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public PropertyAccess Access
        {
            get { return _access; }
            set { _access = value; }
        }

        public IPropertyObjectWrapper ObjectWrapper
        {
			get { return _wrapper; }
            set { _wrapper = value; }
        }

        public string LowerBound
        {
			get { return _lowerBound; }
            set { _lowerBound = value; }
        }

        public string UpperBound
        {
			get { return _upperBound; }
            set { _upperBound = value; }
        }

        public Guid RendererGuid
        {
            get { return _rendererGuid; }
            set { _rendererGuid = value; }
        }

        public ITreeTableViewRendererFactory RendererFactory
        {
            get { return _rendererFactory; }
            set { _rendererFactory = value; }
        }

        public Guid EditorGuid
        {
            get { return _editorGuid; }
            set { _editorGuid = value; }
        }

        public ITreeTableViewEditorFactory EditorFactory
        {
            get { return _editorFactory; }
            set { _editorFactory = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        #endregion

        #region ICloneable

        public object Clone()
        {
            // MemberwiseClone copies every field, so the clone shares its factories, wrapper and
            // tag with the original.
            PropertyItem item = (PropertyItem)MemberwiseClone();

            // Clone DataObject if it supports it.
            item.DataObject = (DataObject is ICloneable) ? ((ICloneable)DataObject).Clone() : DataObject;

            return item;
        }

        #endregion

        #region Equals

        /// <summary>
        /// This is an overload, not an override, so Equals(object) and GetHashCode keep reference
        /// semantics. Name, description, category, type, bounds, factories and tag are ignored: two
        /// items with equal data, access and Guids but different names compare equal.
        /// </summary>
        public bool Equals(PropertyItem item)
        {
            if ((DataObject != null && item.DataObject == null) ||
                (! object.Equals(DataObject, item.DataObject)) ||
                (Access != item.Access) ||
                (RendererGuid != item.RendererGuid) ||
                (EditorGuid != item.EditorGuid))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
