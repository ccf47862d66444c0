/*
 * Describes one target font: its name, the matching Windows font names for the regular, light,
 * medium and black weights, a sizes string, a styles string, its character sets, and two display
 * flags. The first constructor takes most of these values directly but leaves the light, medium
 * and black names empty. The section constructor takes the name from the section and reads fixed
 * setting keys. It never fills the character sets or the flags, so those stay empty and false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualObject
{
	public class VisualTargetFont : IVisualTargetFont3
	{
		private bool _bShowCharacterSets;
		private bool _bShowEffects;
		private string _stFontName = string.Empty;
		private string _stWindowsMatchingFontName = string.Empty;
		private string _stWindowsMatchingFontNameLight = string.Empty;
		private string _stWindowsMatchingFontNameMedium = string.Empty;
		private string _stWindowsMatchingFontNameBlack = string.Empty;
		private string _stSizes = string.Empty;
		private string _stStyles = string.Empty;
		private readonly List<ICharacterSet> _characterSets = new List<ICharacterSet>();

		public VisualTargetFont(string stFontName, string stWindowsMatchingFontName, string stSizes, string stStyles, IEnumerable<ICharacterSet> charSets, bool bShowCharacterSets, bool bShowEffects)
		{
			_stFontName = stFontName;
			_stWindowsMatchingFontName = stWindowsMatchingFontName;
			_stSizes = stSizes;
			_stStyles = stStyles;
			// ToArray copies the current items, so later changes to charSets do not reach this
			// font. A null charSets throws ArgumentNullException here.
			_characterSets.AddRange(charSets.ToArray());
			_bShowCharacterSets = bShowCharacterSets;
			_bShowEffects = bShowEffects;
		}
		public VisualTargetFont(ITargetSection section)
		{
			_stFontName = section.Name;
			// When a setting or its DefaultValue is null, the field keeps its string.Empty
			// initializer. The same pattern repeats for each key below.
			ITargetSetting targetSetting = section.Settings["WindowsMatchingFont"];
			if(targetSetting != null && targetSetting.DefaultValue != null)
			{
				_stWindowsMatchingFontName = targetSetting.DefaultValue.ToString();
			}
			targetSetting = section.Settings["WindowsMatchingFontLight"];
			if (targetSetting != null && targetSetting.DefaultValue != null)
			{
				_stWindowsMatchingFontNameLight = targetSetting.DefaultValue.ToString();
			}
			targetSetting = section.Settings["WindowsMatchingFontMedium"];
			if (targetSetting != null && targetSetting.DefaultValue != null)
			{
				_stWindowsMatchingFontNameMedium = targetSetting.DefaultValue.ToString();
			}
			targetSetting = section.Settings["WindowsMatchingFontBlack"];
			if (targetSetting != null && targetSetting.DefaultValue != null)
			{
				_stWindowsMatchingFontNameBlack = targetSetting.DefaultValue.ToString();
			}
			targetSetting = section.Settings["Sizes"];
			if(targetSetting != null && targetSetting.DefaultValue != null)
			{
				_stSizes = targetSetting.DefaultValue.ToString();
			}
			targetSetting = section.Settings["Styles"];
			if(targetSetting != null && targetSetting.DefaultValue != null)
			{
				_stStyles = targetSetting.DefaultValue.ToString();
			}
		}
		public string FontName
		{
			get { return _stFontName; }
		}
		public string WindowsMatchingFontName
		{
			get { return _stWindowsMatchingFontName; }
		}
		public string Sizes
		{
			get { return _stSizes; }
		}
        public string Styles
        {
            get { return _stStyles; }
        }
		public string WindowsMatchingFontNameLight
		{
			get
			{
				return _stWindowsMatchingFontNameLight;
			}
		}
		public string WindowsMatchingFontNameMedium
		{
			get
			{
				return _stWindowsMatchingFontNameMedium;
			}
		}
		public string WindowsMatchingFontNameBlack
		{
			get
			{
				return _stWindowsMatchingFontNameBlack;
			}
		}
		public IEnumerable<ICharacterSet> CharacterSets
		{
			// Returns the internal list itself rather than a copy.
			get { return _characterSets;  }
		}
		public bool ShowCharacterSets
		{
			get { return _bShowCharacterSets; }
		}
		public bool ShowEffects
		{
			get { return _bShowEffects; }
		}
	}
}
