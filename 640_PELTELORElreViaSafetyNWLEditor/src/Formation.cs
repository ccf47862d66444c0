using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// A interface that introduce a formation object of the FBD editor (NWL).
	/// </summary>
	internal interface IFormation
	{
		/// <summary>
		/// The elements of this formation object.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		IFormation[] Elements
		{
			get;
		}

		/// <summary>
		/// Add one formation to the list of <see cref="Elements" />.
		/// </summary>
		/// <param name="formation">
		/// The formation to add to the list of <see cref="Elements" />.
		/// </param>
		void AddElement(IFormation formation);

		/// <summary>
		/// Insert one formation to the list of <see cref="Elements" /> at designate index.
		/// </summary>
		/// <param name="formation">
		/// The formation to add to the list of <see cref="Elements" />.
		/// </param>
		/// <param name="index">
		/// The index where the formation to be inserted.
		/// </param>
		void InsertElement(IFormation formation, int index);

		/// <summary>
		/// Remove one formation from the list of <see cref="Elements" /> at designate index.
		/// </summary>
		/// <param name="index">
		/// The index at which the formation to be removed.
		/// </param>
		void RemoveElement(int index);

		/// <summary>
		/// Defines th layout.
		/// </summary>
		Rectangle BoundingBox
		{
			get;
		}

		/// <summary>
		/// The position of input connection of the formation.
		/// </summary>
		Point Input
		{
			get;
			set;
		}

		/// <summary>
		/// The position of output connection of the formation.
		/// </summary>
		Point Output
		{
			get;
			set;
		}

		/// <summary>
		/// Invalidate Bounds. (OPTIMIZATION)
		/// </summary>
		void InvalidateBounds();

		/// <summary>
		/// Move formation by offset x and y.
		/// </summary>
		/// <param name="x">offset x.</param>
		/// <param name="y">offset y.</param>
		void Move(int x, int y);
		
		/// <summary>
		/// Auxiliary element of the formation in relative coordinates.
		/// </summary>
		IFormation Auxiliary
		{
			get;
			set;
		}
	}
	
	
	/// <summary>
	/// This class represents a hierachical set of <see cref="IFormation" />.
	/// </summary>
	internal abstract class AbstractFormation
		: IFormation, IHasOnlineValue
	{
		private LList<IFormation> _listElements = new LList<IFormation>();
		private Point _pInput;
		private Point _pOutput;
		/// <summary>
		/// Rectangle.Empty marks a box that has not been computed yet; BoundingBox fills it in
		/// lazily from the elements.
		/// </summary>
		private Rectangle _rBoundingBox = Rectangle.Empty;


		/// <summary>
		/// Returns elements of this <see cref="Formation" />.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public virtual IFormation[] Elements
		{
			get
			{
				// A copy of the list is returned, so changes to the array do not affect the stored
				// elements.
				IFormation[] array = _listElements.ToArray();
				return array;
			}
		}


		/// <summary>
		/// Add one formation to the list of <see cref="Elements" />.
		/// </summary>
		/// <param name="formation">
		/// The formation to add to the list of <see cref="Elements" />.
		/// </param>
		public virtual void AddElement(IFormation formation)
		{
			_listElements.Add(formation);
		}


		/// <summary>
		/// Insert one formation to the list of <see cref="Elements" /> at designate index.
		/// </summary>
		/// <param name="formation">
		/// The formation to add to the list of <see cref="Elements" />.
		/// </param>
		/// <param name="index">
		/// The index where the formation to be inserted.
		/// </param>
		public virtual void InsertElement(IFormation formation, int index)
		{
			_listElements.Insert(index, formation);
		}


		/// <summary>
		/// Remove one formation from the list of <see cref="Elements" /> at designate index.
		/// </summary>
		/// <param name="index">
		/// The index at which the formation to be removed.
		/// </param>
		public virtual void RemoveElement(int index)
		{
			_listElements.RemoveAt(index);
		}


		/// <summary>
		/// The position of input connection of the formation, relative value
		/// from <see cref="BoundingBox" />.
		/// </summary>
		public Point Input
		{
			get
			{
				Point p = _pInput;
				return p;
			}
			set
			{
				_pInput = value;
			}
		}


		/// <summary>
		/// The position of output connection of the formation, relative value
		/// from <see cref="BoundingBox" />.
		/// </summary>
		public Point Output
		{
			get
			{
				Point p = _pOutput;
				return p;
			}
			set
			{
				_pOutput = value;
			}
		}

		/// <summary>
		/// Defines the layout.
		/// </summary>
		public virtual Rectangle BoundingBox
		{
			get
			{
				// The box is cached; a change in an element shows up only after InvalidateBounds.
				// A box whose computed value is empty is calculated again on each read.
				if (_rBoundingBox.IsEmpty)
				{
					bool bFirst = true;
					foreach (IFormation formation in _listElements)
					{
						Rectangle r = formation.BoundingBox;

						if (bFirst)
						{
							_rBoundingBox = r;
							bFirst = false;
						}
						else
						{
							_rBoundingBox = Rectangle.Union(_rBoundingBox, r);
						}
					}

				}

				Rectangle boundingBox = _rBoundingBox;
				return boundingBox;
			}
		}
		
		/// <summary>
		/// The protected property of this.
		/// </summary>
		protected LList<IFormation> ListElements
		{
			get
			{
				LList<IFormation> list = _listElements;
				return list;
			}
		}
	
		
		/// <summary>
		/// The protected property of this.
		/// </summary>
		protected Rectangle BoundingBoxBase
		{
			get
			{
				Rectangle r = _rBoundingBox;
				return  r;
			}
			
			set
			{
				_rBoundingBox = value;
			}
		}
		

		/// <summary>
		/// Invalidate Bounds. (OPTIMIZATION)
		/// </summary>
		public virtual void InvalidateBounds()
		{
			// Clearing the cache also recurses into child formations, so the whole subtree
			// recomputes its box on the next read.
			_rBoundingBox = Rectangle.Empty;
			foreach (IFormation formation in _listElements)
			{
				if(formation is AbstractFormation)
				{
					(formation as AbstractFormation).InvalidateBounds();
				}
			}
		}
		
		/// <summary>
		/// Absolute <see cref="Input" /> point.
		/// </summary>
		public Point InputAbsolute
		{
			get
			{
				// The absolute point is the stored relative offset added to the cached box
				// location; it assumes BoundingBox has already been computed.
				Point p = Point.Add(_rBoundingBox.Location, new Size(_pInput));
				return p;
			}
		}


		/// <summary>
		/// Absolute <see cref="Output" /> point.
		/// </summary>
		public Point OutputAbsolute
		{
			get
			{
				Point p = Point.Add(_rBoundingBox.Location, new Size(_pOutput));
				return p;
			}
		}


		/// <summary>
		/// Move formation by offset x and y.
		/// </summary>
		/// <param name="x">offset x.</param>
		/// <param name="y">offset y.</param>
		public virtual void Move(int x, int y)
		{
			foreach (IFormation formation in _listElements)
			{
				if (formation != null)
				{
					formation.Move(x, y);
				}
			}

			// The cached box is moved along with the children, so no recalculation is needed after
			// a move.
			if (!_rBoundingBox.IsEmpty)
			{
				_rBoundingBox.Offset(x, y);
			}
		}
		
		
		/// <summary>
		/// Auxiliary element of the formation in relative coordinates.
		/// </summary>
		public virtual IFormation Auxiliary
		{
			get
			{
				IFormation f = null;
				return f;
			}
			
			set
			{
			}
		}


		/// <summary>
		/// Online Information.
		/// </summary>
		private INWLOnlineValue _online;

		/// <summary>
		/// Property of Online Information.
		/// </summary>
		public INWLOnlineValue Online
		{
			get
			{
				INWLOnlineValue value = _online;
				return value;
			}

			set
			{
				_online = value;
			}
		}
	}
}
