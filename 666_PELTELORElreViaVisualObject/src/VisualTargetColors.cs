/*
 * Builds lists of target colors from one of two sources: a settings section, with one color per
 * setting, or a '|'-separated string of numbers. Each list exposes its entries as
 * IVisualTargetColor and also as a Color array sorted with ColorComparer. That array is built on
 * the first read of Colors and cached. VisualTargetColor parses a single value as hex after a "0x"
 * prefix or as decimal otherwise, can swap the red and blue bytes, and forces the alpha byte to
 * opaque. A value that fails to parse is silently left at 0.
 */
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualObject
{
	public class VisualTargetColors : IVisualTargetColors
	{
		private IVisualTargetColor[] _targetColors;
		private Color[] _colors;
		/// <summary>
		/// True until Colors has built and cached the sorted array; after that, the cached array is
		/// returned unchanged.
		/// </summary>
		private bool _bInit = true;
		public VisualTargetColors(ITargetSection section)
		{
			if(section != null)
			{
				ArrayList visualTargetColors = new ArrayList();
				foreach(ITargetSetting setting in section.Settings)
				{
					visualTargetColors.Add(new VisualTargetColor(setting));
				}
				_targetColors = (IVisualTargetColor[]) visualTargetColors.ToArray(typeof(IVisualTargetColor));
			}
		}
		public IVisualTargetColor[] TargetColors 
		{
			get { return _targetColors; }
		}
		public Color[] Colors
		{
			get
			{
				if(_bInit)
				{
					ArrayList colors = new ArrayList();
					foreach(IVisualTargetColor visTargetColor in _targetColors)
					{
                        // The cast reinterprets the uint bits as the packed ARGB int that FromArgb
                        // expects. For example, 0xFFFF0000 becomes a negative int, which FromArgb
                        // reads as opaque red.
                        colors.Add(Color.FromArgb((int)visTargetColor.ColorValue));
					}
					// The order of Colors comes from ColorComparer, so its index positions need
					// not match those of TargetColors.
					colors.Sort(new ColorComparer());
					_colors = new Color[colors.Count];
					colors.CopyTo(_colors);
					_bInit = false;
				}
				return _colors;
			}
		}
	}
	public class VisualTargetColorValues : IVisualTargetColors
	{
		private readonly System.Collections.Generic.List<IVisualTargetColor> _targetColors = new System.Collections.Generic.List<IVisualTargetColor>();
		private Color[] _colors;
		private bool _bInit = true;
		public VisualTargetColorValues()
		{
		}
		public VisualTargetColorValues(string stTargetColorValues, bool rgbOrder)
		{
			if(!string.IsNullOrEmpty(stTargetColorValues))
			{
				// Every piece becomes an entry, including empty ones. For "0xFF||10", the middle
				// "" throws inside long.Parse, the exception is caught, and that entry keeps value
				// 0 with no alpha set.
				string[] stColors = stTargetColorValues.Split(new char[]{'|'});
				System.Collections.Generic.List<IVisualTargetColor> targetColors = new System.Collections.Generic.List<IVisualTargetColor>();
				foreach(string stColor in stColors)
				{
					targetColors.Add(new VisualTargetColor(stColor, rgbOrder));
				}
				_targetColors.AddRange(targetColors.ToArray());
			}
		}
		public IVisualTargetColor[] TargetColors 
		{
			// Returns a new array on each call, so callers cannot change the internal list through
			// it.
			get { return _targetColors.ToArray(); }
		}
		public Color[] Colors
		{
			get
			{
				if(_bInit)
				{
					ArrayList colors = new ArrayList();
					foreach(IVisualTargetColor visTargetColor in _targetColors)
					{
						colors.Add(Color.FromArgb((int)visTargetColor.ColorValue));
					}
					colors.Sort(new ColorComparer());
					_colors = new Color[colors.Count];
					colors.CopyTo(_colors);
					_bInit = false;
				}
				return _colors;
			}
		}
	}

	public class VisualTargetColor : IVisualTargetColor
	{
        private uint _uiColorValue;
        private string _stColorName = string.Empty;
		
		public VisualTargetColor(ITargetSetting setting)
		{
            _stColorName = setting.Name;
            try
            {
                if (setting.DefaultValue != null)
                {
                    string stColor = setting.DefaultValue.ToString();
                    if (stColor.StartsWith("0x"))
                    {
                        stColor = stColor.Substring(2);
                        // The value is parsed as a long and then truncated to 32 bits. For
                        // example, "0x00FF00" gives 0x0000FF00. The prefix check is
                        // case-sensitive, so "0X..." goes to the decimal parse, which throws and
                        // leaves 0.
                        _uiColorValue = (uint)long.Parse(stColor, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        _uiColorValue = (uint)long.Parse(stColor);
                    }

                    // The OR sets the top byte to FF whatever alpha the input carried. If
                    // DefaultValue is null, this step is skipped and the value stays 0.
                    _uiColorValue |= 0xFF000000;
                }
            }
            catch{}
		}
		public VisualTargetColor(string stValue, bool rgbOrder)
		{
			_stColorName = string.Empty;
            try
            {
                if (stValue.StartsWith("0x"))
                {
                    stValue = stValue.Substring(2);
                    _uiColorValue = (uint)long.Parse(stValue, System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    _uiColorValue = (uint)long.Parse(stValue);
                }
                if(!rgbOrder)
                {
                    // When rgbOrder is false, the top byte is dropped and the low and high bytes
                    // are swapped. For example, 0x0000FF gives b=0xFF, g=0 and r=0, which becomes
                    // 0xFF0000 and then 0xFFFF0000 after the alpha is set.
                    _uiColorValue &= 0xFFFFFF;
                    byte b = (byte)(_uiColorValue >> 0);
                    byte g = (byte)(_uiColorValue >> 8);
                    byte r = (byte)(_uiColorValue >> 16);
                    _uiColorValue = (uint)(b << 16 | g << 8 | r << 0);
                }
                _uiColorValue |= 0xFF000000;
            }
            catch{}
		}
		public string ColorName
		{
			get { return _stColorName; }
		}
		public uint ColorValue
		{
			get { return _uiColorValue; }
		}
	}
}
