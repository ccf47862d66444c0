/*
 * Models the connection points of a box in the NWL editor and the groups that hold them. Each pin
 * keeps its name, type, hint, direction, index and attribute flags, plus the name cell and
 * connector cell that draw it. Input pins also carry the box tree that feeds them, and output pins
 * carry the operand they write. A pin group owns an ordered list of pins, filters it by direction,
 * and derives layout sizes and bounding boxes from the pins' cells. Named groups can collapse to
 * zero size and raise an event on each toggle, while the primary group is always expanded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Represents a pin of some kind
    /// </summary>
    internal abstract class AbstractPin
    {
        /// <summary>
        /// Type and hint start empty, so a pin built from a name alone returns empty strings rather
        /// than null for them.
        /// </summary>
        private string _stName = string.Empty;
        private string _stType = string.Empty;
        private string _stHint = string.Empty;

        /// <summary>
        /// True for InputPin and false for OutputPin; PinComparer combines it with the name to tell
        /// pins apart.
        /// </summary>
        private bool _bInput;

        /// <summary>
        /// Set only by the full constructors of the derived pins; the name-only constructors leave
        /// it at zero.
        /// </summary>
        private int _nIndex;
        /// <summary>
        /// Defines whether pin has certain attributes (see PinAttribute)
        /// </summary>
        private PinAttribute _pinAttribute;

        /// <summary>
        /// Layout cells are assigned after construction; the group width and bounding-box members
        /// skip pins whose cell is still null.
        /// </summary>
        private AbstractNWLTextCell _nameCell;
        private NWLBoxConnectorCell _connectorCell;

        /// <summary>
        /// Indicates whether this pin holds and outgoing or incoming value
        /// </summary>
        public bool Input
        {
            get { return _bInput; }
            protected set { _bInput = value; }
        }

        /// <summary>
        /// Represents the pins name
        /// </summary>
        public string Name
        {
            get { return _stName; }
            protected set { _stName = value; }
        }

        /// <summary>
        /// Represents the pins type
        /// </summary>
        public string Type
        {
            get { return this._stType; }
            set { this._stType = value; }
        }

        /// <summary>
        /// Represents the pin's hint
        /// </summary>
        public string Hint
        {
            get { return _stHint; }
            protected set { _stHint = value; }
        }

        /// <summary>
        /// Bit flags; En, Eno and MainOutputPin each test a single bit with a bitwise AND, so a pin
        /// can carry several at once.
        /// </summary>
        public PinAttribute PinAttribute
        {
            get { return _pinAttribute; }
            set { _pinAttribute = value; }
        }

        public AbstractNWLTextCell NameCell
        {
            get { return _nameCell; }
            set { _nameCell = value; }
        }

        /// <summary>
        /// Returns the connector cell with which this pin corresponds
        /// </summary>
        public NWLBoxConnectorCell ConnectorCell
        {
            get { return _connectorCell; }
            set { _connectorCell = value; }
        }

        public int Index
        { 
            get { return _nIndex; }
            protected set { _nIndex = value;  }
        }
    }

    /// <summary>
    /// Represents an input pin
    /// </summary>
    internal class InputPin : AbstractPin
    {
        private PELTELOR.ElreVia.Safety.NWLObject.IBoxTree _ibtInput;
        private PELTELOR.ElreVia.Safety.NWLObject.IFlags2 _inputPinFlags;

        /// <summary>
        /// Name-only form marks the pin as input and leaves type, hint, index, tree and flags
        /// unset.
        /// </summary>
        public InputPin(string stName)
        {
            this.Name = stName;
            this.Input = true;
        }

        public InputPin(string stName, string stType, string stHint, int nIndex,
           PELTELOR.ElreVia.Safety.NWLObject.IBoxTree ibtInput, PELTELOR.ElreVia.Safety.NWLObject.IFlags2 inputPinFlags)
            : this(stName)
        {
            this.Type = stType;
            this.Hint = stHint;
            this._ibtInput = ibtInput;
            Index = nIndex;
            this._inputPinFlags = inputPinFlags;
        }

        public PELTELOR.ElreVia.Safety.NWLObject.IFlags2 InputFlag
        {
            get { return _inputPinFlags; }
        }

        public PELTELOR.ElreVia.Safety.NWLObject.IBoxTree InputTree
        {
            get { return this._ibtInput; }
        }

        public bool En
        {
            get { return ((this.PinAttribute & PinAttribute.EN) > 0); } 
        }

        /// <summary>
        /// True only when the feeding tree is a demultiplexer whose own Input is null; any other
        /// tree kind, or a null InputTree, gives false.
        /// </summary>
        public bool ConnectedToBranch
        {
            get { return this.InputTree is PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeDemux && ((this.InputTree as PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeDemux).Input == null); }
        }
    }

    /// <summary>
    /// Represents an output pin
    /// </summary>
    internal class OutputPin : AbstractPin
    {
        private PELTELOR.ElreVia.Safety.NWLObject.IOperand _iopOutput;
        private PELTELOR.ElreVia.Controls.Controls.GfxCell _cellOutput;

        /// <summary>
        /// Name-only form marks the pin as output and leaves type, hint, index and operand unset.
        /// </summary>
        public OutputPin(string stName)
        {
            this.Name = stName;
            this.Input = false;
        }

        public OutputPin(string stName, string stType, string stHint, int nIndex, PELTELOR.ElreVia.Safety.NWLObject.IOperand iopOutput)
            : this(stName)
        {
            this.Type = stType;
            this.Hint = stHint;
            this._iopOutput = iopOutput;
            Index = nIndex;
        }

        public PELTELOR.ElreVia.Safety.NWLObject.IOperand OutputOperand
        {
            get { return _iopOutput; }
        }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell OutputCell
        {
            get { return _cellOutput; }
            set { _cellOutput = value; }
        }

        /// <summary>
        /// A set Main bit on any output pin makes NamedPinGroup.CollapseEnabled false.
        /// </summary>
        public bool MainOutputPin
        {
            get { return ((this.PinAttribute & PinAttribute.Main) > 0); }
        }

        public bool Eno
        {
            get { return ((this.PinAttribute & PinAttribute.ENO) > 0); }
        }
    }

    /// <summary>
    /// Implements a comparer for AbstractPin instances independent of their kind
    /// </summary>
    internal class PinComparer : IEqualityComparer<AbstractPin>
    { 
        #region IEqualityComparer<AbstractPin> Members

        /// <summary>
        /// Pins match when their names are equal ignoring case and both face the same direction, so
        /// an input named EN and an output named EN are different pins.
        /// </summary>
        public bool Equals(AbstractPin x, AbstractPin y)
        {
            return x.Name.Equals(y.Name, StringComparison.OrdinalIgnoreCase) &&
                   x.Input == y.Input;
        }

        public int GetHashCode(AbstractPin obj)
        {
            // Hashes the name case-insensitively and XORs in the direction, so it agrees with
            // Equals: names that differ only in case hash alike.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name) ^ obj.Input.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Represents a pin group containing a certain amount of pins
    /// </summary>
    internal abstract class AbstractPinGroup : IPinGroup
    {
        #region IPinGroup Members

        public abstract string Name { get;}

        public long IdBox
        {
            get { return _lIdBox; }
            set { _lIdBox = value; }
        }

        /// <summary>
        /// Insertion order is kept; the indexer and the filtered arrays follow it, so OutputPins[0]
        /// is the first output pin added.
        /// </summary>
        private PELTELOR.ElreVia.Utilities.LList<AbstractPin> _pins = new PELTELOR.ElreVia.Utilities.LList<AbstractPin>();
        private long _lIdBox;

        /// <summary>
        /// No duplicate check is made; if the name is already present, both pins stay in the list
        /// and name lookups find the earlier one.
        /// </summary>
        public void AddPin(AbstractPin pin)
        {
            this._pins.Add(pin);
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public AbstractPin[] AllPins
        {
            // Each access builds a new array, so changing it does not affect the group, and
            // calling it inside a loop copies the list every time.
            get { return _pins.ToArray(); }
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public InputPin[] InputPins
        {
            get { return _pins.OfType<InputPin>().ToArray(); }
        }
     
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public OutputPin[] OutputPins
        {
            get { return _pins.OfType<OutputPin>().ToArray(); }
        }

        /// <summary>
        /// Matches by name alone, ignoring case and direction, unlike the overload that takes a
        /// pin.
        /// </summary>
        public bool HasPin(string stName)
        {
            AbstractPin pin = _pins.FirstOrDefault(p => p.Name.Equals(stName, StringComparison.OrdinalIgnoreCase));
            return pin != null;
        }
      
        public bool HasPin(AbstractPin pin)
        {
            // Uses PinComparer, so a different instance with the same name and direction counts as
            // present.
            return _pins.Contains(pin, new PinComparer());
        }

        public virtual int TotalHeight
        {
            // Rows needed when inputs and outputs share rows: 3 inputs and 1 output give 3.
            get { return Math.Max(this.InputPins.Length, this.OutputPins.Length); }
        }

        public virtual int TotalWidth
        {
            get
            {
                // Width in characters is the longest input name plus the longest output name. For
                // example, inputs IN1 and ENABLE with output Q give 6 + 1 = 7, and a side with no
                // pins adds 0.
                int nInMaxLength = 0;
                int nOutMaxLength = 0;
                if (this.InputPins.Any())
                    nInMaxLength = this.InputPins.Max(pin => pin.Name.Length);

                if (this.OutputPins.Any())
                    nOutMaxLength = this.OutputPins.Max(pin => pin.Name.Length);

                return nInMaxLength + nOutMaxLength;
            }
        }

        public int InputNameCellsWidth
        {
            get 
            {
                if (this.InputPins.Any(pin => pin.NameCell != null))
                {
                    // Takes the largest width among pins that have a name cell; appending 0 before
                    // the final Max keeps the result at least 0, so widths 40 and 55 give 55 and a
                    // single negative width gives 0.
                    return new int[] { 
                        this.InputPins.Where(pin => pin.NameCell != null).
                        Select(pin => pin.NameCell.Width).Max() }.Concat(new int[] { 0 }).Max();                   
                }
                else
                    return 0;
            }
        }

        public int OutputNameCellsWidth
        {
            get
            {
                if (this.OutputPins.Any(pin => pin.NameCell != null))
                {
                    return new int[] { 
                        this.OutputPins.Where(pin => pin.NameCell != null).
                        Select(pin => pin.NameCell.Width).Max() }.Concat(new int[] { 0 }).Max();  
                }
                else
                    return 0;
            }
        }

        public int OutputItemsCellsWidth
        {
            get
            {
                // Unlike the name-cell widths, this result is not floored at 0.
                if (this.OutputPins.Any(pin => pin.OutputCell != null))
                    return this.OutputPins.Where(pin => pin.OutputCell != null).Max(pin => pin.OutputCell.Width);                
                else
                    return 0;
            }
        }

        public virtual Rectangle BoundingBoxNames
        {
            get 
            {
                // Seeding the union with the first cell's bounds rather than Rectangle.Empty keeps
                // the origin out of the result, because Rectangle.Union would otherwise stretch to
                // include (0,0). With no name cells, the result is an all-zero rectangle.
                Rectangle rtLabelsBbox = 
                    this._pins.Where(pin => pin.NameCell != null).Select(pin => pin.NameCell.Bounds).FirstOrDefault();

                return this._pins.Where(pin => pin.NameCell != null).Select(pin => pin.NameCell.Bounds).
                    Aggregate(rtLabelsBbox, (a, b) => Rectangle.Union(a, b));
            }
        }
     
        public AbstractPin GetPin(string stPinName)
        {
            // Returns the first pin whose name matches ignoring case, input or output, or null if
            // none does.
            var pin = this._pins.FirstOrDefault(p => p.Name.Equals(stPinName, StringComparison.OrdinalIgnoreCase));          
            return pin;
        }

        public bool RemovePin(AbstractPin pin)
        {
            bool bResult = this._pins.Remove(pin);
            return bResult;
        }

        public bool RemovePin(string stPinName)
        {
            // Removes only the first match, so if an input and an output share the name, the one
            // added earlier is removed.
            AbstractPin pinToRemove = this.GetPin(stPinName);
            if (pinToRemove != null)
                return this.RemovePin(pinToRemove);

            return false;
        }
      
        /// <summary>
        /// Indexes the whole list in insertion order across both directions.
        /// </summary>
        public AbstractPin this[int i]
        {
            get { return _pins[i]; }
        }

        #endregion

        /// <summary>
        /// Drops any pin of the same name from the target before adding, so the target holds this
        /// pin instead of a duplicate.
        /// </summary>
        public void Move(AbstractPin pin, IPinGroup toGroup)
        {
            this.RemovePin(pin);
            toGroup.RemovePin(pin.Name);
            toGroup.AddPin(pin);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _pins.GetEnumerator();
        }

        public abstract GroupState State { get; }

        /// <summary>
        /// With bDeleteInToGroup false, the target keeps any pin of the same name and ends up
        /// holding both.
        /// </summary>
        public void Move(AbstractPin pin, IPinGroup toGroup, bool bDeleteInToGroup)
        {
            this.RemovePin(pin);
            if (bDeleteInToGroup)
            {
                toGroup.RemovePin(pin.Name);
            }
            toGroup.AddPin(pin);
        }

        public abstract Rectangle BoundingBoxOverall
        {
            get;
        }
    }


  

    /// <summary>
    /// Only for non-groupable pins
    /// </summary>
    internal class PrimaryPinGroup : AbstractPinGroup
    {      
        public PrimaryPinGroup(long lIdBox)
        {
            this.IdBox = lIdBox;
        }

        public override Rectangle BoundingBoxOverall
        {
            get
            {
                // The extent comes only from the pins' name cells, since this group has no group
                // cell.
                return this.BoundingBoxNames;
            }
        }


        public override string Name
        {
            get
            {
                return string.Empty;
            }
        }

        public override GroupState State
        {
            get
            {               
                // Never collapses, so layout always counts all of its pins.
                return GroupState.Expanded;
            }
        }
    }

  

    /// <summary>
    /// Implements a concrete pin group with a name
    /// </summary>
    internal class NamedPinGroup : AbstractPinGroup, ICollapsiblePinGroup
    {
        /// <summary>
        /// Changed only by ToggleState and SetState; a collapsed state zeroes the group's height
        /// and width.
        /// </summary>
        private GroupState _state;
        private NWLPinGroupCell _pinGroupCell;
        private string _stName;

        public NamedPinGroup(string stName, long lIdBox)
        {
            this._stName = stName;
            this.IdBox = lIdBox;
        }

        public NWLPinGroupCell PinGroupCell
        {
            get { return _pinGroupCell; }
            set { _pinGroupCell = value; }
        }

        public override int TotalHeight
        {
            // A collapsed group takes no rows or width, whatever pins it holds.
            get { return (_state == GroupState.Collapsed) ? 0 : base.TotalHeight; }
        }

        public override int TotalWidth
        {
            get { return (_state == GroupState.Collapsed) ? 0 : base.TotalWidth; }
        }

        public override GroupState State
        {
            get { return _state; }
        }

        public override Rectangle BoundingBoxNames
        {
            get
            {
                // When collapsed, only the group name cell's bounds count.
                if (_state == GroupState.Collapsed)
                    return this._pinGroupCell.GroupNameTextCell.Bounds;
                else
                {
                    // When expanded, the union of the pin names is widened to cover the group name
                    // cell, if there is one.
                    Rectangle rtBbox = base.BoundingBoxNames;                  
                    if (_pinGroupCell != null && _pinGroupCell.GroupNameTextCell != null)
                        rtBbox = Rectangle.Union(rtBbox, _pinGroupCell.GroupNameTextCell.Bounds);
                    
                    return rtBbox;
                }
            }
        }

        public override Rectangle BoundingBoxOverall
        {
            get 
            {
                if(_pinGroupCell != null)
                    return _pinGroupCell.Bounds;

                return System.Drawing.Rectangle.Empty;
            }
        }

        public override string Name
        {
            get { return _stName; }
        }

        /// <summary>
        /// A collapsed group always expands, but an expanded one collapses only when no output pin
        /// is the main one. StateToggled fires on every call with the resulting state, even when a
        /// main output pin kept the state unchanged.
        /// </summary>
        public void ToggleState()
        {
            if (_state == GroupState.Collapsed)
                _state = GroupState.Expanded;
            else
            {
                if (CollapseEnabled)
                {
                    _state = GroupState.Collapsed;
                }
            }
            this.OnStateToggled(new BoxPinGroupEventArgs(this.IdBox, this._stName, this._state));
        }

        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event EventHandler<BoxPinGroupEventArgs> StateToggled;

        protected virtual void OnStateToggled(BoxPinGroupEventArgs e)
        {
            if (StateToggled != null)
                StateToggled(this, e);
        }

        public bool CollapseEnabled
        {
            get { return !this.OutputPins.Any(pin => pin.MainOutputPin); }
        }

        /// <summary>
        /// Sets the state without raising StateToggled and without checking CollapseEnabled.
        /// </summary>
        public void SetState(GroupState state)
        {
            this._state = state;
        }
    }
}
