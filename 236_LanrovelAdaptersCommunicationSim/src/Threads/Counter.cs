/*
 * Counter is a simulation thread that, on each Execute tick, reads one device parameter, adds Step
 * to it and writes it back, wrapping between LowValue and HighValue. The parameter comes from the
 * constructor or from Code/SubCode or Index/SubIndex attributes in Initialize. EvaluatePatameter
 * then seeds the range and step from the parameter's LXD limits, falling back to 0 to 100 with
 * step 1. Step, LowLimit and HighLimit attributes are applied last, so they override those limits.
 */
using System;
using System.Globalization;
using System.Xml;

using Lanrovel.Adapters.Communication.Simulation;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.Threads
{
	public class Counter : DeviceThread
	{
		/// <summary>
		/// Leaves ParameterId unset, so Initialize must supply it before Execute runs.
		/// </summary>
		public Counter(SimulatedDevice device)
			:base(device)
		{
		}

		public Counter(SimulatedDevice device, ParameterId parameterId, int interval)
			:base(device, interval)
		{
			this.ParameterId = parameterId;
			this.EvaluatePatameter();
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

			// Runs after ParameterId is set and before the Step/LowLimit/HighLimit attributes
			// below, so those attributes take precedence over the limits.
			EvaluatePatameter();

			if (xmlElement.HasAttribute("Step")) { this.Step = Int64.Parse(xmlElement.GetAttribute("Step"), CultureInfo.InvariantCulture); }
			if (xmlElement.HasAttribute("LowLimit")) { this.LowValue = Int64.Parse(xmlElement.GetAttribute("LowLimit"), CultureInfo.InvariantCulture); }
			if (xmlElement.HasAttribute("HighLimit")) { this.HighValue = Int64.Parse(xmlElement.GetAttribute("HighLimit"), CultureInfo.InvariantCulture); }
		}

		private void EvaluatePatameter()
		{
			LXDLimits limits = null;

			CodeId codeId = ParameterId as CodeId;
			if (codeId != null) { limits = Device.GetLxdCode(codeId).Limits; }

			IndexId indexId = ParameterId as IndexId;
			if (indexId != null) { limits = Device.GetLxdObject(indexId).Limits; }

			// Limits stay null when the id is neither a CodeId nor an IndexId, or when the LXD
			// entry has no limits; the 0 to 100, step 1 defaults then apply.
			if (limits != null)
			{
				this.LowValue = Int64.Parse(limits.LowLimit, CultureInfo.InvariantCulture);
				this.HighValue = Int64.Parse(limits.HighLimit, CultureInfo.InvariantCulture);
				if (limits.Step != null)
				{
					this.Step = Int64.Parse(limits.Step, CultureInfo.InvariantCulture);
				}
				else
				{
					this.Step = 1;
				}
			}
			else
			{
				this.LowValue = 0;
				this.HighValue = 100;
				this.Step = 1;
			}
		}

		public ParameterId ParameterId { get; private set; }
		public Int64 LowValue { get; set; }
		public Int64 HighValue { get; set; }
		public Int64 Step { get; set; }

		protected override void Execute()
		{
			var parameterValue = Device.GetParameterValue(this.ParameterId);
			Int64 newValue = Convert.ToInt64(parameterValue, CultureInfo.InvariantCulture);
			
			newValue = newValue + Step;

			// Wraps in both directions: with 0 to 100 and Step 1, a value of 100 becomes 101 and
			// then 0; with Step -1, a value of 0 becomes -1 and then 100.
			if (newValue < LowValue) { newValue = HighValue; }
			if (newValue > HighValue) { newValue = LowValue; }

			// Converts back to the runtime type of the value just read, so the parameter keeps its
			// stored type.
			Device.SetParameterValue(this.ParameterId, Convert.ChangeType(newValue, parameterValue.GetType(), CultureInfo.InvariantCulture));
		}
	}
}
