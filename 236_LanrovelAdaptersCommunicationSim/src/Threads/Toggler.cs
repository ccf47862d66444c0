/*
 * Background device task that cycles one parameter through a list of configured values, holding
 * each for a set number of Execute calls. Initialize resolves the parameter, records the runtime
 * type of its current value and writes the first entry at once. Execute counts down and moves to
 * the next entry, wrapping to the start after the last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.Threads
{
	public class Toggler : DeviceThread
	{
		private readonly List<TogglerEntry> entries = new List<TogglerEntry>();

		public Toggler(SimulatedDevice device)
			: base(device)
		{
		}

		public override void Initialize(XmlElement xmlElement)
		{
			base.Initialize(xmlElement);
			if (xmlElement.HasAttribute("Code"))
			{
				// Code takes precedence over Index and also needs SubCode. Here Index and SubIndex
				// are both decimal, unlike the hexadecimal Index of the read handlers.
				this.ParameterId = new CodeId(int.Parse(xmlElement.GetAttribute("Code"), CultureInfo.InvariantCulture), int.Parse(xmlElement.GetAttribute("SubCode"), CultureInfo.InvariantCulture));
			}
			else if (xmlElement.HasAttribute("Index"))
			{
				this.ParameterId = new IndexId(int.Parse(xmlElement.GetAttribute("Index"), CultureInfo.InvariantCulture), int.Parse(xmlElement.GetAttribute("SubIndex"), CultureInfo.InvariantCulture));
			}

			// The parameter must already hold a non-null value, because its runtime type is the
			// target for every later conversion.
			this.DataType = this.Device.GetParameterValue(this.ParameterId).GetType();
			// GetElementsByTagName searches all descendants, so nested Entry elements are included
			// in document order.
			foreach (XmlElement element in xmlElement.GetElementsByTagName("Entry"))
			{
				var toggler = new TogglerEntry(element);
				this.entries.Add(toggler);
			}

			this.CurrentIndex = 0;
			if (this.entries.Count > 0)
			{
				this.Activate(this.entries[0]);
			}
		}

		public ParameterId ParameterId { get; private set; }

		private long Duration { get; set; }

		private int CurrentIndex { get; set; }

		private Type DataType { get; set; }

		protected override void Execute()
		{
			// Example with entries (Value 1, Duration 3) and (Value 0, Duration 2): 1 is written
			// at start, the third call drops Duration to 0 and writes 0, and two calls later 1
			// returns. A Duration of 0 or less switches on the next call.
			this.Duration--;
			if (this.Duration > 0L)
			{
				return;
			}

			if (this.entries.Count == 0)
			{
				return;
			}

			this.CurrentIndex++;
			if (this.CurrentIndex >= this.entries.Count)
			{
				this.CurrentIndex = 0;
			}

			this.Activate(this.entries[this.CurrentIndex]);
		}

		private void Activate(TogglerEntry entry)
		{
			this.Duration = entry.Duration;
			// Entry values are longs converted to the parameter's type with the invariant culture.
			// A value that does not fit, such as 300 for a Byte parameter, throws
			// OverflowException.
			this.Device.SetParameterValue(this.ParameterId, Convert.ChangeType(entry.Value, this.DataType, CultureInfo.InvariantCulture));
		}

		private class TogglerEntry
		{
			public TogglerEntry(XmlElement xmlElement)
			{
				// Both attributes are required decimal integers.
				this.Value = long.Parse(xmlElement.GetAttribute("Value"), CultureInfo.InvariantCulture);
				this.Duration = long.Parse(xmlElement.GetAttribute("Duration"), CultureInfo.InvariantCulture);
			}

			public long Value { get; private set; }

			public long Duration { get; private set; }
		}
	}
}
