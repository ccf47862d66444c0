/*
 * Keeps the list of traced variables and the per-variable state used to plot them.
 * TraceVariableList wraps an untyped ArrayList, taking ITraceVariable on every add and casting
 * back on read, and can look a variable up by its Guid. TraceVariable combines plot style, min and
 * max warning settings, a Guid and handle, its own y-axis settings from
 * AxisSettings.CreateDefault, and two history buffers of time stamps and values. Those buffers are
 * exposed both as live lists and as copied object arrays, and nothing here keeps their two lengths
 * equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// <para>Object containing a group of TraceVariables.</para>
    /// </summary>
    [TypeGuid("{ADCDD50B-433C-4999-986A-B4C67E7333BE}")]
    [StorageVersion("3.3.0.0")]
    public class TraceVariableList : GenericObject2, ITraceVariableList2
    {
        #region Attributes
        /// <summary>
        /// Entries are read back by casting to ITraceVariable; ArrayList accepts duplicates and
        /// null, but IndexOf(Guid) dereferences each entry, so it needs every entry to be non-null.
        /// </summary>
        [DefaultSerializationAttribute("InnerList")]
        [DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.3.0.0")]
        protected ArrayList _innerList = new ArrayList();

        #endregion
	    #region Construction

		public TraceVariableList() : base()
        {
        }
		
		#endregion
        #region ITraceVariableList2 Members

        /// <summary>
        /// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from ArrayList.
        /// </summary>
        public ITraceVariable this[int nIndex]
        {
            get { return (ITraceVariable)_innerList[nIndex]; }
            set { _innerList[nIndex] = value; }
        }

        public void RemoveAt(int nIndex)
        {
            _innerList.RemoveAt(nIndex);
        }

        /// <summary>
        /// nIndex may equal Count, which appends; later entries shift up by one.
        /// </summary>
        public void Insert(int nIndex, ITraceVariable tv)
        {
            _innerList.Insert(nIndex, tv);
        }


        public int Count
        {
            get { return _innerList.Count; }
        }
        

        public void CopyTo(Array array, int nIndex)
        {
            _innerList.CopyTo(array, nIndex);
        }

        /// <summary>
        /// Removes only the first entry equal to tv and does nothing if none matches.
        /// </summary>
        public void Remove(ITraceVariable tv)
        {
            _innerList.Remove(tv);
        }

        /// <summary>
        /// Uses the same Equals-based search as IndexOf(ITraceVariable), not the Guid lookup.
        /// </summary>
        public bool Contains(ITraceVariable tv)
        {
            return IndexOf(tv) >= 0;
        }

        public void Clear()
        {
            _innerList.Clear();
        }

        public int IndexOf(ITraceVariable tv)
        {
            return _innerList.IndexOf(tv);
        }
        
        /// <summary>
        /// A linear scan that returns the first position whose guid matches, or -1; with entries a
        /// and b where only b has the Guid, the result is 1.
        /// </summary>
        public int IndexOf(Guid guid)
        {
            for (int nIdx = 0; nIdx < _innerList.Count; nIdx++)
            {
                if (((ITraceVariable)_innerList[nIdx]).guid == guid)
                {
                    return nIdx;
                }
            }
            return -1;
        }        

        /// <summary>
        /// Returns the new entry's index, which equals the count before the add.
        /// </summary>
        public int Add(ITraceVariable tv)
        {
            return _innerList.Add(tv);
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// A non-generic enumerator over the live list; adding or removing entries during
        /// enumeration makes ArrayList's enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        #endregion
    } // TraceVariableList

    /// <summary>
    /// This class represents a variable, which should be monitored by the tracing.
    /// </summary>
    [TypeGuid("{B6A18D24-A045-4a81-A2AC-7044C6F553C0}")]
    [StorageVersion("3.3.0.0")]
    public class TraceVariable : GenericObject2, ITraceVariable4, ITraceMgrVariable4
    {
        #region Attributes

        /// <summary>
        /// Starts true, matching the StorageDefaultValue(true) given for this later-added field.
        /// </summary>
        [DefaultSerializationAttribute("Enabled")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.5.12.0"), StorageDefaultValue(true)]
        private bool _bEnabled = true;
        
        /// <summary>
        /// Has no serialization attribute; tmiVariableInfo creates a TraceMgrInfo here on first
        /// read.
        /// </summary>
        private ITraceMgrInfo _tmiVariable = null;
        /// <summary>
        /// The htPlotLib getter recreates this table if it was set to null, so that getter never
        /// returns null.
        /// </summary>
        private Hashtable _htPlotLib = new Hashtable();
       
        [DefaultSerializationAttribute("VariableName")]
        [DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.3.0.0")]
        public string stVariableName { get; set;} = "";

        /// <summary>
        /// Colours are kept and exposed as ARGB ints, unlike AxisSettings, which converts to Color;
        /// the defaults are blue for the graph, red for max and black for min.
        /// </summary>
        private int _nGraphColor = Color.Blue.ToArgb();

        private string _stGraphName = "";

        private int _nGraphType = 1;

        private bool _bVisible = true;
        
        private float _fMaxWarningArea = 0.0F;

        private bool _bActivateMaxWarning = false;
             
        private int _nMaxColor = Color.Red.ToArgb();   
        
        private float _fMinWarningArea = 0.0F;

        private bool _bActivateMinWarning = false;
        
        private int _nMinColor = Color.Black.ToArgb();
                
        private int _nYAxis = 0;  
      
        /// <summary>
        /// Each instance gets a new random Guid; the Guid constructor replaces it, and
        /// TraceVariableList.IndexOf(Guid) matches on it.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
                
        /// <summary>
        /// Starts at -1; its nHandle property carries a duplication attribute but no serialization
        /// attribute.
        /// </summary>
        private int _nHandle = -1;

        // history buffers      
        private readonly List<ulong> _timeStampBuffer;
        /// <summary>
        /// Readonly, so the list objects are never replaced: the Times and Values setters clear and
        /// refill them in place, and references taken from TimeStampBuffer or ValueBuffer stay
        /// live.
        /// </summary>
        private readonly List<Object> _valueBuffer;

        /// <summary>
        /// Each variable owns its own y-axis defaults, created by
        /// AxisSettings.CreateDefault(false).
        /// </summary>
        private IAxisSettings m_yAxisSettings;
        
        #endregion
        #region Construction

        /// <summary>
        /// Creates the buffers and the axis settings; the Guid constructor chains here, so it gets
        /// them too.
        /// </summary>
        public TraceVariable() : base ()
        { 
            _timeStampBuffer = new List<ulong>();
            _valueBuffer = new List<Object>();
            m_yAxisSettings = AxisSettings.CreateDefault(false);
        }
            
        /// <summary>
        /// The field initializer has already made a random Guid by the time this body replaces it
        /// with gd.
        /// </summary>
        public TraceVariable(Guid gd) : this()
        {
            _guid = gd;
        }

        #endregion
        #region ITraceVariable2 Members

        [DefaultSerializationAttribute("PlotLib")]
        [DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.3.2.0"), StorageIgnorable]
        public Hashtable htPlotLib
        {
            get
            {
                if(null == _htPlotLib)
                {
                    _htPlotLib = new Hashtable();
                }

                return _htPlotLib;
            }
            set
            {
                _htPlotLib = value;
            }
        }

        /// <summary>
        /// Duplication is marked but serialization is not, unlike most properties here.
        /// </summary>
        [DefaultDuplicationAttribute(DuplicationMethod.Clone)] 
        public ITraceMgrInfo tmiVariableInfo
        {
            get
            {
                if(null == _tmiVariable)
                {
                    _tmiVariable = new TraceMgrInfo();
                }
                return _tmiVariable;
            }
            set
            {
                _tmiVariable = value;
            }
        }

        [DefaultSerializationAttribute("GraphColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.0.0")]
        public int nGraphColor
        {
            get { return _nGraphColor; }
            set { _nGraphColor = value; }
        }

        [DefaultSerializationAttribute("GraphName")]
        [DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.3.0.0")]
        public string stGraphName
        {
            get { return _stGraphName; }
            set { _stGraphName = value; }
        }

        [DefaultSerializationAttribute("GraphType")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.0.0")]
        public int nGraphType
        {
            get { return _nGraphType; }
            set { _nGraphType = value; }
        }
        
        [DefaultSerializationAttribute("Visible")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.2.0"), StorageIgnorable]        
        public bool bVisible
        {
            get { return _bVisible; }
            set { _bVisible = value; }
        }

        [DefaultSerializationAttribute("MaxWarningArea")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.0.0")]        
        public float fMaxWarningArea
        {
            get { return _fMaxWarningArea; }
            set { _fMaxWarningArea = value; }
        }

        [DefaultSerializationAttribute("ActivateMaxWarning")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.0.0")]        
        public bool bActivateMaxWarning
        {
            get { return _bActivateMaxWarning;  }
            set { _bActivateMaxWarning = value;  }
        }
        
        [DefaultSerializationAttribute("MaxColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)] 
        [StorageVersion("3.3.0.0")]        
        public int nMaxColor
        {
            get { return _nMaxColor; }
            set { _nMaxColor = value; }
        }
        
        [DefaultSerializationAttribute("MinWarningArea")]   
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.0.0")]
        public float fMinWarningArea
        {
            get { return _fMinWarningArea; }
            set { _fMinWarningArea = value; }
        }
        
        [DefaultSerializationAttribute("ActivateMinWarning")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.0.0")]        
        public bool bActivateMinWarning
        {
            get { return _bActivateMinWarning; }
            set { _bActivateMinWarning = value; }
        }

        [DefaultSerializationAttribute("MinColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.0.0")]        
        public int nMinColor
        {
            get { return _nMinColor; }
            set { _nMinColor = value; }
        }
        
        [DefaultSerializationAttribute("YAxis")]        
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.3.0.0")]
        public int nYAxis
        {
            get { return _nYAxis;  }
            set { _nYAxis = value; }
        }

        [DefaultSerializationAttribute("guid")]
        [DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.3.0.0")]
        public Guid guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        public int nHandle
        {
            get { return _nHandle; }
            set { _nHandle = value; }
        }
        
        public Object[] Times
        {
            get
            {
                // Boxes each ulong into a new array, so editing the returned array leaves the
                // buffer unchanged.
                Object[] times = new Object[_timeStampBuffer.Count];
                for(int i=0; i!=times.Length; ++i)
                {
                    times[i] = _timeStampBuffer[i];
                }
                return times;
            }
            set
            {
                // The buffer is cleared before any conversion, so a failing element leaves it
                // holding only the items before that element.
                _timeStampBuffer.Clear();
                foreach(Object obj in value)
                {
                    // Unboxing needs an exact boxed UInt64: a boxed int or long throws
                    // InvalidCastException.
                    _timeStampBuffer.Add((UInt64)obj);
                }
            }
        }

        public object[] Values
        {
            get 
            {
                // Copies the buffer, so the returned array is independent of later additions.
                return _valueBuffer.ToArray();
            }
            set
            {
               // Cleared first, so a null value then makes AddRange throw ArgumentNullException
               // and leaves the buffer empty; Values and Times are set independently, so their
               // lengths can differ.
               _valueBuffer.Clear();
               _valueBuffer.AddRange(value);
            }
        }
        
        /// <summary>
        /// Returns the live list, not a copy, so additions made through it go straight into the
        /// history that Times later copies.
        /// </summary>
        public List<ulong> TimeStampBuffer
        {
            get
            {
                return _timeStampBuffer;
            }
        }

        public List<Object> ValueBuffer
        {
            get { return _valueBuffer; }
        }

        /// <summary>
        /// Marked StorageIgnorable and Clone; the constructor fills it with defaults, but the
        /// setter accepts any value, including null.
        /// </summary>
        [DefaultSerializationAttribute("YAxisSettings")]
        [DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.4.3.0")]
        [StorageIgnorable]
        public IAxisSettings YAxisSettings
        {
            get { return m_yAxisSettings;  }
            set { m_yAxisSettings = value; }
        }

        public bool Enabled
        {
            get { return _bEnabled;  }
            set { _bEnabled = value; }
        }

        #endregion

    }// TraceVariable

}// namespace TraceObject
