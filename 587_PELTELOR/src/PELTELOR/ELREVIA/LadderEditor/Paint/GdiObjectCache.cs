/*
 * Creates pens on first request for each color key and width, and solid brushes for each color
 * key, then hands back the same object on later requests; colors come from the lookup passed to
 * the constructor. Dispose releases every cached object and empties both maps, after which new
 * requests create fresh ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace PELTELOR.ELREVIA.LadderEditor.Paint;

internal sealed partial class GdiObjectCache : IDisposable
{
	private readonly Dictionary<PenDesc, Pen> _pens = new Dictionary<PenDesc, Pen>();

	private readonly Dictionary<string, Brush> _brushes = new Dictionary<string, Brush>();

	private readonly Func<string, Color?> _colorLookupFunc;

	public GdiObjectCache(Func<string, Color?> colorLookupFunc)
	{
		_colorLookupFunc = colorLookupFunc;
	}

	public void Dispose()
	{
		foreach (Pen pen in _pens.Values)
		{
			pen.Dispose();
		}
		foreach (Brush value in _brushes.Values)
		{
			value.Dispose();
		}
		_pens.Clear();
		_brushes.Clear();
	}

	public Pen GetPen(string colorKey, float width)
	{
		PenDesc key = new PenDesc(colorKey, width);
		if (!_pens.TryGetValue(key, out var value))
		{
			// A key the lookup cannot resolve gets red instead of failing.
			Color color = _colorLookupFunc(colorKey) ?? Color.Red;
			value = (_pens[key] = new Pen(color, width));
		}
		return value;
	}

	public Brush GetBrush(string colorKey)
	{
		if (!_brushes.TryGetValue(colorKey, out var value))
		{
			Color color = _colorLookupFunc(colorKey) ?? Color.Red;
			value = (_brushes[colorKey] = new SolidBrush(color));
		}
		return value;
	}
}
