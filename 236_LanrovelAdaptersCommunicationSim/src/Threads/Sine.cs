/*
 * Sine is a simulation thread that writes one sine-wave sample to a device parameter on each
 * Execute tick. Initialize selects the parameter from Code/SubCode or Index/SubIndex attributes
 * and applies defaults of step 6 degrees, offset 50 and amplitude 50. The Step, Offset and
 * Amplitude attributes then override those defaults.
 */
using System;
using System.Globalization;
using System.Xml;

using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.Threads
{
	public class Sine : DeviceThread
	{
		public Sine(SimulatedDevice device)
			:base(device)
		{
		}

		public override void Initialize(XmlElement xmlElement)
		{
			base.Initialize(xmlElement);

			if (xmlElement.HasAttribute("Code"))
			{
				this.ParameterId = new CodeId(Int32.Parse(xmlElement.GetAttribute("Code"), CultureInfo.InvariantCulture), Int32.Parse(xmlElement.GetAttribute("SubCode"), CultureInfo.InvariantCulture));
			}
			else if (xmlElement.HasAttribute("Index"))
			{
				this.ParameterId = new IndexId(Int32.Parse(xmlElement.GetAttribute("Index"), CultureInfo.InvariantCulture), Int32.Parse(xmlElement.GetAttribute("SubIndex"), CultureInfo.InvariantCulture));
			}

			this.Current = 0;
			this.Step = 6;
			this.Offset = 50;
			this.Amplitude = 50;
			// Captures the type of the current value so that every later write keeps it; the
			// parameter must already hold a value here.
			this.DataType = Device.GetParameterValue(this.ParameterId).GetType();

			if (xmlElement.HasAttribute("Step")) { this.Step = Int64.Parse(xmlElement.GetAttribute("Step"), CultureInfo.InvariantCulture); }
			if (xmlElement.HasAttribute("Offset")) { this.Offset = Int64.Parse(xmlElement.GetAttribute("Offset"), CultureInfo.InvariantCulture); }
			if (xmlElement.HasAttribute("Amplitude")) { this.Amplitude = Int64.Parse(xmlElement.GetAttribute("Amplitude"), CultureInfo.InvariantCulture); }

		}
		
		public ParameterId ParameterId { get; private set; }
		private Int64 Current { get; set; }
		public Int64 Step { get; set; }
		public Int64 Offset { get; set; }
		public Int64 Amplitude { get; set; }
		private Type DataType { get; set; }

		protected override void Execute()
		{
			// Current is in degrees: with the defaults, 90 gives 50 + 50 = 100 and 270 gives 0.
			Double newValue = Math.Sin((Double)Current / 180 * Math.PI) * Amplitude + Offset;
			Current += Step;
			if (Current < 0) { Current += 360; }
			// Keeps Current between 0 and 360 for positive or negative steps; 360 itself is kept
			// and yields the same sample as 0.
			if (Current > 360) { Current -= 360; }
			// For integer types, Convert.ChangeType rounds the double rather than truncating it.
			Device.SetParameterValue(this.ParameterId, Convert.ChangeType(newValue, DataType, CultureInfo.InvariantCulture));
		}
	}
}
