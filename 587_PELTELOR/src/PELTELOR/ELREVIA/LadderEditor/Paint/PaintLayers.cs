/*
 * Lets callers queue drawing in any order and replays it back to front: eight layers, indexed by
 * PaintLayer, run from 0 to 7, each in queue order. Queued disposables are released only after all
 * drawing, so objects used by actions stay alive until then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
namespace PELTELOR.ELREVIA.LadderEditor.Paint;

internal sealed class PaintLayers
{
	private sealed class PaintActionItem
	{
		public Action<Graphics> Action { get; }
		public bool Smooth { get; }

		public PaintActionItem(Action<Graphics> action, bool smooth)
		{
			Action = action;
			Smooth = smooth;
		}
	}

	/// <summary>
	/// PaintLayer values must lie in 0 to 7 to index this array.
	/// </summary>
	private readonly List<PaintActionItem>[] _layers = Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 8), (int _) => new List<PaintActionItem>()));

	private readonly List<IDisposable> _disposables = new List<IDisposable>();

	private readonly Graphics _g;

	public PaintLayers(Graphics g)
	{
		_g = g;
	}

	public void SchedulePaint(PaintLayer layer, bool smooth, System.Action<Graphics> action)
	{
		_layers[(int)layer].Add(new PaintActionItem(action, smooth));
	}

	public void ScheduleDispose(IDisposable disposable)
	{
		_disposables.Add(disposable);
	}

	public void Paint()
	{
		foreach (List<PaintActionItem> layer in _layers)
		{
			foreach (PaintActionItem item in layer)
			{
				// Saving and restoring the mode around each action keeps one item's antialiasing
				// from carrying over to the next.
				SmoothingMode smoothingMode = _g.SmoothingMode;
				if (item.Smooth)
				{
					_g.SmoothingMode = SmoothingMode.AntiAlias;
				}
				item.Action(_g);
				_g.SmoothingMode = smoothingMode;
			}
		}
		foreach (IDisposable disposable in _disposables)
		{
			disposable.Dispose();
		}
	}
}
