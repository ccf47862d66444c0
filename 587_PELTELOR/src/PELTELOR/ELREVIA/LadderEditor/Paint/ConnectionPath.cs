/*
 * Builds the GraphicsPath for a wire between two points: one straight segment when they share an X
 * or a Y, otherwise a horizontal, vertical, horizontal route with the vertical leg placed
 * breakRatio of the way from from.X to to.X, and radius-4 rounded corners only when the height is
 * more than 8.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace PELTELOR.ELREVIA.LadderEditor.Paint;

internal static class ConnectionPath
{
	private const int R = 4;

	public static GraphicsPath Create(float x1, float x2, float y)
	{
		PointF from = new PointF(x1, y);
		PointF to = new PointF(x2, y);
		// Both ends share y, so this overload always takes the straight branch and the zero ratio
		// has no effect.
		return Create(from, to, 0f);
	}

	public static GraphicsPath Create(PointF from, PointF to, float breakRatio)
	{
		GraphicsPath path = new GraphicsPath();
		void Straight()
		{
			path.AddLine(from, to);
		}

		void BentUp(float delta)
		{
			float centerX = from.X + breakRatio * (to.X - from.X);
			if (delta > 8f)
			{
				BentUpWithRoundedLines(centerX);
			}
			else
			{
				BentWithSquareLines(centerX);
			}
		}

		void BentUpWithRoundedLines(float centerX)
		{
			// Example: from (0,20) to (100,0) with ratio 0.5 gives centerX 50 and height 20, so
			// the path runs to (46,20), arcs to (50,16), rises to (50,4), arcs to (54,0) and ends
			// at (100,0).
			path.AddLine(from.X, from.Y, centerX - 4f, from.Y);
			path.AddArc(centerX - 8f, from.Y - 8f, 8f, 8f, 90f, -90f);
			path.AddLine(centerX, from.Y - 4f, centerX, to.Y + 4f);
			path.AddArc(centerX, to.Y, 8f, 8f, 180f, 90f);
			path.AddLine(centerX + 4f, to.Y, to.X, to.Y);
		}

		void BentDown(float delta)
		{
			float centerX = from.X + breakRatio * (to.X - from.X);
			if (delta > 8f)
			{
				BentDownWithRoundedLines(centerX);
			}
			else
			{
				BentWithSquareLines(centerX);
			}
		}

		void BentDownWithRoundedLines(float centerX)
		{
			path.AddLine(from.X, from.Y, centerX - 4f, from.Y);
			path.AddArc(centerX - 8f, from.Y, 8f, 8f, 270f, 90f);
			path.AddLine(centerX, from.Y + 4f, centerX, to.Y - 4f);
			path.AddArc(centerX, to.Y - 8f, 8f, 8f, 180f, -90f);
			path.AddLine(centerX + 4f, to.Y, to.X, to.Y);
		}

		void BentWithSquareLines(float centerX)
		{
			path.AddLine(from.X, from.Y, centerX, from.Y);
			path.AddLine(centerX, from.Y, centerX, to.Y);
			path.AddLine(centerX, to.Y, to.X, to.Y);
		}
		if (from.X == to.X || from.Y == to.Y)
		{
			Straight();
		}
		else if (from.Y > to.Y)
		{
			BentUp(from.Y - to.Y);
		}
		else
		{
			BentDown(to.Y - from.Y);
		}
		return path;
	}
}
