using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LibManEditor;

/// <summary>
/// Contains the toolbox implementation for the built in visual elements and for visuals.
/// </summary>
namespace PELTELOR.ElreVia.VisualEditor
{
	#region (VisualToolBoxCategory)

	/// <summary>
	/// The visual toolbox category.
	/// </summary>
	public class VisualToolBoxCategory : IToolBoxTag, IToolBoxCategory
	{
		/// <summary>
		/// The Visualization tool box category singleton.
		/// </summary>
        public static readonly VisualToolBoxCategory Singleton = new VisualToolBoxCategory();
		private string _stText;
        private string _stDescription;

		/// <summary>
		/// Creates a new instance of the <see cref="VisualToolBoxCategory"/> class.
		/// </summary>
		public VisualToolBoxCategory()
		{
            // Both texts come from the resources in the current language. Equality and hashing
            // depend only on these two strings.
            _stText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualToolBoxCategory_Name");
			_stDescription = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualToolBoxCategory_Description");
		}
        /// <summary>
        /// Creates a new instance of the <see cref="VisualToolBoxCategory"/> class.
        /// </summary>
        /// <param name="stText">The descriptive text of the category.</param>
        /// <param name="stDescription">The description of the category.</param>
        public VisualToolBoxCategory( string stText, string stDescription )
        {
            _stText = stText;
            _stDescription = stDescription;
        }

        #region IToolBoxCategory Members

		/// <summary>
		/// The category's description.
		/// </summary>
        public string Description
        {
            get
            {
                return _stDescription;
            }
        }

		/// <summary>
		/// Descriptive text.
		/// </summary>
        public string Text
        {
            get
            {
                return _stText;
            }
        }

        #endregion

        #region object members

        /// <summary>
        /// Determines if the specified <see cref="T:System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.
        /// </param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current 
        /// <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            VisualToolBoxCategory otherCategory = obj as VisualToolBoxCategory;
            if (otherCategory == null)
            {
                return false;
            }
            // Equality is by value, so separately created categories with the same text and
            // description are interchangeable.
            if (_stText != otherCategory._stText)
            {
                return false;
            }
            if (_stDescription != otherCategory._stDescription)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // XOR of both hashes, with null fields contributing 0. When Text and Description are
            // the same string the two hashes cancel to 0.
            int nHashCode = 0;
            if (_stText != null)
            {
                nHashCode ^= _stText.GetHashCode();
            }
            if (_stDescription != null)
            {
                nHashCode ^= _stDescription.GetHashCode();
            }
            return nHashCode;
        }

        #endregion
	}

	#endregion

	#region VisualPointerToolBoxItem

	/// <summary>
	/// The toolbox item for the default pointer tool.
	/// </summary>
	public class VisualPointerToolBoxItem : IToolBoxItem
	{
		private IToolBoxCategory _category;

		/// <summary>
		/// Creates a new instance of the <see cref="VisualPointerToolBoxItem"/> class.
		/// </summary>
		/// <param name="category">The category of the toolbox item.</param>
		public VisualPointerToolBoxItem(IToolBoxCategory category)
		{
			// Checked in debug builds only. A null category later throws in Equals and GetHashCode
			// when Text is read.
			System.Diagnostics.Debug.Assert(category != null, "category != null");
			this._category = category;
		}

		#region IToolBoxItem Members

		/// <summary>
		/// The large icon.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
                // There is no separate large pointer resource, so the small icon is returned for
                // both sizes.
                return this.SmallIcon;
			}
		}

		/// <summary>
		/// The descriptive text.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualPointerToolBoxItem_Description");
			}
		}

		/// <summary>
		/// The name.
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualPointerToolBoxItem_Name");
			}
		}

		/// <summary>
		/// Always <see langword="false"/> for the pointer tool.
		/// </summary>
		public bool Draggable
		{
			get
			{
				// The pointer selects elements on the screen; it is never dropped as an element.
				return false;
			}
		}

		/// <summary>
		/// Always <see langword="true"/> for the pointer tool.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The small icon.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.PointerSmall.ico");
			}
		}

		/// <summary>
		/// The category.
		/// </summary>
		public IToolBoxCategory Category
		{
			get
			{
				return this._category;
			}
		}

		#endregion

        /// <summary>
        /// Determines whether the specified object is equal to this instance. 
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>
        /// True if both objects are equal; otherwise false.
        /// </returns>
		public override bool Equals(object obj)
        {
            VisualPointerToolBoxItem item = obj as VisualPointerToolBoxItem;
            if( item == null )
            {
                return false;
            }
            // Every pointer item whose category has the same text counts as equal. GetHashCode
            // uses the same text so that hash and equality stay consistent.
            return ( item._category.Text == this._category.Text );
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            return this._category.Text.GetHashCode();
        }
	}

	#endregion

	#region VisualElemToolBoxItem

	/// <summary>
	/// The toolbox item for built in visual elements.
	/// </summary>
	public class VisualElemToolBoxItem : ITagToolBoxItem, IToolBoxItem
	{
		private IVisualElementIdentification _elemIdent;
		private VisualToolBoxCategory _category;
		/// <summary>
		/// -1 means the item refers to the whole element, not a sub element; SubElementName then
		/// returns null.
		/// </summary>
		private int _iSubElementIndex = -1;
		/// <summary>
		/// The small icon of the item.
		/// </summary>
		protected Icon _smallIcon;
		/// <summary>
		/// The large icon of the item.
		/// </summary>
		protected Icon _largeIcon;
		/// <summary>
		/// The large image of the item.
		/// </summary>
        protected Image _largeImage;
		/// <summary>
		/// The visu element's display name
		/// </summary>
		protected string _stName;		
		private string _stDescription;
		/// <summary>
		/// The default image for a toolbox item.
		/// </summary>
        private static readonly Image IMAGE_DEFAULT;		

		/// <summary>
		/// Static constructor.
		/// </summary>
		static VisualElemToolBoxItem()
		{
            // Built once per process from the icon handle. It is the last fallback in GetImage and
            // is shared by all items.
            IMAGE_DEFAULT = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisualElemToolBoxItem), "PELTELOR.ElreVia.VisualEditor.Resources.VisualEditorSmall.ico").Handle);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="VisualElemToolBoxItem"/> class and takes icons there.
		/// </summary>
		/// <param name="smallIcon">The item's small icon.</param>
		/// <param name="largeIcon">The item's large icon.</param>
		/// <param name="image">The item's large image.</param>
		/// <param name="elemIdent">The element's load information.</param>
		/// <param name="iSubelementIndex">
		/// An index into <seealso cref="IVisualElementIdentification.SubElementTypes" />.
		/// Use the value of <b>-1</b> if the item should not refer to a subelement.
		/// </param>
		/// <param name="stName">The item's name.</param>
		/// <param name="stDescription">Desciption text.</param>
		/// <param name="category">The category of the toolbox item.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if stName == <see langword="null" /> or
		/// stDescription == <see langword="null" /> or
		/// elemIdent == <see langword="null" />.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Thrown if iSubelementIndex invalid.
		/// </exception>
		public VisualElemToolBoxItem(
			Icon smallIcon
			, Icon largeIcon
			, Image image
			, IVisualElementIdentification elemIdent
			, int iSubelementIndex
			, string stName
			, string stDescription
			, VisualToolBoxCategory category)
		{
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			if ( stDescription == null )
			{
				throw new ArgumentNullException("stDescription");
			}
			if ( elemIdent == null )
			{
				throw new ArgumentNullException("elemIdent");
			}
			// Accepted values are -1 or a valid index. With three sub element types, only -1, 0, 1
			// and 2 pass.
			if (iSubelementIndex != -1)
			{
				if (iSubelementIndex < 0 || iSubelementIndex >= elemIdent.SubElementTypes.Length)
				{
					throw new System.ArgumentException("iSubelementIndex");
				}
			}

			_smallIcon = smallIcon;
			_largeIcon = largeIcon;
			_largeImage = image;
			_stName = stName;
			_stDescription = stDescription;
			_category = category;
			_elemIdent = elemIdent;

            // A non-empty DisplayName overrides the name passed in. Only this constructor does
            // this; the short constructor always keeps stName.
            IHtml5VisualElementIdentification2 ident2 = _elemIdent as IHtml5VisualElementIdentification2;
            
            if (ident2 != null && ident2.DisplayName != null && ident2.DisplayName != String.Empty)
            {
                _stName = ident2.DisplayName;
            }

			_iSubElementIndex = iSubelementIndex;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="VisualElemToolBoxItem"/> class.
		/// </summary>
		/// <param name="elemIdent">The element's load information.</param>
		/// <param name="iSubelementIndex">
		/// An index into <seealso cref="IVisualElementIdentification.SubElementTypes" />.
		/// Use the value of <b>-1</b> if the item should not refer to a subelement.
		/// </param>
		/// <param name="stName">The item's name.</param>
		/// <param name="stDescription">Desciption text.</param>
		/// <param name="category">The category of the toolbox item.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if stName == <see langword="null" /> or
		/// stDescription == <see langword="null" /> or
		/// elemIdent == <see langword="null" />.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Thrown if iSubelementIndex invalid.
		/// </exception>
		public VisualElemToolBoxItem(
			IVisualElementIdentification elemIdent
			, int iSubelementIndex
			, string stName
			, string stDescription
			, VisualToolBoxCategory category)
		{
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			if ( stDescription == null )
			{
				throw new ArgumentNullException("stDescription");
			}
			if ( elemIdent == null )
			{
				throw new ArgumentNullException("elemIdent");
			}
			if (iSubelementIndex != -1)
			{
				if (iSubelementIndex < 0 || iSubelementIndex >= elemIdent.SubElementTypes.Length)
				{
					throw new System.ArgumentException("iSubelementIndex");
				}
			}
			
			// Icons and image stay null here until InitializeIcons is called. Until then Image
			// returns null and GetImage returns the default image.
			_stName = stName;
			_stDescription = stDescription;
			_category = category;
			_elemIdent = elemIdent;

			_iSubElementIndex = iSubelementIndex;
		}

		/// <summary>
		/// Stores the icons and the image of the item.
		/// </summary>
		/// <param name="smallIcon">The item's small icon.</param>
		/// <param name="largeIcon">The item's large icon.</param>
		/// <param name="image">The item's large image.</param>
		public void InitializeIcons(Icon smallIcon, Icon largeIcon, Image image)
		{
			// Setting _largeImage, even to null, makes Image and GetImage convert again from the
			// new icons.
			_smallIcon = smallIcon;
			_largeIcon = largeIcon;
			_largeImage = image;
		}

		#region IToolBoxItem Members

		/// <summary>
		/// Returns the large icon.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return _largeIcon;
			}
		}

		/// <summary>
		/// Returns the description text.
		/// </summary>
		public string Description
		{
			get
			{
				return _stDescription;
			}
		}

        /// <summary>
        /// Returns the name of the built in visual element.
        /// </summary>
		public string Name
		{
			get
			{
                return _stName;
			}
		}

		/// <summary>
		/// The item's sub element name.
		/// </summary>
		public string SubElementName
		{
			get
			{
				if (_iSubElementIndex == -1)
					return null;
				return _elemIdent.SubElementTypes[_iSubElementIndex];
			}
		}

		/// <summary>
		/// Gets the visual element identification which defines this visual element.
		/// </summary>
		public IVisualElementIdentification ElementIdentification
		{
			get
			{
				return _elemIdent;
			}
		}

		/// <summary>
		/// Returns <see langword="true" />.
		/// </summary>
		public bool Draggable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns <see langword="true" />.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns the small icon.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return _smallIcon;
			}
		}

		/// <summary>
		/// Returns the <see cref="VisualToolBoxCategory" />.
		/// </summary>
		public IToolBoxCategory Category
		{
			get
			{
				return _category;
			}
		}

		#endregion

        /// <summary>
        /// Determines whether the specified object is equal to this instance. 
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>
        /// True if both objects are equal; otherwise false.
        /// </returns>
		public override bool Equals(object obj)
		{
            VisualElemToolBoxItem otherItem = obj as VisualElemToolBoxItem;
            if( otherItem == null )
            {
                return false;
            }
            // Identity is type name, installation library and sub element index; name, icons and
            // category are ignored. Sub elements of one type therefore stay separate items.
            // GetHashCode combines the same three values and throws if either string is null.
            return ( this._elemIdent.TypeName == otherItem._elemIdent.TypeName && 
                    this._elemIdent.InstallationLibrary == otherItem._elemIdent.InstallationLibrary &&
                    this._iSubElementIndex == otherItem._iSubElementIndex );
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            return this._elemIdent.TypeName.GetHashCode() ^ 
                   this._elemIdent.InstallationLibrary.GetHashCode() ^
                   this._iSubElementIndex.GetHashCode();
        }

        #region ITagToolBoxItem Members

        /// <summary>
        /// Gets the tags defined for this toolbox item.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IToolBoxTag> ToolBoxTags
        {
            get 
            {
                // A new list on every call. VisualToolBoxCategory implements IToolBoxTag, so the
                // list holds the category itself, or null if none was given.
                return new System.Collections.Generic.List<IToolBoxTag>() { this.Category as IToolBoxTag };
            }
        }
        
        #endregion

        #region IToolBoxItem members

        /// <summary>
        /// Gets the image of the toolbox item.
        /// </summary>
        public Image Image
        {
            get
            {
                // Converted once and cached, large icon first, then small icon. Unlike GetImage,
                // the result stays null when neither icon exists.
                if (_largeImage == null && this.LargeIcon != null)
                {
                    _largeImage = this.LargeIcon.ToBitmap();
                }
                else if (_largeImage == null && this.SmallIcon != null)
                {
                    _largeImage = this.SmallIcon.ToBitmap();
                }
                return _largeImage;
            }
        }

		/// <summary>
		/// Returns the item's image. The visual element toolbox items which derive from this class
		/// return always the internal image and ignores iPreferedSize.
		/// </summary>
		/// <param name="iPreferedSize">Should be the prefered icon size. Ignored.</param>
		/// <returns>The image which reperesents this toolbox item. Always an internal image.</returns>
        public virtual Image GetImage( int iPreferedSize )
        {
            // The same order as Image, plus the shared default image as the last step.
            // iPreferedSize has no effect here.
            if (_largeImage == null && this.LargeIcon != null)
            {
                _largeImage = this.LargeIcon.ToBitmap();
            }
            else if (_largeImage == null && this.SmallIcon != null)
            {
                _largeImage = this.SmallIcon.ToBitmap();
            }
            else if (_largeImage == null)
            {
                _largeImage = IMAGE_DEFAULT;
            }
            return _largeImage;
        }

        #endregion
    }

	#endregion

	#region ImagePoolToolBoxItem

    /// <summary>
    /// A toolbox item which refers to an image which is provided by an image pool
    /// </summary>
    public class ImagePoolToolBoxItem : VisualElemToolBoxItem
    {
        private IImagePoolItem _item;
        private string _stQualifiedPath;

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="elemIdent">The element identification of those visual elements which use this images</param>
        /// <param name="item">The related image pool item</param>
        /// <param name="stQualifiedPath">The qualified path for the image</param>
        ///<param name="category">The category of the toolbox item.</param>
        ///<param name="stLocalizedText">The image name</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if item == <see langword="null" />.
        /// </exception>
        public ImagePoolToolBoxItem(IVisualElementIdentification elemIdent, IImagePoolItem item, string stQualifiedPath, string stLocalizedText
                                        , VisualToolBoxCategory category)
            : base(elemIdent, -1, stLocalizedText, stLocalizedText, category)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
			_stQualifiedPath = stQualifiedPath;
            _item = item;
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance. 
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>
        /// True if both objects are equal; otherwise false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Only the pool file ID counts. Two items for the same file are equal even with
            // different paths, elements or texts. GetHashCode matches this.
            ImagePoolToolBoxItem otherItem = obj as ImagePoolToolBoxItem;
            if (otherItem == null)
            {
                return false;
            }
            return this._item.FileID.Equals(otherItem._item.FileID);
        }

        /// <summary>
        /// Determines the hash code for this instance. 
        /// </summary>
        /// <returns>The hash code for this instance</returns>
        public override int GetHashCode()
        {
            return this._item.FileID.GetHashCode();
        }
		

		/// <summary>
		/// Returns the reference image item
		/// </summary>
		public IImagePoolItem Item
		{
			get
			{
	            return _item;
			}
		}

		/// <summary>
		/// The item's full qualified ID.
		/// </summary>
		public string QualifiedItemId
		{
			get
			{
				// For example, path "Lib.Pool" and ID "Logo" give "Lib.Pool.Logo". A null path
				// gives ".Logo".
				return _stQualifiedPath + "."+_item.ID;
			}
		}

		/// <summary>
		/// Returns the image of this toolbox item.
		/// </summary>
		/// <param name="iPreferedSize">The item's preferred size.</param>
		/// <returns>The image</returns>
		public override Image GetImage(int iPreferedSize)
		{
			// The first image obtained is kept for this instance, so a later call with another
			// size returns that same image.
			if (_largeImage != null)
				return _largeImage;

			// The shared cache key is the qualified ID followed directly by the size, e.g.
			// "Lib.Pool.Logo32" for size 32. This lets items with the same ID reuse the image.
			if (!VisualObjectManager.Singleton.TryGetManagedImage(QualifiedItemId+iPreferedSize.ToString(), out _largeImage))
			{
				_largeImage = ImagePoolUtilities.GetImageFromImagePoolItem(_item, iPreferedSize);

				VisualObjectManager.Singleton.AddManagedImage(QualifiedItemId + iPreferedSize.ToString(), _largeImage);
			}

			return _largeImage;
		}
	}

	#endregion

	#region VisualObjectToolBoxItem


	/// <summary>
	/// VisualObjectToolBoxItem - tool box item for visual objects as visual elements (VisuContainer and VisualOBject - FB)
	/// </summary>
	class VisualObjectToolBoxItem : VisualElemToolBoxItem
	{
        private readonly IImagePoolItem _item;
        private readonly IMetaObjectStub _mosVisualObject;
		private string _fullPath;
		#region Contructors

		/// <summary>
		/// Creates a new instance of the <see cref="VisualObjectToolBoxItem"/> class.
		/// </summary>
		/// <param name="elemIdent">The visual element identification data</param>
		/// <param name="mosVisualObject">The IMetaObjectStub which contains information of the visual object</param>
		/// <param name="category">The category of the toolbox item.</param>
        /// <param name="stImageId">Identifier for the image of the toolbox item</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if mosVisualObject == <see langword="null" /> or
		/// category == <see langword="null" />.
		/// </exception>
		/// 
        internal VisualObjectToolBoxItem(IVisualElementIdentification elemIdent, IMetaObjectStub mosVisualObject, VisualToolBoxCategory category, string stImageId)
			: base(elemIdent, -1, mosVisualObject.Name, mosVisualObject.Name, category)
		{
			// mosVisualObject.Name is already read in the base call above, before this check runs.
			if (mosVisualObject == null)
			{
				throw new ArgumentNullException("mosVisualObject");
			}
			if (category == null)
			{
				throw new ArgumentNullException("category");
			}

			_mosVisualObject = mosVisualObject;
           
            // The pool image is looked up only once, here. GetImage uses it as the second source
            // after the rendered preview.
            _item = ImagePoolUtilities.FindImagePoolItemFromImageId(stImageId, _mosVisualObject.ProjectHandle, _mosVisualObject.ObjectGuid);

       	}

		#endregion
      
        /// <summary>
        /// Determines whether the specified object is equal to this instance. 
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>
        /// True if both objects are equal; otherwise false.
        /// </returns>
		public override bool Equals(object obj)
        {
            VisualObjectToolBoxItem item = obj as VisualObjectToolBoxItem;
            if( item == null )
            {
                return false;
            }
            // Identity is project handle plus object GUID. Name, image and category do not count.
            // GetHashCode uses the same pair.
            return ( this._mosVisualObject.ProjectHandle == item._mosVisualObject.ProjectHandle
                    && this._mosVisualObject.ObjectGuid == item._mosVisualObject.ObjectGuid );
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            return this._mosVisualObject.ProjectHandle.GetHashCode() ^ this._mosVisualObject.ObjectGuid.GetHashCode();
        }

        /// <summary>
        /// Returns the fullpath of the object (belonging to project identified with calling_projectHandle) complete with alias if exists 
        /// </summary>
        /// <param name="callingProjectHandle">handle of the calling project</param>
        /// <param name="callingAppGuid">calling application guid</param>
        /// <returns>The full path of the visual object</returns>
        public string GetFullpath(int callingProjectHandle, Guid callingAppGuid)
        {
            // Computed on the first call and cached. Later calls with another calling project or
            // application get the first result.
            if (_fullPath == null)
            {
                PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 visuAlg = APEnvironment.CreateVisualizationAlgorithmHelper();
                _fullPath = visuAlg.GetVisualizationPathWithContext(this._mosVisualObject.ProjectHandle, this._mosVisualObject.ObjectGuid, callingProjectHandle, callingAppGuid);
            }
           
            return _fullPath;
        }

		/// <summary>
		/// Object reference of IMetaObjectStub
		/// </summary>
		public IMetaObjectStub MosVisualObject
		{
			get
			{
				return _mosVisualObject;
			}
		}

		/// <summary>
		/// Qualified visual item id
		/// </summary>
		public string QualifiedItemId
		{
			get
			{
				// For example, project handle 3 gives "3." followed by the object GUID. Used as
				// the prefix of the preview cache key.
				return this._mosVisualObject.ProjectHandle.ToString() + "." + this._mosVisualObject.ObjectGuid.ToString();
			}
		}

		/// <summary>
		/// Renders the object as a preview iPreferedSize wide, with the height scaled to the
		/// object's aspect ratio. Example: a 400x100 object at size 32 gives 32 * 100 / 400 = 8, so
		/// the preview is 32x8.
		/// </summary>
		private void LoadImage(int iPreferedSize)
		{
			try
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_mosVisualObject.ProjectHandle, _mosVisualObject.ObjectGuid);
				if (mo != null && mo.Object is IGraphicalPreviewProvider && mo.Object is PELTELOR.ElreVia.VisualObject.IVisualObject)
				{
					IGraphicalPreviewProvider visualObject = mo.Object as IGraphicalPreviewProvider;
					PELTELOR.ElreVia.VisualObject.IVisualObject originalObject = mo.Object as PELTELOR.ElreVia.VisualObject.IVisualObject;
					Size objectSize = originalObject.Size;
					// A zero or negative extent falls back to 200x200, which makes the preview
					// square.
					if (objectSize.Width <= 0 || objectSize.Height <= 0)
					{
						objectSize = new Size(200, 200);
					}
					// Integer division. A very flat object such as 400x5 at size 32 gives height
					// 0, and the Bitmap constructor then throws.
					objectSize = new Size(iPreferedSize, iPreferedSize * objectSize.Height / objectSize.Width);
					Image img = new Bitmap(objectSize.Width, objectSize.Height);

					using (Graphics g = Graphics.FromImage(img))
					{
						visualObject.Paint(g, new Rectangle(0, 0, objectSize.Width, objectSize.Height));
					}
						
					this._largeImage = img;
					// Stored under QualifiedItemId plus size, the key GetImage checks first. This
					// lets the repaint after ForceInvalidateToolbox find the preview.
					VisualObjectManager.Singleton.AddManagedVisualObjectImage(QualifiedItemId + iPreferedSize.ToString(), _largeImage);

					#region Mark all objects as dirty to update all internal links
					// The flat list covers nested elements as well, so every element of the object
					// gets a reload, not only the top level.
					PELTELOR.ElreVia.VisualObject.IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
					flatList.Initialize(originalObject.VisualElemList);
					foreach (IVisualElem elem in flatList)
					{
						elem.Update(VisualUpdateFlags.Reload);
					}
					#endregion

					_largeImage = img;
				}
			}
			catch (Exception)
			{

			}

		}

		private void ForceInvalidateToolbox()
		{
			// With no Frame the ?. yields null and nothing is invalidated. The preview still sits
			// in the cache for the next repaint.
			IView[] toolboxViews = APEnvironment.Engine.Frame?.GetViews(Guids.TagToolboxViewFactory);
			if (toolboxViews != null)
			{
				foreach (IView view in toolboxViews)
				{
					// Invalidate(true) also repaints child controls, so the toolbox asks again for
					// images and gets the cached preview.
					view.Control.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Returns the item's image.
		/// </summary>
		/// <param name="iPreferedSize">The item's preferred size.</param>
		/// <returns>The toolbox item's image</returns>
		public override Image GetImage(int iPreferedSize)
		{
			// Lookup order: rendered preview cache, then the pool image found in the constructor,
			// then an asynchronous render.
			if (VisualObjectManager.Singleton.TryGetManagedVisualObjectImage(QualifiedItemId + iPreferedSize.ToString(), out _largeImage))
			{
				return _largeImage;
			}
			else //try to search in image pool
			{
				_largeImage = ImagePoolUtilities.GetImageFromImagePoolItem(_item, iPreferedSize);
				if (_largeImage != null)
					return _largeImage;
			}		
			
			//let image be painted and then recall toolbox invalidate
			APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
			{
				LoadImage(iPreferedSize);
				Image cachedImage;
				if (VisualObjectManager.Singleton.TryGetManagedVisualObjectImage(QualifiedItemId + iPreferedSize.ToString(), out cachedImage))
				{
					ForceInvalidateToolbox();
				}
			}), new object[0], true);

			return null;
		}
        
	}

	#endregion
}
