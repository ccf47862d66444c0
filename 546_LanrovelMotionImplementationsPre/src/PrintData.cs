/*
 * Holds the data needed to print a motion design: the X and Y measuring systems, graph images as
 * byte arrays, curve and tappet data, unit labels and track file names. Anyone can read the
 * properties, but only code in the same assembly can set them. Nothing is checked or filled in by
 * default, so each property is null until it is assigned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;


namespace Lanrovel.Motion.Implementations.Presenter
{
	public class PrintData : IPrintData
	{
		private MeasuringSystemAdapter xMeasuringSystem;

		private MeasuringSystemAdapter yMeasuringSystem;

		/// <summary>
		/// Each element is a raw byte array. The read-only wrapper blocks adding or removing items
		/// through it, but not changing the bytes inside an array.
		/// </summary>
		private ReadOnlyCollection<byte[]> graphBitmaps;

		private ReadOnlyCollection<CurveDataBase> curveData;

		private ReadOnlyCollection<TappetDataBase> tappetData;

		/// <summary>
		/// The three unit strings are passed through unchanged, so any formatting is up to the code
		/// that assigns them.
		/// </summary>
		private string velocityUnit;

		private string accelerationUnit;

		private string jerkUnit;

        private string camTrackFileName;

		private List<string> tappetTrackFileNames;
		
		public MeasuringSystemAdapter XMeasuringSystem
		{
			get
			{
				return this.xMeasuringSystem;
			}
			internal set
			{
				this.xMeasuringSystem = value;
			}
		}

		public MeasuringSystemAdapter YMeasuringSystem
		{
			get
			{
				return this.yMeasuringSystem;
			}
			internal set
			{
				this.yMeasuringSystem = value;
			}
		}

		public ReadOnlyCollection<byte[]> GraphBitmaps
		{
			get
			{
				return this.graphBitmaps;
			}
			internal set
			{
				this.graphBitmaps = value;
			}
		}

		public ReadOnlyCollection<CurveDataBase> CurveDataCollection
		{
			get
			{
				return this.curveData;
			}
			internal set
			{
				this.curveData = value;
			}
		}

		public ReadOnlyCollection<TappetDataBase> TappetDataCollection
		{
			get
			{
				return this.tappetData;
			}
			internal set
			{
				this.tappetData = value;
			}
		}

		public string VelocityUnit
		{
			get
			{
				return this.velocityUnit;
			}
			internal set
			{
				this.velocityUnit = value;
			}
		}

		public string AccelerationUnit
		{
			get
			{
				return this.accelerationUnit;
			}
			internal set
			{
				this.accelerationUnit = value;
			}
		}

		public string JerkUnit
		{
			get
			{
				return this.jerkUnit;
			}
			internal set
			{
				this.jerkUnit = value;
			}
		}

        public string CamTrackFileName
        {
            get
            {
                return this.camTrackFileName;
            }
            internal set
            {
                this.camTrackFileName = value;
            }
        }

		/// <summary>
		/// A plain List, unlike the collections above. Any holder of the reference can add or
		/// remove names, even though only the assembly can replace the list itself.
		/// </summary>
		public List<string> TappetTrackFileNames
		{
			get
			{
				return this.tappetTrackFileNames;
			}
			internal set
			{
				this.tappetTrackFileNames = value;
			}
		}
	}
}
