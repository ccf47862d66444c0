/*
 * Collects target fonts, with one VisualTargetFont built from each subsection of a settings
 * section; more fonts can be appended later. TargetFonts hands out a copy of the list.
 * CharacterSet pairs a numeric identification with a name.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualObject
{
	public class VisualTargetFonts : IVisualTargetFonts
	{	
		private List<IVisualTargetFont> _targetFonts = new List<IVisualTargetFont>();
		public VisualTargetFonts()
		{
		}
		public VisualTargetFonts(ITargetSection section)
		{
			// A null section leaves the list empty rather than throwing.
			if(section != null)
			{
				List<IVisualTargetFont> targetFonts = new List<IVisualTargetFont>();
				foreach(ITargetSection fontSection in section.SubSections)
				{
					targetFonts.Add(new VisualTargetFont(fontSection));
				}
				_targetFonts.AddRange(targetFonts.ToArray());
			}
		}
		/// <summary>
		/// Appends the given fonts without checking for duplicates. A null array throws
		/// ArgumentNullException from AddRange.
		/// </summary>
		internal void AddTargetFonts(IVisualTargetFont[] targetFonts)
		{
			_targetFonts.AddRange(targetFonts);
		}
		public IVisualTargetFont[] TargetFonts
		{
			// Returns a new array on each call, so callers cannot change the stored list through
			// it.
			get { return _targetFonts.ToArray(); }
		}
	}
	public class CharacterSet : ICharacterSet
	{
		private int _id;
		private string _name = string.Empty;
		public CharacterSet(int id, string name)
		{
            _id = id;
            _name = name;
		}
		public int Identification
		{
			get { return _id; }
		}
		public string Name
		{
			get { return _name; }
		}
	}
}
