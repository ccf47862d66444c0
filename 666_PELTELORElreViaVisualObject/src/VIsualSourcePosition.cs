using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
  /// <summary>
  /// Specification of symbol source position.
  /// </summary>
  [TypeGuid("{9396B9A4-7FBE-41C6-A8AA-ACA7F0FDC04F}")]
  public class VisualSourcePosition : IVisualSourcePosition14, ICloneable
  {
    #region constant definitions
    /// <summary>
    /// Layout of Position as bit fields: bits 44-47 general settings, bits 36-43 general position,
    /// bits 20-35 element number, bits 0-19 position details. Fields overlap where the position
    /// kinds differ.
    /// </summary>
    internal abstract class Constants
    {
      /// <summary>
      /// Element number occupies bits 20 to 35, 16 bits, stored as a short. Example: element 5
      /// gives 5 &lt;&lt; 20 = 0x500000.
      /// </summary>
      public const long ElementNumberMask =  0xFFFF00000; // mask for the element number detail

      #region General settings
      public abstract class GeneralSettings
      {
        /// <summary>
        /// Only one general setting can be active at a time because setting one clears the whole
        /// nibble.
        /// </summary>
        public const long Mask    =   0xF00000000000; // mask for all general settings
        public const long Compile =   0x100000000000; // compile position
        public const long Settings =  0x200000000000; // settings position
      }
      #endregion

      #region General position
      public abstract class GeneralPosition
      {
        /// <summary>
        /// General positions are compared as whole values under this mask, not as independent
        /// flags.
        /// </summary>
        public const long Mask                        =    0xFF000000000; // mask for all general position
        public const long VisualizationInput            =  0x1000000000; // visualization input
        public const long ElementInput                  =  0x2000000000; // input of a popup window (text- or numberpopup)
        public const long VisualizationAnyGeneratedMethod =0x3000000000; // init or update method
        public const long ElementName                 =    0x5000000000; // the position specifies only the element name (e.g. in CfgListElement interface)
        public const long Element                     =    0x6000000000; // element reference
        public const long HotkeyInput                   =  0x7000000000; // hotkeys
        public const long VisuInstantiation             =  0x8000000000; // visualization instantiation
        public const long VisuManagerGeneral            =  0x9000000000; // visualization manager
        public const long VisuMangerTextlist            =  0xA000000000; // firtual textlist object for visualization manager
        public const long VisuBackground                =  0xB000000000; // visualization background
        public const long VisualizationInputDeclaration =  0xD000000000; // visualization input declaration
        public const long HierarchicalProperty          =  0xE000000000; // hierarchical property
        public const long VisuClient                    =  0xF000000000; // the position points to the visualization client (included in a visualization profile an ununsed client configurations)
        public const long VisuManagerAdvanced            = 0x10000000000; // position to values that are defined in the visualization manager and will be evaluated at runtime
        public const long VisualizationProfileToUpdate  =  0x20000000000; // position to update visualization profile id's (number of (re)opened visualization will be reported as position)
        public const long NextFree                      =  0x30000000000; // The next free general position
      }
      #endregion

      #region Position details
      public abstract class PositionDetails
      {
        /// <summary>
        /// Bits 0-15 hold a position or id, bits 16-19 the detail flags.
        /// </summary>
        public const long Mask                       =     0xFFFFF;    // mask for all position details
        /// <summary>
        /// Several named flags share the same value; they are told apart only by the general
        /// position that is set.
        /// </summary>
        public const long Flags                      =     0xF << 16;  // mask for all position detail flags
        public const long PositionMask               =     0xFFFF;     // mask for position or id without flags
        public const long TypeNode                   =     1 << 16;    // type node
        public const long Hotkey_Key                 =     1 << 16;    // hotkey type: key
        public const long Hotkey_Action              =     2 << 16;    // hotkey type: action
        public const long Textlist_Font              =     1 << 16;    // position to textlist font
        public const long Textlist_Size              =     2 << 16;    // position to textlist size
        public const long VisuBackground_Color       =     1 << 16;    // position to visu background color
        public const long VisuBackground_Image       =     2 << 16;    // position to visu background image
        /// <summary>
        /// These two flags lie in bits 18 and 19, inside Flags, so SetPositionDetail with another
        /// value clears them.
        /// </summary>
        public const long ElementSpecificPosition    =         1 << 18;    // position to element specific texts
        public const long AdditionalElementPosition  =         1 << 19; // additional element position for specific properties
        #region ConfiguredInput
        /// <summary>
        /// Bit 17 marks a configured input; event in bits 12-15, action in bits 6-11, data in bits
        /// 0-5. Example: event 2, action 3, data 4 gives 0x20000 | 0x2000 | 0xC0 | 0x4 = 0x220C4.
        /// </summary>
        public abstract class ConfiguredInput
        {
          public const long InputPosition                =      1 << 17;
          public const long EventMask                    =      0x0F << 12; // mask for the event number specified in the visualization manager
          public const long ActionMask                   =      0x3F << 6;  // mask for the action number specified in the visualization manager
          public const long ActionDataMask               =      0x3F;       // mask for the data specified in the visualization manager
        }
        #endregion
        /// <summary>
        /// The type node id occupies bits 4-15, overlapping column bits 8-15, so a position uses
        /// either node id or column and row.
        /// </summary>
        public const long TypeNodeMask               =     0x0FFF << 4;  // mask for the node id in the type tree
        public const long ColumnMask                 =     0xFF << 8;  // mask for the column index in the type tree
        public const long RowMask                    =     0xFF;         // mask for the row index in the type tree
        /// <summary>
        /// Sub-value flags share bits 0-3 with the row and the low node id bits.
        /// </summary>
        public const long TypeNodeMask_SubValue      =     0xF;          // mask for the type node for subvalue positioning
        public const long ConversionValue            =     1;            // display value of conversion instead of folder name
        public const long SubValue                   =     1;            // subvalue position
      }
      #endregion
      #region Input position
      public abstract class InputPosition
      {
        public const long Mask =                           0xFFFFFFFFF; // mask for input position
        /// <summary>
        /// The input line lives in bits 16-35, so it overlaps the element number and the detail
        /// flags.
        /// </summary>
        public const long LineMask =                       0xFFFFF0000; // mask for line in visualization input  
        public const long HierarchicalPropertyNodeMask =   0xFFFF;
        public const long HierarchicalPropertyColumnMask = 0xFF << 16;
      }
      #endregion
    }
    #endregion

    /// <summary>
    /// Initialization using the passed position.
    /// </summary>
    /// <param name="lSetValue">The position value to be used.</param>
    public VisualSourcePosition(long lSetValue)
    {
      Position = lSetValue;
    }

    /// <summary>
    /// Default constructor of a source position.
    /// </summary>
    public VisualSourcePosition()
    {
    }

    /// <summary>
    /// Creates a position that specifies a compile error or warning.
    /// </summary>
    public static VisualSourcePosition GetCompilePositionForElement(VisualElemIndexOrID elemIndexOrID)
    {
      // Element indexes outside the short range are clamped, because the field holds only 16 bits.
      short sElemNr;
      if(elemIndexOrID._iElemIndexOrID < short.MinValue)
      {
        sElemNr = short.MinValue;
      }
      else if(elemIndexOrID._iElemIndexOrID > short.MaxValue)
      {
        sElemNr = short.MaxValue;
      }
      else
      {
        sElemNr = (short)elemIndexOrID._iElemIndexOrID;
      }
      
      // CompilePosition is set first; ElementNumber then switches the general position to Element
      // when no element reference is set yet.
      return new VisualSourcePosition() 
      {
        CompilePosition = true, 
        ElementNumber = sElemNr
      };
    }

    /// <summary>
    /// Creates a position that specifies a compile error or warning on a input line.
    /// </summary>
    /// <param name="iLine">The input line of the error or warning (line search)</param>
    /// <returns>A new visual source position that points to a line in a visualization input.</returns>
    public static VisualSourcePosition GetCompilePositionForInputLine(int iLine)
    {
      // VisuInputLine sets VisuInputdefinition itself as well, so the order here does not matter.
      return new VisualSourcePosition()
      {
        CompilePosition = true, 
        VisuInputdefinition = true,
        VisuInputLine = iLine
      };
    }

    /// <summary>
    /// Creates a position that specifies a compile error or warning on a input line.
    /// </summary>
    public static VisualSourcePosition GetCompilePositionVisualProfileToUpdate()
    {
      return new VisualSourcePosition()
      {
        CompilePosition = true,
        VisualizationProfileToUpdate = true,
      };
    }

    /// <summary>
    /// Retrieves starting position and mask of the bit field used to determine if the hotkeys position is set.
    /// </summary>
    /// <param name="lStart">Will receive the starting position of the bit field</param>
    /// <param name="lMask">Will receive the mask used to determine whether the hotkeys position is set</param>
    public static void GetHotkeysRange(out long lStart, out long lMask)
    {
      // The start is the HotkeyInput general value and the mask is the element-number mask;
      // callers build a range from them.
      lStart = Constants.GeneralPosition.HotkeyInput;
      lMask = Constants.ElementNumberMask;
    }

    /// <summary>
    /// Retrieves starting position and mask of the bit field used to determine if the visu instantiation position is set.
    /// </summary>
    /// <param name="lStart">Will receive the starting position of the bit field</param>
    /// <param name="lMask">Will receive the mask used to determine whether the visu instantiation position is set</param>
    public static void GetVisuInstantiationRange(out long lStart, out long lMask)
    {
      lStart = Constants.GeneralPosition.VisuInstantiation;
      lMask = Constants.ElementNumberMask;
    }
    
    #region Public interface
    #region IVisualSourcePosition Members
    /// <summary>
    /// Gets/Sets the position value.
    /// </summary>
    public long Position
    {
      get;
      set;
    }

    #region Compile
    /// <summary>
    /// Gets/Sets the pragma for a compile position.
    /// </summary>
    /// <combine cref="IVisualSourcePosition.SetCompilePosition"/>
    public bool CompilePosition
    {
      // A setting counts as set only when all of its bits are present.
      get { return IsGeneralSettingSet(Constants.GeneralSettings.Compile); }
      set { SetGeneralSetting(Constants.GeneralSettings.Compile, value); }
    }

    /// <summary>
    /// Sets the pragma for a compile position.
    /// </summary>
    /// <param name="bValue"> <see langword="true"/> to set the pragma, 
    ///                       <see langword="false"/> otherwise</param>
    public void SetCompilePosition(bool bValue)
    {
      CompilePosition = bValue;
    }

    #endregion // Compile

    #region Settings
    /// <summary>
    /// Gets/Sets the pragma for a settings position.
    /// </summary>
    /// <combine cref="IVisualSourcePosition.SetSettingsPosition"/>
    public bool SettingsPosition
    {
      get { return IsGeneralSettingSet(Constants.GeneralSettings.Settings); }
      set { SetGeneralSetting(Constants.GeneralSettings.Settings, value); }
    }
    #endregion // Settings

    #region Init/Update
    /// <summary>
    /// Gets/specifies whether the pragma signals a position in the generated init method.
    /// </summary>
    [Obsolete("This property is obsolete and should not be used anymore because it does not provide any information that is relevant for the user. For that reason there is no replacement.")]
    public bool VisuInitMethod
    {
      get { return AnyGeneratedMethod; }
    }
    /// <summary>
    /// Gets/specifies whether the pragma signals a position in the generated init method.
    /// </summary>
    [Obsolete("This property is obsolete and should not be used anymore because it does not provide any information that is relevant for the user. For that reason there is no replacement.")]
    public bool VisuUpdateMethod
    {
      get { return AnyGeneratedMethod; }
    }
    /// <summary>
    /// Gets/specifies whether the position pragma signals a certain position in the generated init or update method.
    /// </summary>
    internal bool AnyGeneratedMethod
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisualizationAnyGeneratedMethod); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisualizationAnyGeneratedMethod, value); }
    }
    #endregion // Init/Update

    #region Input
    /// <summary>
    /// Gets/specifies whether the pragma signals a position in the visualization input.
    /// </summary>
    /// <combine cref="IVisualSourcePosition.SetVisuInputdefinition"/>
    public bool VisuInputdefinition
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisualizationInput); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisualizationInput, value); }
    }

    /// <summary>
    /// Gets/specifies whether the pragma signals a position in a declaration of the visualization input.
    /// </summary>
    public bool VisuInputDeclaration
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisualizationInputDeclaration); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisualizationInputDeclaration, value); }
    }
    
    /// <summary>
    /// Gets/specifies whether the subposition of the pragma signals a position in the hotkey input.
    /// </summary>
    public bool HotkeyPosition
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.HotkeyInput); }
      set { SetGeneralPosition(Constants.GeneralPosition.HotkeyInput, value); }
    }

    /// <summary>
    /// Gets/Sets whether this is a visu instantiation position.
    /// </summary>
    public bool IsInstantiationPosition
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisuInstantiation); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisuInstantiation, value); }
    }

    /// <summary>
    /// Gets/specifies whether the position pragma signals a certain position in the hotkey input.
    /// </summary>
    public bool IsHotkeyKeyPosition
    {
      // The flag is checked only under the hotkey general position, since the same bits mean
      // something else elsewhere.
      get { return HotkeyPosition && IsPositionDetailSet(Constants.PositionDetails.Hotkey_Key); }
      set
      {
        // Ignored unless the hotkey general position is set, so set HotkeyPosition first.
        if (HotkeyPosition)
        {
          if (value)
          {
            SetPositionDetail(Constants.PositionDetails.Hotkey_Key);
          }
          else
          {
            // Clearing writes zero to all four flag bits, not just the hotkey key bit.
            SetPositionDetail(0);
          }
        }
      }
    }

    /// <summary>
    /// Gets/specifies whether the position pragma signals a certain position in the hotkey action.
    /// </summary>
    public bool IsHotkeyActionPosition
    {
      get { return HotkeyPosition && IsPositionDetailSet(Constants.PositionDetails.Hotkey_Action); }
      set
      {
        if (HotkeyPosition)
        {
          if (value)
          {
            SetPositionDetail(Constants.PositionDetails.Hotkey_Action);
          }
          else
          {
            SetPositionDetail(0);
          }
        }
      }
    }

    #endregion // Input

    #region Visu manager textlist
    /// <summary>
    /// Determines whether the pragma signals a position in the Visu manager general settings.
    /// </summary>
    public bool IsVisuManagerGeneralPosition
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisuManagerGeneral); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisuManagerGeneral, value); }
    }

    /// <summary>
    /// Gets or sets the positon in the visu manager general settings.
    /// </summary>
    public ushort VisuManagerGeneralPosition
    {
      get { return (ushort) (Position & Constants.InputPosition.HierarchicalPropertyNodeMask); }
      set
      {
        // Replaces bits 0-15 only; the flags and higher fields stay.
        Position = (Position & ~Constants.InputPosition.HierarchicalPropertyNodeMask) | value;
      }
    }

    /// <summary>
    /// Determines whether the pragma signals a sub value position.
    /// </summary>
    public bool IsSubValueConversion
    {
      get { return IsSubValueDetailSet(Constants.PositionDetails.ConversionValue); }
      set
      {
        if (value)
        {
          SetSubValueDetail(Constants.PositionDetails.ConversionValue);
        }
        else
        {
          SetSubValueDetail(0);
        }
      }
    }

    /// <summary>
    /// Determines whether the pragma signals a position in a Visu manager textlist
    /// that is used for normal textlist configurations or for use as font or size data source.
    /// </summary>
    public bool VisuManagerTextlistPosition
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisuMangerTextlist); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisuMangerTextlist, value); }
    }

    /// <summary>
    /// Gets/Sets whether the position has been set for use as font data source in a Visu manager textlist.
    /// </summary>
    public bool IsTextlistFontPosition
    {
      get
      {
        return VisuManagerTextlistPosition && IsPositionDetailSet(Constants.PositionDetails.Textlist_Font); 
      }
      set
      {
        if (VisuManagerTextlistPosition)
        {
          if (value)
          {
            SetPositionDetail(Constants.PositionDetails.Textlist_Font);
          }
          else
          {
            SetPositionDetail(0);
          }
        }
      }
    }

    /// <summary>
    /// Gets/Sets whther the position has been set for use as size data source in a Visu manager textlist.
    /// </summary>
    public bool IsTextlistSizePosition
    {
      get
      {
        return VisuManagerTextlistPosition && IsPositionDetailSet(Constants.PositionDetails.Textlist_Size);
      }
      set
      {
        if (VisuManagerTextlistPosition)
        {
          if (value)
          {
            SetPositionDetail(Constants.PositionDetails.Textlist_Size);
          }
          else
          {
            SetPositionDetail(0);
          }
        }
      }
    }

    /// <summary>
    /// Sets the element specific postion on that the source entry should point.
    /// </summary>
    /// <param name="usPosition">The position of the localize text on which the entry
    /// should point.</param>
    public void SetElementSpecificPosition(ushort usPosition)
    {
      // Details are cleared first so an old id or flag cannot mix with the new position.
      ErasePositionDetails();
      Position |= usPosition;
      SetPositionDetail(Constants.PositionDetails.ElementSpecificPosition);
    }

    /// <summary>
    /// true if the entry of the given symbol position can be associated to the application.
    /// out value:    position of the localize text on which the element entry points.
    /// </summary>
    /// <param name="usPosition">Will receive the position of the localize text 
    /// on which the element entry points</param>
    /// <returns><see langword="true"/> if the entry of the given symbol position can be associated to the application,
    /// <see langword="false"/> otherwise.</returns>
    public bool IsElementSpecificPosition(out ushort usPosition)
    {
      usPosition = 0;
      if ((Position & Constants.PositionDetails.ElementSpecificPosition) != 0)
      {
        // The flag is tested on its own bit, so it is found whatever general position is set.
        usPosition = (ushort)(Position & Constants.PositionDetails.PositionMask);
        return true;
      }
      return false;
    }

    /// <summary>
    /// true if the entry of the given symbol position points to a value that is no top-level-value
    /// of the symbol configuration.
    /// </summary>
    public bool IsSubValue
    {
      get { return IsSubValueDetailSet(Constants.PositionDetails.SubValue); }
      set
      {
        if (value)
        {
          SetSubValueDetail(Constants.PositionDetails.SubValue);
        }
        else
        {
          SetSubValueDetail(0);
        }
      }
    }

    /// <summary>
    /// Sets the additional element position on which the symbol entry should point.
    /// </summary>
    /// <param name="usPosition">The position to which the position detail should point</param>
    public void SetAdditionalElementPosition(ushort usPosition)
    {
      ErasePositionDetails();
      Position |= usPosition;
      SetPositionDetail(Constants.PositionDetails.AdditionalElementPosition);
    }

    /// <summary>
    /// true if this symbol positions refers to an additional property node
    /// </summary>
    /// <returns><see langword="true"/> if the symbol position refers to an additonal element position node.</returns>
    public bool IsAdditionalElementPosition()
    {
      if ((Position & Constants.PositionDetails.AdditionalElementPosition) != 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns a node id of the property editor corresponding to the position if there is one.
    /// </summary>
    public string PropertyViewNodeId
    {
      get
      {
        ushort usPosition = 0;
        if ((Position & Constants.PositionDetails.AdditionalElementPosition) != 0)
        {
          usPosition = (ushort)(Position & Constants.PositionDetails.PositionMask);
          // Only ids 0 and 1 map to property view nodes; other ids give an empty string.
          switch (usPosition)
          {
            case 0://AnimationDuration
              return "AnimationDuration";
            case 1://BringToForeground
              return "BringToForeground";
            default:
              return "";
          }
        }
        return "";
      }
    }

    /// <summary>
    /// The additional element position the position refers to.
    /// </summary>
    public ushort AdditionalElementPosition
    {
      get
      {
        if ((Position & Constants.PositionDetails.AdditionalElementPosition) != 0)
        {
          return (ushort)(Position & Constants.PositionDetails.PositionMask);
        }
        // Returns 2 when the flag is absent, which is not one of the mapped ids 0 and 1.
        return 2; //No valid enumeration value
      }
    }
    #endregion // VisuManager

    #region Visu client
    /// <summary>
    /// Determines whether the position points to a value related to a visualization client.
    /// </summary>
    public bool IsVisuClientPosition
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisuClient); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisuClient, value); }
    }

    /// <summary>
    /// The element position the client is pointing to.
    /// </summary>
    public ushort VisuClientPosition
    {
      // Reads with the 20-bit detail mask, so set flag bits make the value wrap when cast to
      // ushort; the setter writes only the low 16 bits.
      get { return (ushort) (Position & Constants.PositionDetails.Mask); }
      set { Position = (Position & ~Constants.PositionDetails.PositionMask) | value; }
    }
    #endregion

    /// <summary>
    /// Determines whether the position has been generated for a visualization profile that should be updated after compilation. 
    /// The report about the number of times a visualization profile has been opened is an example where this position is used.
    /// </summary>
    public bool VisualizationProfileToUpdate
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisualizationProfileToUpdate); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisualizationProfileToUpdate, value); }
    }

    private bool IsPositionDetailSet(long lValue)
    {
      // Compares all four flag bits with the value, so a combination of flags matches none of the
      // single values.
      return (Position & Constants.PositionDetails.Flags) == lValue;
    }

    private void SetPositionDetail(long lValue)
    {
      Position &= ~Constants.PositionDetails.Flags;
      Position |= lValue & Constants.PositionDetails.Flags;
    }

    private bool IsSubValueDetailSet(long lValue)
    {
      return (Position & Constants.PositionDetails.TypeNodeMask_SubValue) == lValue;
    }

    private void SetSubValueDetail(long lValue)
    {
      Position &= ~Constants.PositionDetails.TypeNodeMask_SubValue;
      Position |= lValue & Constants.PositionDetails.TypeNodeMask_SubValue;
    }
    #endregion

    #region Element
    /// <summary>
    /// Gets/specifies whether the subposition of the pragma signals a position in the the element name, used for CfgListElement interface.
    /// </summary>
    public bool ElementName
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.ElementName); }
      set { SetGeneralPosition(Constants.GeneralPosition.ElementName, value); }
    }

    /// <summary>
    /// Gets/specifies whether the subposition of the pragma signals a position in the the element name, used for CfgListElement interface.
    /// </summary>
    /// <param name="bValue"></param>
    public void SetElementName(bool bValue)
    {
      ElementName = bValue;
    }
    /// <summary>
    /// Gets/specifies whether the pragma signals a position in the element.
    /// </summary>
    public bool GeneratedCode
    {
      get { return AnyGeneratedMethod || IsGeneralPositionSet(Constants.GeneralPosition.Element); }
    }

    /// <summary>
    /// Gets/Sets the id of the visualization element corresponding to the position.
    /// </summary>
    public short ElementNumber
    {
      get
      {
        // Returns -1 unless the general position is one of the kinds that carry an element number.
        return IsElementReference() ? 
          (short) ((Position & Constants.ElementNumberMask) >> 20) : (short)-1;
      }
      set
      {
        if (!IsElementReference())
        {
          // Setting a number on a position without an element reference makes it an Element
          // position, replacing any other general position.
          SetGeneralPosition(Constants.GeneralPosition.Element, true);
        }
        Position &= ~Constants.ElementNumberMask;
        // Masked to 16 bits before shifting so a negative short does not spill sign bits into the
        // higher fields. Example: -1 stores 0xFFFF << 20, which reads back as -1.
        Position |= (value & 0xFFFFL) << 20;
      }
    }

    /// <summary>
    /// Sets the element, points to.
    /// </summary>
    /// <param name="elemNr">New element that points to.</param>
    public void SetElementNumber(short elemNr)
    {
      ElementNumber = elemNr;
    }

    /// <summary>
    /// Determines whether the pragma signals a type node position.
    /// </summary>
    public bool IsTypeNodePosition
    {
      get { return (GeneratedCode || VisuInputDeclaration) 
        && !HotkeyPosition && (Position & VisualSourcePosition.Constants.PositionDetails.TypeNode) != 0; }
      set
      {
        if ((GeneratedCode || VisuInputDeclaration) && !HotkeyPosition)
        {
          // Switching the type node on or off wipes all detail bits, including any node id, column
          // and row.
          ErasePositionDetails();
          if (value)
          {
            Position |= Constants.PositionDetails.TypeNode;
          }
        }
      }
    }

    /// <summary>
    /// Gets/Sets the id of the node in the type tree that corresponds
    /// to the position.
    /// </summary>
    public short TypeNodeId
    {
      get
      {
        // Example: node id 0x123 is stored as 0x1230 and read back as (0x1230 >> 4) = 0x123.
        return IsTypeNodePosition ? 
          (short)((Position & Constants.PositionDetails.TypeNodeMask) >> 4) : (short)-1;
      }
      set
      {
        // -1 is the sentinel for no type node; it clears the details instead of storing an id.
        if (value == -1)
        {
          IsTypeNodePosition = false;
        }
        else
        {
          IsTypeNodePosition = true;
          // Only 12 bits fit, so ids above 0xFFF are truncated.
          var sAdditionalNodeId = (short)(value & 0xFFF);
          Position &= ~Constants.PositionDetails.TypeNodeMask;
          Position |= (long)sAdditionalNodeId << 4;
        }
      }
    }
    
    /// <summary>
    /// Gets/Sets the index of the column in the type tree that corresponds
    /// to the position
    /// </summary>
    public short Column
    {
      get { return (short)((Position & Constants.PositionDetails.ColumnMask) >> 8); }
      set
      {
        // The column mask keeps only 8 bits, so values above 255 are cut by the mask.
        var sColumn = (short)(value & 0xFF);
        Position &= ~Constants.PositionDetails.ColumnMask;
        Position |= (long)sColumn << 8;
      }
    }
    /// <summary>
    /// Gets/Sets the index of the row in the type tree that corresponds
    /// to the position.
    /// </summary>
    public short Row
    {
      get { return (short)(Position & Constants.PositionDetails.RowMask); }
      set
      {
        var sRow = (short)(value & 0xFF);
        Position &= ~Constants.PositionDetails.RowMask;
        Position |= (long)sRow;
      }
    }

    /// <summary>
    /// Sets the type node id the entry should match.
    /// </summary>
    /// <param name="id">The id of the type node that the symbox position
    /// refers to.</param>
    public void SetTypeNodeId(short id)
    {
      TypeNodeId = id;
    }
    #endregion

    #region Input line
    /// <summary>
    /// Gets/Sets the input line of the visualiztion input the given symbol position points to. If not set or not 
    /// a symbol position in the visualization input, it should return -1, otherwise the input line to that the
    /// symbol position points to.
    /// </summary>
    public int VisuInputLine
    {
      get 
      { 
        if (!VisuInputdefinition)
        {
          return -1;
        }
        // The cast to int comes before the shift, so the line read back is limited to the bits
        // that survive in an int; lines written are masked to 20 bits.
        return (int)(Position & Constants.InputPosition.LineMask) >> 16;
      }
      set 
      { 
        // Writing a line turns the position into a visualization input position, dropping any
        // other general position.
        VisuInputdefinition = true;
        Position &= ~Constants.InputPosition.LineMask;
        // Shift happens before the mask. Example: line 3 gives 3 << 16 = 0x30000.
        Position |= value << 16 & Constants.InputPosition.LineMask;
      } 
    }

    /// <summary>
    /// Gets/specifies whether the pragma signals a input position.
    /// </summary>
    public bool ConfiguredInput
    {
      get { return (CompilePosition && IsGeneralPositionSet(Constants.GeneralPosition.ElementInput)
        && (Position & Constants.PositionDetails.ConfiguredInput.InputPosition) != 0); }
      set
      {
        // Has no effect on positions that are not compile positions, so set CompilePosition first.
        if (CompilePosition)
        {
          ErasePositionDetails();
          if (value)
          {
            SetGeneralPosition(Constants.GeneralPosition.ElementInput, true);
            Position |= Constants.PositionDetails.ConfiguredInput.InputPosition;
          }
        }
      }
    }

    /// <summary>
    /// Determines whether the entry is reference any 
    /// </summary>
    public bool VisuBackground
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.VisuBackground); }
      set { SetGeneralPosition(Constants.GeneralPosition.VisuBackground, value); }
    }

    /// <summary>
    /// Gets/Sets whether the position has been set for use as color property of an visu background.
    /// </summary>
    public bool IsVisuBackgroundColor
    {
      get
      {
        return VisuBackground && IsPositionDetailSet(Constants.PositionDetails.VisuBackground_Color);
      }
      set
      {
        if (VisuBackground)
        {
          if (value)
          {
            SetPositionDetail(Constants.PositionDetails.VisuBackground_Color);
          }
          else
          {
            SetPositionDetail(0);
          }
        }
      }
    }

    /// <summary>
    /// Gets/Sets whether the position has been set for use as image name property of an visu background.
    /// </summary>
    public bool IsVisuBackgroundImage
    {
      get
      {
        return VisuBackground && IsPositionDetailSet(Constants.PositionDetails.VisuBackground_Image);
      }
      set
      {
        if (VisuBackground)
        {
          if (value)
          {
            SetPositionDetail(Constants.PositionDetails.VisuBackground_Image);
          }
          else
          {
            SetPositionDetail(0);
          }
        }
      }
    }

    /// <summary>
    /// Sets whether the pragma signals a input position.
    /// </summary>
    /// <param name="bValue"> <see langword="true"/> to indicate a input position, 
    ///                       <see langword="false"/> otherwise</param>
    public void SetConfiguredInput(bool bValue)
    {
      ConfiguredInput = bValue;
    }

    /// <summary>
    /// Gets the action number of a configured input position. Returns -1 if 
    /// tis is no event position or if there are no actions included.
    /// </summary>
    public int ConfiguredInputActionNr
    {
      get
      {
        if (!ConfiguredInput)
        {
          return -1;
        }
        return (int)((Position & Constants.PositionDetails.ConfiguredInput.ActionMask) >> 6);
      }
      set
      {
        // ORs into the field without clearing it, so set each of these only once on a fresh
        // configured input.
        Position |= (value & 0x3F) << 6;
      }
    }

    /// <summary>
    /// Gets the event number of a configured input position. Returns -1 if 
    /// tis is no event position or if there are no actions included.
    /// </summary>
    public int ConfiguredInputEventNr
    {
      get
      {
        if (!ConfiguredInput)
        {
          return -1;
        }
        return (int)((Position & Constants.PositionDetails.ConfiguredInput.EventMask) >> 12);
      }
      set
      {
        Position |= (value & 0xF) << 12;
      }
    }

    /// <summary>
    /// Gets the data of a configured input position. Returns -1 if 
    /// this is no event position and no other configured input type.
    /// </summary>
    public int ConfiguredInputActionData
    {
      get
      {
        if (!ConfiguredInput)
        {
          return -1;
        }
        return (int)((Position & Constants.PositionDetails.ConfiguredInput.ActionDataMask));
      }
      set
      {
        Position |= value & 0x3F;
      }
    }
    #endregion

    /// <summary>
    /// Converts the source position into a rudimentary textual description of its nature as an element..
    /// </summary>
    /// <returns>"Element xy" for elements, "Textlist entry xy" for textlists, "Visu input line xy" for input lines,
    /// "type node xy" for entries in type trees.</returns>
    public override string ToString()
    {
      if (VisuInputdefinition)
      {
        // Lines are stored from zero and shown from one.
        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), 
          "VisualSourcePosition_VisualizationInput_Pattern"), VisuInputLine + 1);
      }
      // Checks run in this order; a position matching several kinds is described by the first.
      if (GeneratedCode)
      {
        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), 
          "VisualSourcePosition_ElementID_Pattern"), ElementNumber);
      }
      if (ConfiguredInput)
      {
        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
          "VisualSourcePosition_ElementIDInput_Pattern"), ElementNumber);
      }
      if (ElementName)
      {
        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
         "VisualSourcePosition_ElementIDName_Pattern"), ElementNumber);
      }
      if (HotkeyPosition)
      {
        return Strings.VisualSourcePosition_Hotkey;
      }

      if (VisuBackground)
      {
        return Strings.VisualSourcePosition_VisuBackground;
      }

      return string.Empty;
    }
    #endregion 

    #region IVisualSourcePosition6 Members
    /// <summary>
    /// Sets the visualization input line the source position is referring to.
    /// </summary>
    /// <param name="nLine"></param>
    public void SetVisuInputLine(int nLine)
    {
      VisuInputLine = nLine;
    }
    #endregion

    internal string PositionPragma
    {
      get
      {
        return string.Format("{{p {0}}}", Position);
      }
    }
    #region IVisualSourcePosition9 Members

    /// <summary>
    /// Gets/specifies whether the subposition of the pragma signals a position in the hierarchical property editor.
    /// </summary>
    public bool HierarchicalPropertyEditorPosition
    {
      get { return IsGeneralPositionSet(Constants.GeneralPosition.HierarchicalProperty); }
      set { SetGeneralPosition(Constants.GeneralPosition.HierarchicalProperty, value); }
    }
    
    /// <summary>
    /// Gets or sets the position specific node identifier of the hierarchical property editor.
    /// The node identifier is -1 if the pragma doesn't signal a position in the hierarchical property editor
    /// and should be initialised with 0 otherwise. 
    /// </summary>
    public long HierarchicalPropertyNodeId
    {
      // Reads bits 0-15, which overlap the detail flags of other position kinds.
      get { return (!HierarchicalPropertyEditorPosition) ? -1 : (Position & Constants.InputPosition.HierarchicalPropertyNodeMask); }
      set
      {
        ErasePositionAt(Constants.InputPosition.HierarchicalPropertyNodeMask);
        Position |= (value & Constants.InputPosition.HierarchicalPropertyNodeMask);
      }
    }

    /// <summary>
    /// Gets or sets the column specific element identifier of the hierarchical property editor/
    /// The element identifier is -1 if the pragma doesn't signal a position in the hierarchical property editor
    /// and should be initialised with 0 otherwise.
    /// </summary>
    public int HierarchicalPropertyColumnIdx
    {
      get { return (!HierarchicalPropertyEditorPosition) ? -1 : (int)((Position & Constants.InputPosition.HierarchicalPropertyColumnMask) >> 16); }
      set
      {
        ErasePositionAt(Constants.InputPosition.HierarchicalPropertyColumnMask);
        // Masked to 8 bits and placed in bits 16-23, overlapping the detail flags.
        Position |= ((value & 0xFF) << 16);
      }
    }

    /// <summary>
    /// Erases the current value of the given mask from Position</summary>
    /// <param name="mask">The mask to apply</param>
    private void ErasePositionAt(long mask)
    {
      Position &= ~mask;
    }


    #endregion
    
    
    private bool IsGeneralSettingSet(long lVal)
    {
      // True only if every bit of the setting is present in Position.
      return (Position & lVal) == lVal;
    }

    private void SetGeneralSetting(long lVal, bool bSet)
    {
      // Clears every general setting before writing, so only one stays set.
      Position &= ~Constants.GeneralSettings.Mask;
      if (bSet)
      {
        Position |= lVal & Constants.GeneralSettings.Mask;
      }
    }
    
    private bool IsGeneralPositionSet(long lValPos)
    {
      // Exact equality under the mask; a position with extra bits in that field matches no named
      // value.
      return (Position & Constants.GeneralPosition.Mask) == lValPos;
    }

    private void SetGeneralPosition(long lValPos, bool bSet)
    {
      // Clears the whole field first, so setting false leaves no general position at all.
      Position &= ~Constants.GeneralPosition.Mask;
      if (bSet)
      {
        Position |= lValPos & Constants.GeneralPosition.Mask;
      }
    }

    private void ErasePositionDetails()
    {
      Position &= ~Constants.PositionDetails.Mask;
    }

    private bool IsElementReference()
    {
      // These kinds carry an element number in bits 20-35; others may use those bits for other
      // data.
      return IsGeneralPositionSet(Constants.GeneralPosition.VisualizationAnyGeneratedMethod) || 
             IsGeneralPositionSet(Constants.GeneralPosition.ElementInput) || 
             IsGeneralPositionSet(Constants.GeneralPosition.ElementName) || 
             IsGeneralPositionSet(Constants.GeneralPosition.Element) ||
             IsGeneralPositionSet(Constants.GeneralPosition.VisualizationInputDeclaration);
    }

    #region ICloneable Members
    /// <summary>
    /// Create an exact copy of this instance
    /// </summary>
    public object Clone()
    {
      // Position is a long value, so the copy shares no state with the original.
      var vsp = new VisualSourcePosition(Position);
      return vsp;
    }

    #endregion
  }
}
