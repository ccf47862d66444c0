using System;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Item that represents an element of the list editor.
	/// </summary>
	public class VisualElemListItem : IVisualElemListItem4
	{
		#region Member

		/// <summary>
		/// The image of the visual element.
		/// </summary>
		Image _image;

		/// <summary>
		/// the type of the element 
		/// </summary>
		string _stType = String.Empty;

		/// <summary>
		/// the index of the element
		/// </summary>
		int _iIndex;

		/// <summary>
		/// the position of the element
		/// </summary>
		Rectangle _position;

		/// <summary>
		/// the id of the element
		/// </summary>
		int _iId;

		/// <summary>
		/// the name of the element
		/// </summary>
		string _stName = String.Empty;

		/// <summary>
		/// the limited access rights of the element
		/// </summary>
		bool _bLimitedAccessRights;

		/// <summary>
		/// the rectangle type of the element
		/// </summary>
		bool _bIsRectangleType = true;
        
		/// <summary>
		/// the Tab Order Index
		/// </summary>
		int? _iTabOrder;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the VisualElemListItem class.
		/// </summary>
		public VisualElemListItem()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualElemListItem"/> class.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="stType">Type of the element.</param>
		/// <param name="iIndex">Index of the element.</param>
		/// <param name="position">The position.</param>
		/// <param name="iId">The id.</param>
		/// <param name="stName">The name.</param>
		/// <param name="bLimitedAccessRights">if set to <c>true</c> [limited access rights].</param>
		public VisualElemListItem(Image image, string stType, int iIndex, Rectangle position, int iId, string stName, bool bLimitedAccessRights, int iTabOrder)
		{
			// TabOrder is always given a value here, so it is null only after the setter assigns
			// null. RectangleType is not a parameter and stays true.
			this._image = image;
			this._stType = stType;
			this._iIndex = iIndex;
			this._position = position;
			this._iId = iId;
			this._stName = stName;
			this._bLimitedAccessRights = bLimitedAccessRights;
			this._iTabOrder = iTabOrder;
		}
		#endregion

		#region IVisualElemListItem Members

		/// <summary>
		/// Get or set the object as Image.
		/// </summary>
		/// <returns>
		/// The object as <see cref="System.Drawing.Image"/>.
		/// </returns>
		public Image Image
		{
			get
			{
				return _image;
			}
			set
			{
				_image = value;
			}
		}

		/// <summary>
		/// Get or set the type of the element.
		/// </summary>
		public string Type
		{
			get
			{
				return _stType;
			}
			set
			{
				_stType = value;
			}
		}

		/// <summary>
		/// Get or set the index of the element.
		/// </summary>
		public int Index
		{
			get
			{
				// Shown as the "#" prefix before the type in the list.
				return _iIndex;
			}
			set
			{
				_iIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets the element position.
		/// </summary>
		public Rectangle Position
		{
			get
			{
				return _position;
			}
			set
			{
				_position = value;
			}
		}

		/// <summary>
		/// Get or set the IDs of the VisiblElement.
		/// </summary>
		public int Id
		{
			get
			{
				// The list editor uses Id to find nodes again when it restores expanded nodes
				// after a reload.
				return _iId;
			}
			set
			{
				_iId = value;
			}
		}

		/// <summary>
		/// Get or sets the name of the element.
		/// </summary>
		public string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				_stName = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the Right LimitedAccessRights is nessecary.
		/// </summary>
		public bool LimitedAccessRights
		{
			get
			{
				return _bLimitedAccessRights;
			}
			set
			{
				_bLimitedAccessRights = value;
			}
		}

		/// <summary>
		/// Gets or sets boolean value for Rectangle Type
		/// </summary>
		public bool RectangleType
		{
			get
			{
				// Width and height cells are editable only while this is true.
				return _bIsRectangleType;
			}
			set
			{
				_bIsRectangleType = value;
			}
		}
		#endregion

		#region IVisualElemListItem3 Members
		
		/// <summary>
		/// Gets or sets Tab Order Index of the element
		/// </summary>
		public int? TabOrder
		{
			get
			{
				// Null shows an empty cell and zero or more shows the number in bold.
				// short.MinValue shows 0, and any other negative shows its absolute value, e.g. -4
				// shows 4.
				return _iTabOrder;
			}
			set
			{
				_iTabOrder =  value;
			}
		}
		#endregion
	}
}
