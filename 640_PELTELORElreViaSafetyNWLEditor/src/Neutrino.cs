using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// This class represents a class which has no position and no elements.
	/// </summary>
	internal class Neutrino : AbstractFormation
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Neutrino()
		{
		}

		/// <summary>
		/// Elements.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public override IFormation[] Elements
		{
			get
			{
				// Elements returns null instead of an empty array, so callers must check for null.
				return null;
			}
		}
		
		/// <summary>
		/// AddElement. (do nothing)
		/// </summary>
		/// <param name="formation">the IFormation to which to add element</param>
		public override void AddElement(IFormation formation)
		{
		}


		/// <summary>
		/// InsertElement. (do nothing)
		/// </summary>
		/// <param name="formation">the IFormation to which to add element</param>
		/// <param name="index">specified added element.index</param>
		public override void InsertElement(IFormation formation, int index)
		{
		}


		/// <summary>
		/// RemoveElement.(do nothing)
		/// </summary>
		/// <param name="index">specified added element.index</param>
		public override void RemoveElement(int index)
		{
		}


		/// <summary>
		/// Gets the Layout whose valule is <see cref="Rectangle.Empty" />.
		/// </summary>
		public override Rectangle BoundingBox
		{
			get
			{
				// The box is always empty, so in a union with other boxes it only counts if it is
				// the first element.
				Rectangle r = Rectangle.Empty;
				return r;
			}
		}


		/// <summary>
		/// Invalidate Bounds. (OPTIMIZATION)
		/// </summary>
		public override void InvalidateBounds()
		{
		}


		/// <summary>
		/// Move formation by offset x and y.
		/// </summary>
		/// <param name="x">offset x.</param>
		/// <param name="y">offset y.</param>
		public override void Move(int x, int y)
		{
		}
	}
	
	
	/// <summary>
	/// This class represents a "Cell" which has only <see cref="GfxCell" />
	/// and no elements.
	/// </summary>
	internal class Particle : AbstractFormation
	{
		private GfxCell _gfxCell;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="gfxCell">A <see cref="GfxCell" />.</param>
		public Particle(GfxCell gfxCell)
		{
			_gfxCell = gfxCell;
		}
		
		/// <summary>
		/// Does not have Elements.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public override IFormation[] Elements
		{
			get
			{
				return null;
			}
		}
		
		
		/// <summary>
		/// AddElement. (do nothing)
		/// </summary>
		/// <param name="formation">Added Formation.</param>
		public override void AddElement(IFormation formation)
		{
		}


		/// <summary>
		/// InsertElement. (do nothing)
		/// </summary>
		/// <param name="formation">Added Formation.</param>
		/// <param name="index">index to be added.</param>
		public override void InsertElement(IFormation formation, int index)
		{
		}


		/// <summary>
		/// RemoveElement. (do nothing)
		/// </summary>
		/// <param name="index">index to be removed.</param>
		public override void RemoveElement(int index)
		{
		}

		
		/// <summary>
		/// Gets the Layout.
		/// </summary>
		public override Rectangle BoundingBox
		{
			get
			{
				// The box is always taken fresh from the cell, so the cached base value is never
				// stale here.
				BoundingBoxBase = _gfxCell.Bounds;

				Rectangle r = BoundingBoxBase;
				return r;
			}
		}
		
		/// <summary>
		/// Move formation by offset x and y.
		/// </summary>
		/// <param name="x">offset x.</param>
		/// <param name="y">offset y.</param>
		public override void Move(int x, int y)
		{
			_gfxCell.Location = new Point(_gfxCell.Location.X + x, _gfxCell.Location.Y + y);
			// BoundingBoxBase returns a copy, so this Offset does not change the stored box; the
			// next BoundingBox read picks up the moved cell instead.
			BoundingBoxBase.Offset(x, y);
		}

		
		/// <summary>
		/// Gets or sets the cell.
		/// </summary>
		public GfxCell Cell
		{
			get
			{
				GfxCell c = _gfxCell;
				return c;
			}
			
			set
			{
				_gfxCell = value;
			}
		}
	}


	/// <summary>
	/// This class represents a "Cell" which contains the <see cref="Particle" />s
	/// and <see cref="Atom"/>s, like '(0' or '3)' or '))))'.
	/// </summary>
	internal class Atom : AbstractFormation
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Atom()
			: base()
		{
		}


		/// <summary>
		/// You can add element of <see cref="Particle" /> or <see cref="Atom" />.
		/// </summary>
		/// <param name="formation">An instance of <see cref="Particle" />
		/// or <see cref="Atom" />. </param>
		public override void AddElement(IFormation formation)
		{
			// Only Particle or Atom may be added, and this is checked only in debug builds.
			System.Diagnostics.Debug.Assert((formation is Particle) || (formation is Atom),
				"Innapropriate formation type");

			ListElements.Add(formation);
		}
		
		
		/// <summary>
		/// You can insert element of <see cref="Particle" /> or <see cref="Atom" />
		/// at the specified index.
		/// </summary>
		/// <param name="formation">An instance of <see cref="Particle" />
		/// or <see cref="Atom" />.s </param>
		/// <param name="index">the starting index.</param>
		public override void InsertElement(IFormation formation, int index)
		{
			System.Diagnostics.Debug.Assert((formation is Particle) || (formation is Atom),
				"Innapropriate formation type");

			ListElements.Insert(index, formation);
		}
	}


	/// <summary>
	/// This class represents a formation that contains one or more fomations.
	/// </summary>
	internal class Formation : AbstractFormation
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Formation()
			: base()
		{
		}
	}


	/// <summary>
	/// This class represents a "Cell" which is the destination of coming connection.
	/// </summary>
	internal class Network : AbstractFormation
	{
		IFormation _formationDestination;
		IFormation _formationSource;


		/// <summary>
		/// Constructor.
		/// </summary>
		public Network()
			: base()
		{
		}


		/// <summary>
		/// The Destination formation.
		/// </summary>
		public IFormation Destination
		{
			get
			{
				IFormation f = _formationDestination;
				return f;
			}

			set
			{
				_formationDestination = value;
			}
		}


		/// <summary>
		/// The Source formation at the left of 'Destination'.
		/// </summary>
		public IFormation Source
		{
			get
			{
				IFormation f = _formationSource;
				return f;
			}

			set
			{
				_formationSource = value;
			}
		}

		
		/// <summary>
		/// Gets the Layout of the "Cell".
		/// </summary>
		public override Rectangle BoundingBox
		{
			get
			{
				// The source box is cached, but the destination box is asked for on each read;
				// both formations must be set.
				BoundingBoxBase = SourceBoundingBox;
				BoundingBoxBase = Rectangle.Union(BoundingBoxBase,
												_formationDestination.BoundingBox);
				
				Rectangle r = BoundingBoxBase;
				return r;
			}
		}
		
		
		/// <summary>
		/// Invalidate Bounds. (OPTIMIZATION)
		/// </summary>
		public override void InvalidateBounds()
		{
			base.InvalidateBounds();
			
			// The cached source box is cleared too, and both linked formations are invalidated;
			// both must be AbstractFormation instances and not null.
			_rSource = Rectangle.Empty;
			(_formationSource as AbstractFormation).InvalidateBounds();
			(_formationDestination as AbstractFormation).InvalidateBounds();
		}
		
		
		/// <summary>
		/// Gets the Layout of the "Cell" at the left position.
		/// </summary>
		public Rectangle SourceBoundingBox
		{
			get
			{
				if(_rSource.IsEmpty)
				{
					_rSource = _formationSource.BoundingBox;
				}
				
				Rectangle r = _rSource;
				return r;
			}
		}
		
		
		Rectangle _rSource;
	}
	
	
	/// <summary>
	/// This class represents a formation of 'AND' operator.
	/// </summary>
	internal class FormationAND : Formation
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public FormationAND()
			: base()
		{
		}
	}


	/// <summary>
	/// This class represents a formation of 'OR' operator.
	/// </summary>
	internal class FormationOR : Formation
	{
		IFormation _formationAux;
		IFormation _formationStrings;


		/// <summary>
		/// Constructor.
		/// </summary>
		public FormationOR()
			: base()
		{			
		}
		
		
		/// <summary>
		/// The strings formation.
		/// </summary>
		public IFormation Strings
		{
			get
			{
				IFormation f = _formationStrings;
				return f;
			}
			
			set
			{
				_formationStrings = value;
			}
		}
		
		
		/// <summary>
		/// The auxiliary formation.
		/// </summary>
		public override IFormation Auxiliary
		{
			get
			{
				IFormation f = _formationAux;
				return f;
			}
			
			set
			{
				_formationAux = value;
			}
		}

				
		/// <summary>
		/// Move formation by offset x and y.
		/// </summary>
		/// <param name="x">offset x.</param>
		/// <param name="y">offset y.</param>
		public override void Move(int x, int y)
		{
			// The auxiliary and strings formations sit outside the element list, so they have to
			// be moved separately.
			base.Move(x, y);
			
			if (_formationAux != null)
			{
				_formationAux.Move(x, y);
			}
				
			if(_formationStrings != null)
			{
				_formationStrings.Move(x, y);
			}
		}
		
		
		/// <summary>
		/// Gets the Layout.
		/// </summary>
		public override Rectangle BoundingBox
		{
			get
			{
				if(BoundingBoxBase.IsEmpty)
				{
					// Each element pairs by index with a Particle in Strings, so both lists must
					// be the same length.
					Debug.Assert(ListElements.Count == _formationStrings.Elements.Length);
					
					bool bFirst = true;
					for (int i = 0; i < ListElements.Count; i++)
					{
						IFormation formation = Elements[i];
						Rectangle r = formation.BoundingBox;
						
						Particle p = _formationStrings.Elements[i] as Particle;
						if (p != null)
						{
							Debug.Assert(p.Cell is NWLConnectionCell);
							
							int nWidth = (p.Cell as NWLConnectionCell).Width;
							// The element's width is stretched to its output point plus the width
							// of its connection cell, so the OR box reaches the end of each
							// string; for example, an output X of 40 and a width of 20 give 60.
							r.Width = formation.Output.X + nWidth;
						}
					
						if (bFirst)
						{
							BoundingBoxBase = r;
							bFirst = false;
						}
						else
						{
							BoundingBoxBase = Rectangle.Union(BoundingBoxBase, r);
						}
					}
				}
				
				Rectangle rb = BoundingBoxBase;
				return rb;
			}
		}
	}
	
	
	/// <summary>
	/// This class represents a formation of cluster which has a main cell
	/// at the right position and "Cells" on the left position.
	/// </summary>
	internal class Cluster : Formation
	{
		IFormation _main;
		Point[] _pInputs;
		Rectangle _rInputs;
		IFormation _formationStrings;
		int _xSpaceRight = 0;
		int _xSpaceLeft = 0;


		/// <summary>
		/// Constructor.
		/// </summary>
		public Cluster()
			: base()
		{
		}
		
		
		/// <summary>
		/// Sets or Gets the space added to the right of the layout.
		/// </summary>
		public int SpaceRight
		{
			get
			{
				int x = _xSpaceRight;
				return x;
			}
			
			set
			{
				_xSpaceRight = value;
			}
		}


		/// <summary>
		/// Sets or Gets the space on the left side.
		/// </summary>
		public int SpaceLeft
		{
			get
			{
				int x = _xSpaceLeft;
				return x;
			}
			
			set
			{
				_xSpaceLeft = value;
			}
		}
		
		
		/// <summary>
		/// Sets or Gets the Rightmost main <see cref="Particle" />.
		/// </summary>
		public IFormation Main
		{
			get
			{
				IFormation f = _main;
				return f;
			}
			
			set
			{
				_main = value;
			}
		}


		/// <summary>
		/// Sets or Gets the Inputs.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public Point[] Inputs
		{
			get
			{
				Point[] pts = _pInputs;
				return pts;
			}
			
			set
			{
				_pInputs = value;
			}
		}
		
		
		/// <summary>
		/// Sets or Gets the Strings.
		/// </summary>
		public IFormation Strings
		{
			get
			{
				IFormation f = _formationStrings;
				return f;
			}
			
			set
			{
				_formationStrings = value;
			}
		}

		
		/// <summary>
		/// Invalidate Bounds and recalculate the <see cref="AbstractFormation.Output" />.
		/// </summary>
		public override void InvalidateBounds()
		{
			base.InvalidateBounds();
			
			_rInputs = Rectangle.Empty;
			(_main as AbstractFormation).InvalidateBounds();

			// Output is the main cell's output, made relative to this cluster's box: main location
			// minus cluster location, plus main Output.
			Output =  Point.Add(Point.Subtract(_main.BoundingBox.Location, new Size(BoundingBox.Location)), new Size(_main.Output));
			
		}
		
		
		/// <summary>
		/// Gets the Layout.
		/// </summary>
		public override Rectangle BoundingBox
		{
			get
			{
				Rectangle r = BoundingBoxBase;
				// With input elements, the box joins the inputs and the main cell; without them,
				// it is the main cell alone. It is never cached here.
				if (ListElements.Count > 0)
				{
					r = InputsBoundingBox;
					r = Rectangle.Union(r, _main.BoundingBox);
				}
				else
				{
					r = _main.BoundingBox;
				}
				
				// SpaceRight widens the box on the right; SpaceLeft is not used in this
				// calculation.
				r.Width += _xSpaceRight;

				Rectangle b = r;
				return b;
			}
		}
		
		/// <summary>
		/// Gets the Layout of the left <see cref="Particle" />'s.
		/// </summary>
		public Rectangle InputsBoundingBox
		{
			get
			{
				if(_rInputs.IsEmpty)
				{
					_rInputs = base.BoundingBox;
				}
				
				Rectangle r = _rInputs;
				return r;
			}
		}


		/// <summary>
		/// Move formation by offset x and y.
		/// </summary>
		/// <param name="x">offset x.</param>
		/// <param name="y">offset y.</param>
		public override void Move(int x, int y)
		{
			base.Move(x, y);
			
			// The cached inputs box moves by the same offset; an empty box stays empty in Offset
			// only when it is still at the origin.
			_rInputs.Offset(x, y);
			(_main as AbstractFormation).Move(x, y);

			if(_formationStrings != null)
			{
				_formationStrings.Move(x, y);
			}
		}
	}
}
