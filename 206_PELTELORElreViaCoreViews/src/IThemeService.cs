/*
 * Returns for a section name a dictionary from string keys to nullable colors, so a key can be
 * present without a color.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IThemeService
	{
		IDictionary<string, Nullable<System.Drawing.Color>> GetSectionColors (string section);
	}
}
