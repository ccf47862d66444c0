/*
 * Curve holds header settings and a list of time/value points, and Save writes the header followed
 * by the points to a BinaryWriter, sorted by time. Points are stored in the order they are added
 * and are sorted only while saving. ByteLength is read from the point count at the moment it is
 * called, so adding points changes the length that is written.
 */
using System;
using System.Linq;
using Microsoft.Practices.ObjectBuilder2;

namespace Lanrovel.Motion.Implementations.Presenter
{
	[CLSCompliant(false)]
	public class Curve
	{
		readonly System.Collections.Generic.List<CurvePoint> points;
		ushort flags;
		uint refreshRate ;
		double maxVelocity;
		double maxAcceleration;
		uint offset ;

		/// <summary>
		/// A negative offset wraps when cast to uint (-1 becomes 4294967295). Capacity only
		/// presizes the list, and a negative value makes the List constructor throw.
		/// </summary>
		public Curve(ushort flags, uint refreshRate, double maxVelocity, double maxAcceleration, int offset, int capacity)
		{
			points = new System.Collections.Generic.List<CurvePoint>(capacity);
			Offset = (uint)offset;
			Flags = flags;
			RefreshRate = refreshRate;
			MaxVelocity = maxVelocity;
			MaxAcceleration = maxAcceleration;
		}

		public char[] Type
		{
			get
			{
				return StringTable.GetString(9602).ToCharArray();
			}
		}

	    public ushort Flags
	    {
	        get { return flags; }
	        private set { flags = value;}
	    }
		public virtual uint ByteLength
		{
			// The length grows by one fixed per-point size for each point in the list.
			get { return (uint)(ConstantTable.Get(15) + Points.Count * ConstantTable.Get(10)); }
        }

	    public uint RefreshRate
	    {
	        get { return refreshRate; }
	        private set { refreshRate = value;}
	    }

	    public double MaxVelocity
	    {
	        get { return maxVelocity; }
	        private set { maxVelocity = value;}
	    }
		public double MaxAcceleration
	    {
	        get { return maxAcceleration; }
	        private set { maxAcceleration = value;}
	    }
	    public uint Offset
	    {
	        get { return offset; }
	        private set { offset = value;}
	    }
		public void Save(System.IO.BinaryWriter writer)
		{
			// OrderBy is deferred and stable, so points with equal Time keep their insertion
			// order. Count() and ForEach each enumerate the query and sort it again.
			var sortedPoints = Points.OrderBy(point => point.Time);
			writer.Write(Flags);
			writer.Write(RefreshRate);
			writer.Write(ByteLength);
			writer.Write(MaxVelocity);
			writer.Write(MaxVelocity);
			writer.Write(MaxAcceleration);
			writer.Write(Offset);
			// The count is written before the point records so a reader knows how many follow.
			writer.Write((uint)sortedPoints.Count());
			sortedPoints.ForEach(point=>WritePoint(point, writer));
		}

		void WritePoint(CurvePoint point, System.IO.BinaryWriter writer)
		{
			// Each point is written as two doubles, time first and then value.
			writer.Write(point.Time);
			writer.Write(point.Value);
		}

		public void AddPoint(CurvePoint point)
		{
			Points.Add(point);
		}

		/// <summary>
		/// This returns the live list, so callers can add or remove points without going through
		/// AddPoint.
		/// </summary>
		public System.Collections.Generic.List<CurvePoint> Points
		{
			get
			{
				return points;
			}
		}
	}

	/// <summary>
	/// CurvePoint cannot change after construction because its setters are private.
	/// </summary>
	[CLSCompliant(false)]
	public class CurvePoint
	{
		double time;
		double value;

		public CurvePoint(double time, double value)
		{
			Time = time;
			Value = value;
		}

		public double Time
		{
			get { return time; }
			private set { time = value;}
		}

		public double Value
		{
			get { return this.value; }
			private set { this.value = value;}
		}
	}
}
