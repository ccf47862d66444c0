/*
 * Holds the stored settings of one XY chart: a name, ordered lists of curve and axis entries, and
 * background, cursor, grid and zero-line options. Curves and axes sit in untyped ArrayLists, which
 * the array properties copy out of and replace wholesale, while the insert, remove and sort
 * methods edit them in place. CopyTo moves every setting from one packet interface to another,
 * cloning curves, axes and the gradient but handing over style colors by reference, and Clone
 * builds on it. A small per-instance error table, set through SetErrorPosition and read by
 * IsErrorPresent, records which background controls are in error and is never copied.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Packet
{
	/// <summary>
	/// Repository persistance for a single XY-Chart
	/// </summary>
	[TypeGuidAttribute("{FC9792CD-1F09-4064-921E-9BB0CEFF497F}")]
	[StorageVersionAttribute("3.5.12.0")]
	public sealed class XYChartPropertiesPacket : GenericObject2, IXYChartPropertiesPacket2, IXYChartPropertiesPacket
	{
        /// <summary>
        /// Both CreateInstance and Clone go through this constructor, so every new packet starts
        /// with NewPacket false; Clone then overwrites it from the source through CopyTo.
        /// </summary>
        public XYChartPropertiesPacket()
        {
			_newPacket = false;
		}
		
		/// <summary>
		/// Name of the XYChart (normally the name of the object)
		/// </summary>
		public string PacketName
		{
            get { return _packetName; }
            set { _packetName = value; }
        }

		/// <summary>
		/// Persistant chart for each curve in the chart
		/// </summary>
		public IXYChartPropertiesCurve[] Curves
		{
			get
			{
				// A new array is built on each read, so changing the returned array does not
				// change the packet, though its elements are the same curve objects. An element
				// that is not an IXYChartPropertiesCurve makes the cast throw
				// InvalidCastException.
				IXYChartPropertiesCurve[] curves = new IXYChartPropertiesCurve[_curves.Count];
				for(int i = 0;i < _curves.Count;i++)
				{
					curves[i] = (IXYChartPropertiesCurve) _curves[i];
				}

				return curves;
			}
			set
			{
				// Assignment replaces the whole list, and null leaves it empty. AddRange copies
				// the references out of the array, so later writes to the caller's array do not
				// reach the packet.
				_curves.Clear();
				if(value != null)
					_curves.AddRange(value);
			}
		}

		/// <summary>
		/// Persistant chart for each axis in the chart
		/// </summary>
		public IXYChartPropertiesAxis[] Axes
		{
			get
			{
				// Same copy-out behaviour as Curves: a fresh array on every read, with the axis
				// objects themselves shared.
				IXYChartPropertiesAxis[] axes = new IXYChartPropertiesAxis[_axes.Count];
				for(int i = 0;i < _axes.Count;i++)
				{
					axes[i] = (IXYChartPropertiesAxis)_axes[i];
				}

				return axes;
			}
			set
			{
				// Replaces all axes, and null clears them. As with Curves, the passed array is
				// copied, not kept.
				_axes.Clear();
				if(value != null)
					_axes.AddRange(value);
			}
		}

		/// <summary>
		/// Get/Set chart for UpdateType
		/// </summary>
		public EXYUpdateType UpdateType
		{
            get { return _updateType; }
            set { _updateType = value; }
        }

		/// <summary>
		/// Get/Set chart for Variable Update
		/// </summary>
		public string VariableUpdate
		{
            get { return _variableUpdate; }
            set { _variableUpdate = value; }
        }

		/// <summary>
		/// Get/Set chart for AutoUpdEnaVariable
		/// </summary>
        public string AutoUpdEnaVariable
        {
            get { return _autoUpdEnaVariable; }
            set { _autoUpdEnaVariable = value;}
        }        
        
        /// <summary>
		/// Get/Set chart for BackgroundType
		/// </summary>
		public EXYBackgroundType BackgroundType
		{
            get { return _backgroundType; }
            set { _backgroundType = value;}
        }

        /// <summary>
		/// Get/Set chart for BackgroundStyleColor
		/// </summary>
        public INamedStyleColor BackgroundStyleColor
        {
            get {return _backgroundStyleColor;}
            set {_backgroundStyleColor = value;}
        }
        
        /// <summary>
		/// Get/Set chart for BackgroundAlphaColor
		/// </summary>
		public int BackgroundAlphaColor
		{
            // Starts at 255 through the field initializer, and the setter does no range check, so
            // any int is stored as given.
            get {return _backgroundAlphaColor;}
            set {_backgroundAlphaColor = value;}
        }
 
        /// <summary>
		/// Get/Set chart for BackgroundStyleSecondColor
		/// </summary>
        public INamedStyleColor BackgroundStyleSecondColor
        {
            get {return _backgroundStyleSecondColor;}
            set {_backgroundStyleSecondColor = value;}
        }

        /// <summary>
		/// Get/Set chart for BackgroundGradient View
		/// </summary>
        public IXYGradientViewEx BackgroundGradient
        {
            get { return _gradientView; }
            set { _gradientView = value; }
        }

        /// <summary>
		/// Get/Set chart for MainCursorType
		/// </summary>
		public ECursorTypes MainCursorType
		{
            get { return _mainCursorType; }
            set { _mainCursorType = value;}
        } 

		/// <summary>
		/// Get/Set chart for MainCursorLine
		/// </summary>
		public EPenStyle MainCursorLine
        {
            get { return _mainCursorLine; }
            set { _mainCursorLine = value;}
        }    

        /// <summary>
		/// Get/Set chart for MainCursorStyleColor
		/// </summary>
        public INamedStyleColor MainCursorStyleColor
        {
            get { return _mainCursorStyleColor;}
            set { _mainCursorStyleColor = value;}
        }

		/// <summary>
		/// Get/Set chart for VariableElement
		/// </summary>
		public string VariableElement
		{
			get { return _variableElement; }
			set { _variableElement = value; }
		}
		
		/// <summary>
		/// Get/Set chart for MainCursorPosVariable
		/// </summary>
		public string MainCursorPosVariable
		{
			get { return _mainCursorPosVariable; }
			set { _mainCursorPosVariable = value; }
		}

        /// <summary>
		/// Get/Set chart for BackgroundImageID
		/// </summary>
		public string BackgroundImageID
		{
            get { return _backgroundImageID; }
            set { _backgroundImageID = value;}
        }		
        
        /// <summary>
		/// Get/Set chart for BackgroundUseImageTranspColor
		/// </summary>
		public bool BackgroundUseImageTranspColor
		{
            get { return _backgroundUseImageTranspColor; }
            set { _backgroundUseImageTranspColor = value;}
        } 
        
        /// <summary>
		/// Get/Set chart for BackgroundImageTranspColor
		/// </summary>
        public INamedStyleColor BackgroundImageTranspColor
        {
            get { return _backgroundImageTranspColor; }
            set { _backgroundImageTranspColor = value;}
        }

        /// <summary>
		/// Get/Set chart for BackgroundImageStyle
		/// </summary>
		public EXYBackgroundImageStyle BackgroundImageStyle
		{
            get { return _backgroundImageStyle; }
            set { _backgroundImageStyle = value;}
        }        
        
        /// <summary>
		/// Get/Set chart for SecondCursorLine
		/// </summary>
		public EPenStyle SecondCursorLine
        {
            get { return _secondCursorLine; }
            set { _secondCursorLine = value;}
        } 

        /// <summary>
		/// Get/Set chart for SecondCursorStyleColor
		/// </summary>
        public INamedStyleColor SecondCursorStyleColor
        {
            get { return _secondCursorStyleColor; }
            set { _secondCursorStyleColor = value;}
        }        
        
        /// <summary>
		/// Get/Set chart for GridType
		/// </summary>
		public EGridTypes GridType
		{
            get { return _gridType; }
            set { _gridType = value;}
        }

        /// <summary>
		/// Get/Set chart for GridLine
		/// </summary>
		public EPenStyle GridLine
        {
            get { return _gridLine; }
            set { _gridLine = value;}
        }  
        
        /// <summary>
		/// Get/Set chart for GridStyleColor
		/// </summary>
        public INamedStyleColor GridStyleColor
        {
            get { return _gridStyleColor; }
            set { _gridStyleColor = value;}
        }
        
        /// <summary>
		/// Get/Set chart for ZeroType
		/// </summary>
        public EZeroLineTypes ZeroType 
        {
            get { return _zeroType; }
            set { _zeroType = value; }
        }

        /// <summary>
		/// Get/Set chart for ZeroLineStyle
		/// </summary>
        public EPenStyle ZeroLineStyle 
        {
            get { return _zeroLineStyle; }
            set { _zeroLineStyle = value; }
        }

		/// <summary>
		/// Get/Set chart for ZeroLineWidth
		/// </summary>
		public byte ZeroLineWidth
        {
            // Being a byte, the width is limited to 0..255, and it starts at 0 unless set.
            get { return _zeroLineWidth; }
            set { _zeroLineWidth = value;}
        }

        /// <summary>
		/// Get/Set chart for ZeroStyleColor
		/// </summary>
        public INamedStyleColor ZeroStyleColor
        {
            get { return _zeroStyleColor; }
            set { _zeroStyleColor = value;}
        }

		/// <summary>
		/// Adds a curve to the persistant chart
		/// </summary>
		/// <param name="curve">Curve to be added to the chart</param>
		public void AddCurve(IXYChartPropertiesCurve curve)
		{
			// Unlike InsertCurve, there is no null or duplicate check here. The same curve can be
			// added twice, and a null entry would later make CopyTo throw when it calls
			// CloneInterface on it.
			_curves.Add(curve);
		}

		/// <summary>
		/// Removes a curve (freezed persistant image)
		/// </summary>
		/// <param name="curve">Curve to be removed</param>
		public void RemoveCurve(IXYChartPropertiesCurve curve)
		{
			// ArrayList.Remove drops only the first entry that Equals the argument and does
			// nothing when none matches. The int overload below removes by index instead.
			_curves.Remove(curve);
		}
		
		/// <summary>
		/// Removes all curves
		/// </summary>
		public void RemoveCurveAll()
		{
			_curves.Clear();
		}

		/// <summary>
		/// Sorts the curves according to the comparer
		/// </summary>
		public void SortCurves(IComparer comparer)
		{
			// The comparer receives the list elements as object. A null comparer makes ArrayList
			// fall back to each element's IComparable. The sort is not stable, so equal curves may
			// change their relative order.
			_curves.Sort(comparer);
		}

		/// <summary>
		/// Adds an axis to the persistant chart
		/// </summary>
		/// <param name="axis">Axis to be added to the chart</param>
		public void AddAxis(IXYChartPropertiesAxis axis)
		{
			// No null or duplicate check, the same as AddCurve.
			_axes.Add(axis);
		}

		/// <summary>
		/// Removes an axis (freezed persistant image)
		/// </summary>
		/// <param name="axis">Axis to be removed</param>
		public void RemoveAxis(IXYChartPropertiesAxis axis)
		{
			// Removes the first equal axis only; an absent axis is ignored.
			_axes.Remove(axis);
		}
		
		/// <summary>
		/// Removes all axes
		/// </summary>
		public void RemoveAxisAll()
		{
			_axes.Clear();
		}
		
		/// <summary>
		/// Sorts the axes according to the comparer
		/// </summary>
		public void SortAxes(IComparer comparer)
		{
			// Follows the same rules as SortCurves: elements arrive as object and equal axes may
			// swap places.
			_axes.Sort(comparer);
		}
		
		public bool IsErrorPresent()
		{
		    // Scans all five entries of s_error and returns true as soon as one is flagged. On a
		    // fresh or cloned packet this is false, because CopyTo does not carry the table over.
		    for (int curIndex = 0; curIndex < s_error.Length; curIndex++)
			{
				if (s_error[curIndex].isPresent)
                {
                    return true;
                }
            }
						
			return false;
		}
		
		/// <summary>
		/// Copied by CopyTo but, unlike the persisted fields, the backing field carries no
		/// serialization attribute.
		/// </summary>
		public bool NewPacket
		{
			get {return _newPacket;}
			set {_newPacket = value;}
		}

#region IXYChartPropertiesPacket2 Members

		public IXYChartPropertiesPacket CloneInterface()
		{
			// Clone always returns an XYChartPropertiesPacket, so this as-cast never yields null.
			return Clone() as IXYChartPropertiesPacket;
		}

		public void InsertCurve(int position, IXYChartPropertiesCurve curve)
		{
			// A null curve or a negative position is ignored silently. A position at or past the
			// end appends: with 3 curves, position 7 puts the curve at index 3.
			if(curve != null && position >= 0)
			{
				if(position >= _curves.Count)
				{
					//append
					AddCurve(curve);
				}
				else
					_curves.Insert(position, curve);
			}
		}

		/// <summary>
		/// An index outside 0..Count-1 is ignored rather than letting ArrayList throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void RemoveCurve(int position)
		{
			if(position >= 0 && position < _curves.Count)
				_curves.RemoveAt(position);
		}

		public void InsertAxis(int position, IXYChartPropertiesAxis axis)
		{
			// Mirrors InsertCurve: null or negative is ignored, and a position past the end
			// appends through AddAxis.
			if(axis != null && position >= 0)
			{
				if(position >= _axes.Count)
				{
					//append
					AddAxis(axis);
				}
				else
					_axes.Insert(position, axis);
			}
		}

		/// <summary>
		/// An out-of-range index does nothing.
		/// </summary>
		public void RemoveAxis(int position)
		{
			if(position >= 0 && position < _axes.Count)
				_axes.RemoveAt(position);
		}

        /// <summary>
        /// Exposed only through IXYChartPropertiesPacket2, so CopyTo copies it only when both sides
        /// implement that interface. It defaults to true.
        /// </summary>
        public bool GridBack
        {
            get { return _gridBack; }
            set { _gridBack = value; }
        }

#endregion

		/// <summary>
		/// IClone implementation
		/// </summary>
		public override object Clone()
		{
			// All state except the error table comes from CopyTo with onlyBackG false, so curves,
			// axes and the gradient are cloned, not shared.
			XYChartPropertiesPacket clone = new XYChartPropertiesPacket();
			CopyTo(this, clone);
			return clone;
		}

		#region Copy From
		/// <summary>
		/// Nothing happens if either side is null. With onlyBackG true, dest keeps its own curves
		/// and axes, but the name and every other setting are still overwritten. Works against the
		/// interfaces, so dest need not be this class.
		/// </summary>
		internal static void CopyTo(IXYChartPropertiesPacket source, IXYChartPropertiesPacket dest, bool onlyBackG = false)
		{
			if (source != null && dest != null)
			{
				// These casts are null for packets that only implement the older interface; the
				// null check on both of them near the end guards GridBack.
				IXYChartPropertiesPacket2 inSource42 = source as IXYChartPropertiesPacket2;
				IXYChartPropertiesPacket2 inDest42 = dest as IXYChartPropertiesPacket2;

				dest.PacketName = source.PacketName;
				if (!onlyBackG)
				{
					// source.Curves builds a fresh array on each access, including the one inside
					// the loop. Every entry is cloned through CloneInterface, so a null entry
					// throws NullReferenceException here.
					int len = source.Curves.Length;
					IXYChartPropertiesCurve[] curves = new IXYChartPropertiesCurve[len];
					for (int i = 0; i < len; i++)
					{
						curves[i] = source.Curves[i].CloneInterface();
					}
					// Assigning through the setter clears dest's old curves before adding the
					// clones.
					dest.Curves = curves;

					len = source.Axes.Length;
					IXYChartPropertiesAxis[] axes = new IXYChartPropertiesAxis[len];
					for (int i = 0; i < len; i++)
					{
						// Each axis is cloned the same way, so the two packets never share an axis
						// object.
						axes[i] = source.Axes[i].CloneInterface();
					}
					dest.Axes = axes;
				}
				
				dest.UpdateType = source.UpdateType;
				dest.VariableUpdate = source.VariableUpdate;
				dest.AutoUpdEnaVariable = source.AutoUpdEnaVariable;
				dest.BackgroundType = source.BackgroundType;
				// Style colors are assigned, not cloned, so source and dest refer to the same
				// color objects afterwards.
				dest.BackgroundStyleColor = source.BackgroundStyleColor;
				dest.BackgroundAlphaColor = source.BackgroundAlphaColor;
				dest.BackgroundStyleSecondColor = source.BackgroundStyleSecondColor;
				// The gradient is the only background object cloned here; null stays null.
				dest.BackgroundGradient = source.BackgroundGradient != null ? source.BackgroundGradient.CloneInterface() : null;
				dest.MainCursorType = source.MainCursorType;
				dest.MainCursorLine = source.MainCursorLine;
				dest.MainCursorStyleColor = source.MainCursorStyleColor;
				dest.MainCursorPosVariable = source.MainCursorPosVariable;
				dest.VariableElement = source.VariableElement;
				dest.BackgroundImageID = source.BackgroundImageID;
				dest.BackgroundUseImageTranspColor = source.BackgroundUseImageTranspColor;
				dest.BackgroundImageTranspColor = source.BackgroundImageTranspColor;
				dest.BackgroundImageStyle = source.BackgroundImageStyle;			
				dest.SecondCursorLine = source.SecondCursorLine;
				dest.SecondCursorStyleColor = source.SecondCursorStyleColor;
				dest.GridType = source.GridType;
				dest.GridStyleColor = source.GridStyleColor;
				dest.GridLine = source.GridLine;
				dest.ZeroType = source.ZeroType;
				dest.ZeroLineStyle = source.ZeroLineStyle;
				dest.ZeroLineWidth = source.ZeroLineWidth;
				dest.ZeroStyleColor = source.ZeroStyleColor;
				// NewPacket travels with the copy, overriding the false that the constructor set
				// on a fresh clone.
				dest.NewPacket = source.NewPacket;

				// When either side lacks IXYChartPropertiesPacket2, dest keeps its current
				// GridBack, which is true on a new instance of this class.
				if (inSource42 != null && inDest42 != null)
				{
				    inDest42.GridBack = inSource42.GridBack;
				}
			}
		}
		
		internal bool IsCurvePresent(string name)
		{
			// Works on the array copy from Curves and stops at the first match. An empty list
			// returns false.
			bool flag = false;			
			IXYChartPropertiesCurve[] curves = Curves;
			int len = curves.Length;
			for (int i = 0; i < len; i++)
			{
				// The true argument makes the comparison case-insensitive under the current
				// culture, so "Curve1" matches "CURVE1". String.Compare treats two nulls as equal,
				// so a null name matches a curve whose name is null.
				if (String.Compare(curves[i].CurveName, name, true) == 0)
				{
					flag = true;
					break;
				}
			}
			return flag;
		}
		
		internal bool IsAxisPresent(string name)
		{
			// Same case-insensitive scan as IsCurvePresent, but over axis names.
			bool flag = false;
			IXYChartPropertiesAxis[] axis = Axes;
			int len = axis.Length;
			for (int i = 0; i < len; i++)
			{
				if (String.Compare(axis[i].AxisName, name, true) == 0)
				{
					flag = true;
					break;
				}
			}
			return flag;
		}

		internal IXYChartPropertiesAxis GetAxisProperties(string name)
		{
			// Reads _axes directly instead of copying through Axes. It returns the first
			// case-insensitive match, or null when no axis has that name.
			IXYChartPropertiesAxis axisP = null;
			for (int i = 0; i < _axes.Count; i++)
			{
				if (String.Compare(((IXYChartPropertiesAxis) _axes[i]).AxisName, name, true) == 0)
				{
					axisP = (IXYChartPropertiesAxis) _axes[i];
					break;
				}
			}
			return axisP;
		}

		/// <summary>
		/// Sets the error for particular control
		/// </summary>
		internal void SetErrorPosition(EBgControlPosition controlPosition, bool isPresent)
		{
			// Updates only the first entry with that position. A position that is not among the
			// five entries leaves the table unchanged.
			for (int curIndex = 0; curIndex < s_error.Length; curIndex++)
			{
				if (s_error[curIndex].ctrlPosition == controlPosition)
				{
					// This writes through the array element itself. Copying the S_ERROR struct
					// into a local first would change only the copy.
					s_error[curIndex].isPresent = isPresent;
					break;
				}
			}
		}
		
		#endregion		

		#region PropertyList

		/// <summary>
		/// Creation of XYChart via PropertyList
		/// </summary>
		internal static XYChartPropertiesPacket CreateInstance()
		{
			// The name set here is the same value as the field initializer, so the result differs
			// from a plain constructor call only in being built through this factory.
			XYChartPropertiesPacket pkt = new XYChartPropertiesPacket();
			
			pkt.PacketName = "XYChart";
			
			return pkt;
		}

		#endregion

		//Variables
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("PacketName")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _packetName = "XYChart";
		[DefaultSerializationAttribute("UpdateType")]
		[StorageVersionAttribute("3.5.12.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		private EXYUpdateType _updateType;
		/// <summary>
		/// Untyped storage; the Curves getter casts each element back to IXYChartPropertiesCurve,
		/// so only such objects should go in.
		/// </summary>
		[DefaultSerializationAttribute("Curves")]
		[StorageVersionAttribute("3.5.12.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		private ArrayList _curves = new ArrayList();
		/// <summary>
		/// Axis counterpart of _curves, cast back by the Axes getter and by GetAxisProperties.
		/// </summary>
		[DefaultSerializationAttribute("Axes")]
		[StorageVersionAttribute("3.5.12.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		private ArrayList _axes = new ArrayList();
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("VariableUpdate")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _variableUpdate = string.Empty;
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("AutoUpdEnaVariable")]
		[StorageVersionAttribute("3.5.12.0")]
        private string _autoUpdEnaVariable = string.Empty;
		/// <summary>
		/// The starting value comes from Defaults rather than the enum's zero value.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("BackgroundType")]
		[StorageVersionAttribute("3.5.12.0")]
        private EXYBackgroundType _backgroundType = Defaults.BackgroundType;
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("BackgroundStyleColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
        private INamedStyleColor _backgroundStyleColor;
        /// <summary>
        /// Starts at 255, while the other numeric settings start at zero.
        /// </summary>
        [DefaultSerializationAttribute("BackgroundAlphaColor")]
		[StorageVersionAttribute("3.5.12.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		private int _backgroundAlphaColor = 255;
        [DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
        [DefaultSerializationAttribute("BackgroundStyleSecondColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _backgroundStyleSecondColor;
        /// <summary>
        /// The only background member that CopyTo clones rather than assigns.
        /// </summary>
        [DefaultSerializationAttribute("BackgroundGradient")]
        [StorageVersionAttribute("3.5.12.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
        [StorageDefaultValue(null)]
        private IXYGradientViewEx _gradientView;
        [DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("MainCursorType")]
		[StorageVersionAttribute("3.5.12.0")]
		private ECursorTypes _mainCursorType;
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("MainCursorLine")]
		[StorageVersionAttribute("3.5.12.0")]
		private EPenStyle _mainCursorLine;
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("MainCursorStyleColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _mainCursorStyleColor;
        [DefaultDuplicationAttribute(DuplicationMethod.Copy)]
        [DefaultSerializationAttribute("BackgroundUseImageTranspColor")]
		[StorageVersionAttribute("3.5.12.0")]
		private bool _backgroundUseImageTranspColor;
        [DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
        [DefaultSerializationAttribute("BackgroundImageTranspColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _backgroundImageTranspColor;
        [DefaultDuplicationAttribute(DuplicationMethod.Copy)]
        [DefaultSerializationAttribute("BackgroundImageStyle")]
		[StorageVersionAttribute("3.5.12.0")]
		private EXYBackgroundImageStyle _backgroundImageStyle;
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("SecondCursorLine")]
		[StorageVersionAttribute("3.5.12.0")]
		private EPenStyle _secondCursorLine;
        [DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("SecondCursorStyleColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _secondCursorStyleColor;
        [DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("GridType")]
		[StorageVersionAttribute("3.5.12.0")]
		private EGridTypes _gridType;
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("GridLine")]
		[StorageVersionAttribute("3.5.12.0")]
		private EPenStyle _gridLine;
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("GridStyleColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
        private INamedStyleColor _gridStyleColor;
        [DefaultDuplicationAttribute(DuplicationMethod.Copy)]
        [DefaultSerializationAttribute("ZeroType")]
        [StorageVersionAttribute("3.5.12.0")]
        private EZeroLineTypes _zeroType;
        [DefaultDuplicationAttribute(DuplicationMethod.Copy)]
        [DefaultSerializationAttribute("ZeroLineStyle")]
		[StorageVersionAttribute("3.5.12.0")]
		private EPenStyle _zeroLineStyle;
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ZeroLineWidth")]
		[StorageVersionAttribute("3.5.12.0")]
		private byte _zeroLineWidth;
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("ZeroStyleColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
        private INamedStyleColor _zeroStyleColor;
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("VariableElement")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _variableElement = string.Empty;
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("MainCursorPosVariable")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _mainCursorPosVariable = string.Empty;
		[DefaultDuplicationAttribute(DuplicationMethod.MakeNew)]
		[DefaultSerializationAttribute("BackgroundImageID")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _backgroundImageID = string.Empty;
		/// <summary>
		/// Carries a later storage version than the other fields, and its StorageDefaultValue of
		/// true matches the initializer.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("GridBack")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue(true)]
		private bool _gridBack = true;
        /// <summary>
        /// Not marked for serialization, unlike the fields above.
        /// </summary>
        private bool _newPacket;
        
        /// <summary>
        /// One entry per listed control position, all starting unflagged. Each instance owns its
        /// own array, and neither CopyTo nor Clone copies it.
        /// </summary>
        private S_ERROR[] s_error = new S_ERROR[]
                                  {
                                      new S_ERROR() { ctrlPosition = EBgControlPosition.Update, isPresent = false},
                                      new S_ERROR() { ctrlPosition = EBgControlPosition.Element, isPresent = false},
                                      new S_ERROR() { ctrlPosition = EBgControlPosition.ImageID,  isPresent = false},
                                      new S_ERROR() { ctrlPosition = EBgControlPosition.CursorVariable, isPresent = false},
                                      new S_ERROR() { ctrlPosition = EBgControlPosition.AutoUpdEnaVar, isPresent = false}
                                  };

        /// <summary>
        /// The entries are mutable fields of a struct, so updates must go through the array
        /// element, as SetErrorPosition does.
        /// </summary>
        private struct S_ERROR
        {
            public EBgControlPosition ctrlPosition;
            public bool isPresent;
        }
    }
}
