using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	using DrawingRectangle = System.Drawing.Rectangle;
	using DrawingPoint = System.Drawing.Point;

	/// <summary>
	/// Helper class to determine the transformation for document zooming.
	/// </summary>
	/// <remarks>
	/// <para>Note: TransformationHelper is cloneable, meaning a complete state copy is returned.</para>
	/// </remarks>
	internal class TransformationHelper : ICloneable
	{
		/// <summary>
		/// Defines flags for mapping.
		/// </summary>
		[Flags]	public enum TransformationFlags
		{
			/// <summary>
			/// Map anisotropically -- use real mother size to calculate factor.
			/// </summary>
			Anisotropic = 0,

			/// <summary>
			/// Maps using a fixed transformation of scale=1
			/// </summary>
			Fixed = 1,

			/// <summary>
			/// Map isotropically -- use smallest mother dimension.
			/// </summary>
			Isotropic = 2,

			/// <summary>
			/// Scrollable flag.
			/// </summary>
			Scrollable = 3
		}
		#region Internals

		/// <summary>
		/// The mapping is x' = x * _dXMul / _dXDiv + _dXOffset, and the same for y. Mul and Div are
		/// kept apart so Pop can undo Push exactly by dividing.
		/// </summary>
		private double _dXOffset;
		private double _dYOffset;
		private double _dXMul;
		private double _dYMul;
		private double _dXDiv;
		private double _dYDiv;
		/// <summary>
		/// Set by Push; while false the Transform methods return their input unchanged.
		/// </summary>
		private bool _bTransformed;

		/// <summary>
		/// See <see cref="System.ICloneable.Clone"/>
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public object Clone()
		{
			// All fields are value types, so the memberwise copy is a full, independent copy of
			// the state.
			return this.MemberwiseClone();
		}
		
		// Simple struct.
		private struct Child
		{
			/// <summary>
			/// Ordered bounds: nX/nY are the smaller and mX/mY the larger edges, so an inverted
			/// rectangle gives the same child.
			/// </summary>
			public double nX;
			public double nY;
			public double mX;
			public double mY;

			public Child(DrawingRectangle rPosition)
			{
				nX = Math.Min(rPosition.Left, rPosition.Right);
				mX = Math.Max(rPosition.Left, rPosition.Right);
				nY = Math.Min(rPosition.Top, rPosition.Bottom);
				mY = Math.Max(rPosition.Top, rPosition.Bottom);
			}
		}
		#endregion // internals

		/// <summary>
		/// Initializes this instance with a identity mapping.
		/// </summary>
		public TransformationHelper()
		{
			Reset();
		}

		/// <summary>
		/// Transforms a mapping to a child.
		/// </summary>
		/// <param name="ptMother">the mother size to map</param>
		/// <param name="rPosition">the child position rectangle, where one corner must have x=0 and the other must have x = parent.x (same for y)</param>
		/// <param name="iFrameWidth">the frame width of the child, use this to simulate all child FBD elements with this instance.</param>
		/// <param name="flags">mapping flags</param>
		/// <param name="compatibilityMode">logical borders of the child</param>
		/// <remarks>
		/// <para>If <paramref name="ptMother"/> has a <c>x</c> or <c>y</c> component <c>=0</c> there will done nothing.</para>
		/// </remarks>
		public void Push(DrawingPoint ptMother, DrawingRectangle rPosition, TransformationFlags flags, int iFrameWidth, bool compatibilityMode = true)
		{
			// Set before the zero check, so a Push with a zero mother size still switches the
			// Transform methods to the mapping path.
			_bTransformed = true;

			if (ptMother.X == 0 || ptMother.Y == 0)
				return; // no need to do anything

			Child child = new Child(rPosition);

			int iFrameCorrectionSize;
			int iFrameCorrectionOffset;
			// Example: frame width 3 gives offset 2, and size 4 in compatibility mode or 3
			// otherwise. Width below 1 gives 0 and 0.
			GetFrameShiftCorrections(iFrameWidth, compatibilityMode, out iFrameCorrectionOffset, out iFrameCorrectionSize);

			// A child whose extent equals the frame correction would scale to zero; widening both
			// axes by one keeps the factor nonzero.
			if (child.mX - child.nX == iFrameCorrectionSize || child.mY - child.nY == iFrameCorrectionSize)
			{
				// resize handle is below drawing point:
				//		.-----------.
				//		|           |
				//		|           |
				//		|           |
				//		|           |
				//		::::::::::::x
				//		|           |
				//		.-----------.
				child.mX++;
				child.mY++;
			}

			// The offset is added before the scale changes, so the child origin is placed with the
			// parent's scale, not the child's own.
			_dXOffset += (child.nX * _dXMul / _dXDiv) + iFrameCorrectionOffset;
			_dYOffset += (child.nY * _dYMul / _dYDiv) + iFrameCorrectionOffset;

			// Scrollable has the value 3, which includes Fixed, so it is treated as fixed: only
			// the offset is applied.
			if ((flags & TransformationFlags.Fixed) == 0) // only if not fixed
			{
				if ((flags & TransformationFlags.Isotropic) != 0) // but only if we're isotropic
				{																
					// Picks the axis with the smaller child-to-mother ratio so the content fits
					// both ways. Example: mother 100x50, child 210x110 gives 2.1 against 2.2, so
					// both axes use 210/100.
					if ((child.mX - child.nX) / ptMother.X <= (child.mY - child.nY) / ptMother.Y)
					{
						_dXMul *= (child.mX - child.nX - iFrameCorrectionSize);
						_dXDiv *= ptMother.X;
						_dYMul *= (child.mX - child.nX - iFrameCorrectionSize);
						_dYDiv *= ptMother.X;
					}
					else
					{
						_dXMul *= (child.mY - child.nY - iFrameCorrectionSize);
						_dXDiv *= ptMother.Y;
						_dYMul *= (child.mY - child.nY - iFrameCorrectionSize);
						_dYDiv *= ptMother.Y;
					}
				}
				else
				{
					// Example: mother 100x50, child 210x110, no frame: X scale becomes 210/100 =
					// 2.1 and Y scale 110/50 = 2.2.
					_dXMul *= (child.mX - child.nX - iFrameCorrectionSize);
					_dXDiv *= ptMother.X;
					_dYMul *= (child.mY - child.nY - iFrameCorrectionSize);
					_dYDiv *= ptMother.Y;
				}
			}
		}

		/// <summary>
		/// Reverse of <see cref="Push"/>.
		/// </summary>
		/// <param name="ptMother">the mother size to map</param>
		/// <param name="rPosition">the child position rectangle, where one corner must have x=0 and the other must have x = parent.x (same for y)</param>
		/// <param name="iFrameWidth">the frame width of the child, use this to simulate all child FBD elements with this instance.</param>
		/// <param name="flags">mapping flags</param>
		/// <param name="compatibilityMode">logical borders of the child</param>
		/// <remarks>
		/// <para>If <paramref name="ptMother"/> has a <c>x</c> or <c>y</c> component <c>=0</c> there will done nothing.</para>
		/// </remarks>
		public void Pop(DrawingPoint ptMother, DrawingRectangle rPosition, TransformationFlags flags, int iFrameWidth, bool compatibilityMode = true)
		{
			// Pop has to see the same arguments as the matching Push; with a zero mother size
			// neither changes the scale or offset.
			if (ptMother.X == 0 || ptMother.Y == 0)
				return; // no need to do anything

			Child child = new Child(rPosition);

			int iFrameCorrectionSize;
			int iFrameCorrectionOffset;
			GetFrameShiftCorrections(iFrameWidth, compatibilityMode, out iFrameCorrectionOffset, out iFrameCorrectionSize);

			if (child.mX - child.nX == iFrameCorrectionSize || child.mY - child.nY == iFrameCorrectionSize)
			{
				// resize handle is below drawing point:
				//		.-----------.
				//		|           |
				//		|           |
				//		|           |
				//		|           |
				//		::::::::::::x
				//		|           |
				//		.-----------.
				child.mX++;
				child.mY++;
			}

			// Scale is undone before the offset so the offset is removed with the same parent
			// scale Push used to add it.
			if ((flags & TransformationFlags.Fixed) == 0) // only if not fixed
			{
				if ((flags & TransformationFlags.Isotropic) != 0) // but only if we're isotropic
				{
					if ((child.mX - child.nX) / ptMother.X <= (child.mY - child.nY) / ptMother.Y)
					{
						_dXMul /= (child.mX - child.nX - iFrameCorrectionSize);
						_dXDiv /= ptMother.X;
						_dYMul /= (child.mX - child.nX - iFrameCorrectionSize);
						_dYDiv /= ptMother.X;
					}
					else
					{
						_dXMul /= (child.mY - child.nY - iFrameCorrectionSize);
						_dXDiv /= ptMother.Y;
						_dYMul /= (child.mY - child.nY - iFrameCorrectionSize);
						_dYDiv /= ptMother.Y;
					}
				}
				else
				{
					_dXMul /= (child.mX - child.nX - iFrameCorrectionSize);
					_dXDiv /= ptMother.X;
					_dYMul /= (child.mY - child.nY - iFrameCorrectionSize);
					_dYDiv /= ptMother.Y;
				}
			}

			// Mirrors Push; together with the scale step this restores the exact state from before
			// the Push, up to floating point error.
			_dXOffset -= (child.nX * _dXMul / _dXDiv) + iFrameCorrectionOffset;
			_dYOffset -= (child.nY * _dYMul / _dYDiv) + iFrameCorrectionOffset;
		}

		/// <summary>
		/// Returns a matrix that contains the same transformation as done by pushing the same params.
		/// </summary>
		/// <param name="ptMother">the mother size to map</param>
		/// <param name="rPosition">the child position rectangle, where one corner must have x=0 and the other must have x = parent.x (same for y)</param>
		/// <param name="iFrameWidth">the frame width of the child, use this to simulate all child FBD elements with this instance.</param>
		/// <param name="flags">mapping flags</param>
		/// <param name="compatibilityMode">logical borders of the child</param>
		/// <returns>
		/// <para>A matrix which would map like <see cref="Push"/> with the same params.</para>
		/// <para>if <paramref name="ptMother"/> has a <c>x</c> or <c>y</c> component <c>=0</c> there will be returned the identity matrix.</para>
		/// </returns>
		public System.Drawing.Drawing2D.Matrix GetTransformationMatrix(DrawingPoint ptMother, DrawingRectangle rPosition, TransformationFlags flags, int iFrameWidth, bool compatibilityMode = true)
		{
			// The identity matrix here matches Push, which changes nothing for a zero mother size.
			if (ptMother.X == 0 || ptMother.Y == 0)
				return new System.Drawing.Drawing2D.Matrix();	// no need to do anything
			System.Drawing.Drawing2D.Matrix mResult = new System.Drawing.Drawing2D.Matrix();

			Child child = new Child(rPosition);

			int iFrameCorrectionSize;
			int iFrameCorrectionOffset;
			GetFrameShiftCorrections(iFrameWidth, compatibilityMode, out iFrameCorrectionOffset, out iFrameCorrectionSize);

			if (child.mX - child.nX == iFrameCorrectionSize || child.mY - child.nY == iFrameCorrectionSize)
			{
				// resize handle is below drawing point:
				//		.-----------.
				//		|           |
				//		|           |
				//		|           |
				//		|           |
				//		::::::::::::x
				//		|           |
				//		.-----------.
				child.mX++;
				child.mY++;
			}

			// Unlike Push, only this child's own offset and scale go in; the state already pushed
			// is not included.
			float x = (float)(child.nX + iFrameCorrectionOffset);
			float y = (float)(child.nY + iFrameCorrectionOffset);
			// Matrix operations prepend by default, so a point is scaled first and then
			// translated, matching the order in Push.
			mResult.Translate(x, y);
			if ((flags & TransformationFlags.Fixed) == 0) // only if not fixed
			{
				float fScaleX;
				float fScaleY;
				if ((flags & TransformationFlags.Isotropic) != 0) // but only if we're isotropic
				{
					if ((child.mX - child.nX) / ptMother.X <= (child.mY - child.nY) / ptMother.Y)
						fScaleY = fScaleX = (float)(child.mX - child.nX - iFrameCorrectionSize) / ptMother.X;
					else
						fScaleY = fScaleX = (float)(child.mY - child.nY - iFrameCorrectionSize) / ptMother.Y;
				}
				else
				{
					fScaleX = (float)(child.mX - child.nX - iFrameCorrectionSize) / ptMother.X;
					fScaleY = (float)(child.mY - child.nY - iFrameCorrectionSize) / ptMother.Y;
				}
				mResult.Scale(fScaleX, fScaleY);
			}
			return mResult;
		}

		/// <summary>
		/// Resets this instance to identity mapping.
		/// </summary>
		public void Reset()
		{
			_dXOffset = _dYOffset = 0;
			// Identity: offset 0 and scale 1/1.
			_dXMul = _dXDiv = _dYMul = _dYDiv = 1;

			_bTransformed = false;
		}

		/// <summary>
		/// Transforms a rectangle to the this instance mapping.
		/// </summary>
		/// <param name="rectOrg">the original rectangle</param>
		/// <returns>the mapped rectangle</returns>
		public DrawingRectangle TransformRectangle(DrawingRectangle rectOrg)
		{
			// Each corner is mapped and rounded separately, so the width is recomputed from the
			// rounded edges and not scaled directly.
			if (_bTransformed)
				return DrawingRectangle.FromLTRB( TransformIntX(rectOrg.Left), TransformIntY(rectOrg.Top), TransformIntX(rectOrg.Right), TransformIntY(rectOrg.Bottom) );

			return rectOrg;
		}

		/// <summary>
		/// Transforms a rectangle to the this instance mapping.
		/// </summary>
		/// <param name="rectOrg">the original rectangle</param>
		/// <returns>the mapped rectangle</returns>
		public System.Drawing.RectangleF TransformRectangle(System.Drawing.RectangleF rectOrg)
		{
			if (_bTransformed)
				return System.Drawing.RectangleF.FromLTRB(TransformFloatX(rectOrg.Left), TransformFloatY(rectOrg.Top), TransformFloatX(rectOrg.Right), TransformFloatY(rectOrg.Bottom));

			return rectOrg;
		}

		/// <summary>
		/// Transforms a rectangle to the this instance mapping but doing a lesser rounding
		/// </summary>
		/// <param name="rectOrg">the original rectangle</param>
		/// <returns>the mapped rectangle</returns>
		/// <remarks>
		/// Doing a lesser rounding is for rendering non FBD elements used outside of FBD(which looks wrong when using the standard rounding)
		/// </remarks>
		public DrawingRectangle TransformRectangleExact(DrawingRectangle rectOrg)
		{
			// Maps exactly like TransformRectangle.
			if (_bTransformed)
				return DrawingRectangle.FromLTRB(TransformIntX(rectOrg.Left), TransformIntY(rectOrg.Top), TransformIntX(rectOrg.Right), TransformIntY(rectOrg.Bottom));
			
			return rectOrg;
		}

		/// <summary>
		/// Transforms the specified points to this instance mapping.
		/// </summary>
		/// <param name="pointsOrg">points to transform</param>
		/// <returns>the transformed points.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="pointsOrg"/> was <c>null</c>.</exception>
		public DrawingPoint[] TransformPoints(DrawingPoint[] pointsOrg)
		{
			if (pointsOrg == null)
				throw new ArgumentNullException("pointsOrg");

			if (_bTransformed)
			{
				DrawingPoint[] pPoints = new DrawingPoint[pointsOrg.Length];
				for (int i = 0; i < pPoints.Length; ++i)
				{
					pPoints[i].X = TransformIntX(pointsOrg[i].X);
					pPoints[i].Y = TransformIntY(pointsOrg[i].Y);
				}
				return pPoints;
			}

			// The caller gets the same array back, not a copy, when no Push has happened.
			return pointsOrg;
		}

		/// <summary>
		/// Transforms the specified points to this instance mapping.
		/// </summary>
		/// <param name="pointsOrg">points to transform</param>
		/// <returns>the transformed points.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="pointsOrg"/> was <c>null</c>.</exception>
		public System.Drawing.PointF[] TransformPoints(System.Drawing.PointF[] pointsOrg)
		{
			if (pointsOrg == null)
				throw new ArgumentNullException("pointsOrg");

			if (_bTransformed)
			{
				System.Drawing.PointF[] pPoints = new System.Drawing.PointF[pointsOrg.Length];
				for (int i = 0; i < pPoints.Length; ++i)
				{
					pPoints[i].X = TransformFloatX(pointsOrg[i].X);
					pPoints[i].Y = TransformFloatY(pointsOrg[i].Y);
				}
				return pPoints;
			}

			// The caller gets the same array back, not a copy, when no Push has happened.
			return pointsOrg;
		}

		/// <summary>
		/// Transforms an <see cref="System.Int32"/> to this instance mapping.
		/// </summary>
		/// <param name="iOrg">the <see cref="System.Int32"/> value to map.</param>
		/// <returns></returns>
		public int TransformInt(int iOrg)
		{
			// A length, not a position: uses the vertical scale only and no offset. Adding 0.5 and
			// then truncating rounds half up for non-negative values only; negative results are
			// rounded toward zero.
			return (int)( TransformDoubleYWithoutOffset( iOrg ) + 0.5 );
		}

		/// <summary>
		/// Transforms an <see cref="System.Double"/> to this instance mapping.
		/// </summary>
		/// <param name="dOrg">the <see cref="System.Double"/> value to map.</param>
		/// <returns></returns>
		public double TransformDouble(double dOrg)
		{
			return TransformDoubleYWithoutOffset( dOrg );
		}

		/// <summary>
		/// Gets the horizontal scaling factor.
		/// </summary>
		/// <remarks>
		/// This is not exact, only an approximation.
		/// If only <see cref="Push"/>ing is used this thing will stand a rounding correction, ie factor <c>=(SizeX-1)/(Parent.SizeX-1)</c>
		/// </remarks>
		public float HorizontalScaleFactor
		{
			get
			{
				System.Diagnostics.Debug.Assert(_dXDiv != 0);
				return (float)(_dXMul / _dXDiv);
			}
		}

		/// <summary>
		/// Gets the vertical scaling factor.
		/// </summary>
		/// <remarks>
		/// This is not exact, only an approximation.
		/// If only <see cref="Push"/>ing is used this thing will stand a rounding correction, ie factor <c>=(SizeX-1)/(Parent.SizeX-1)</c>
		/// </remarks>
		public float VerticalScaleFactor
		{
			get
			{
				System.Diagnostics.Debug.Assert(_dYDiv != 0);
				return (float)(_dYMul / _dYDiv);
			}
		}

		#region Privates

		private void GetFrameShiftCorrections(int iFrameWidth, bool compatibilityMode, out int iFrameCorrectionOffset, out int iFrameCorrectionSize)
		{
			if (iFrameWidth < 1)
			{
				iFrameCorrectionOffset = 0;
				iFrameCorrectionSize = 0;
				return;
			}
			
			// Half the frame width, rounded up: width 1 gives 1, width 4 gives 2.
			iFrameCorrectionOffset = (iFrameWidth+1)/2;
			
			if (compatibilityMode)
				iFrameCorrectionSize = iFrameWidth + 1;
			else
				iFrameCorrectionSize = iFrameWidth;
		}

		private int TransformIntX(int i)
		{
			// Rounds like TransformInt: half up for non-negative values, toward zero for negative
			// ones.
			return (int)( TransformDoubleX( i ) + 0.5 );
		}

		private int TransformIntY(int i)
		{
			return (int)( TransformDoubleY( i ) + 0.5 );
		}

		private double TransformDoubleX(double d)
		{
			return (d * _dXMul / _dXDiv) + _dXOffset;
		}

		private double TransformDoubleY(double d)
		{
			return (d * _dYMul / _dYDiv) + _dYOffset;
		}

		private float TransformFloatX(float d)
		{
			return (float)TransformDoubleX(d);
		}

		private float TransformFloatY(float d)
		{
			return (float)TransformDoubleY(d);
		}

		private double TransformDoubleXWithoutOffset( double d )
		{
			return d * _dXMul / _dXDiv;
		}

		private double TransformDoubleYWithoutOffset( double d )
		{
			return d * _dYMul / _dYDiv;
		}
		#endregion Privates
	}
}
