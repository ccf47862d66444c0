/*
 * Holds a visual element's background options (bitmap flag and id, color flag and value, a named
 * color, a gradient flag and a gradient) and exposes them to the attribute-driven serializer.
 * Plain fields carry their storage names directly. The gradient and the named color are persisted
 * through BackgroundGradientToSerialize and BgNamedColorForSerialization, which convert them to
 * and from storable forms. BeforeSerialize has to run before the named color is read for saving,
 * because it sets the flag that decides whether a named color array's first element is written as
 * a Color or as its ARGB integer.
 */
using System;
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem
{
  [TypeGuid("{1038F12C-DD4B-4F96-87A3-A350FE8F3552}")]
  [StorageVersion("3.3.0.0")]
  class BackgroundSettings : GenericObject2, IBackgroundSettings2
  {
    [DefaultSerialization("BgUseBmp")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.ReferenceCounter)]
    bool _bUseBgBitmap = false;

    [DefaultSerialization("BgBmpId")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.ReferenceCounter)]
    string _stBgBitmapId = string.Empty;

    [DefaultSerialization("BgUseColor")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.ReferenceCounter)]
    int _iBgColor = 0xFFFFFF;

    [DefaultSerialization("BgColor")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.ReferenceCounter)]
    bool _bUseBgColor = false;

    /// <summary>
    /// Has no storage attribute of its own and is persisted through BgNamedColorForSerialization.
    /// After loading, an int in slot 0 of an array value has already been turned back into a Color.
    /// </summary>
    object _namedColor = null; 

    [DefaultSerialization("BgUseGradient")]
    [StorageVersion("3.5.5.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.ReferenceCounter)]
    bool _bUseBgGradient = false; 

    public bool UseBackgroundBitmap
    {
      get
      {
        return _bUseBgBitmap;
      }
      set
      {
        _bUseBgBitmap = value;
      }
    }

    public string BackgroundBitmapId
    {
      get
      {
        return _stBgBitmapId;
      }
      set
      {
        _stBgBitmapId = value;
      }
    }

    public bool UseBackgroundColor
    {
      get
      {
        return _bUseBgColor;
      }
      set
      {
        _bUseBgColor = value;
      }
    }

    public int BackgroundColor
    {
      get
      {
        return _iBgColor;
      }
      set
      {
        _iBgColor = value;
      }
    }

    public object NamedBackgroundColor
    {
      get 
      {
        return _namedColor;
      }
      set
      {
        _namedColor = value;
      }
    }

    public bool UseBackgroundGradient
    {
      get 
      {
        return _bUseBgGradient;
      }
      set
      {
        _bUseBgGradient = value;
      }
    }

    /// <summary>
    /// Storage view of _BgGradient. Each read builds a new ArrayList through
    /// GradientColourPropertyWrapper. Each write converts the list back and casts the result to
    /// GradientView, so a list the wrapper turns into another type throws InvalidCastException.
    /// Null maps to null in both directions, which matches the storage default.
    /// </summary>
    [DefaultSerialization("BgGradient")]
    [StorageVersion("3.5.5.0")]
    [StorageDefaultValue(null)]
    [DefaultDuplication(DuplicationMethod.ReferenceCounter)]
    public ArrayList BackgroundGradientToSerialize
    {
      get
      {
        if (null == _BgGradient)
        {
          return null;
        }
        else
        {
          GradientColourPropertyWrapper wrapper = new GradientColourPropertyWrapper();
          return wrapper.ConvertToArrayObject(_BgGradient);
        }
      }
      set
      {
        if (null == value)
        {
          _BgGradient = null;
          return;
        }

        GradientColourPropertyWrapper wrapper = new GradientColourPropertyWrapper();
        _BgGradient = (GradientView)wrapper.ConvertToStandardObject(value);

        return;
      }
    }
      
    
     /// <summary>
     /// Shares _BgGradient with BackgroundGradientToSerialize, so a gradient set here is the one
     /// that gets serialized.
     /// </summary>
     public GradientView BackgroundGradient
    {
      get
      {
        return _BgGradient;
      }
      set
      {
     
        _BgGradient = value;
       
      }
    }

    private GradientView _BgGradient;


    bool _dontConvertNamedColor;

    /// <summary>
    /// Recomputes _dontConvertNamedColor before each save by checking the archive version info
    /// against 3.5.7.0. When the check reports a lower version, the named color is written exactly
    /// as held in memory.
    /// </summary>
    public override void BeforeSerialize(IArchiveVersionInfo info)
    {
      _dontConvertNamedColor = Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 7, 0));
    }

    /// <summary>
    /// Getter example: with _namedColor = { Color.Red, "x" } and conversion on, it returns a new
    /// array { -65536, "x" }, because Color.Red.ToArgb() is 0xFFFF0000. Null, non-array values,
    /// empty arrays and arrays whose slot 0 is not a Color are returned unchanged.
    /// </summary>
    [DefaultSerialization("BgNamedColor")]
    [StorageVersion("3.5.5.0")]
    [StorageDefaultValue(null)]
    [DefaultDuplication(DuplicationMethod.ReferenceCounter)]
    private object BgNamedColorForSerialization
    {
      get
      {
        if (_namedColor == null)
        {
          return null;
        }
        if (_dontConvertNamedColor)
        {
          return _namedColor;
        }
        object[] colorObj = _namedColor as object[];
        if (colorObj != null && colorObj.Length > 0)
        {
          if (colorObj[0] is Color)
          {
            Color color = (Color)colorObj[0];
            // The clone is shallow, but only slot 0 is replaced, so _namedColor keeps its Color
            // for in-memory use.
            object[] toReturn = (object[])colorObj.Clone();
            toReturn[0] = color.ToArgb();
            return toReturn;
          }
        }
        return _namedColor;
      }
      set
      {
        if (value != null)
        {
          // The incoming array is changed in place: an int in slot 0 becomes Color.FromArgb of
          // that int, which undoes the getter's conversion. Any other value, including an empty
          // array, is stored unchanged.
          object[] colorObj = value as object[];
          if (colorObj != null && colorObj.Length > 0)
          {
            if (colorObj[0] is int)
            {
              int argb = (int)colorObj[0];
              colorObj[0] = Color.FromArgb(argb);
            }
          }
        }
        _namedColor = value;
      }
    }
  }


}
