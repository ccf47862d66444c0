namespace Engineering.Model.IoLink
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Iodd.Abstractions;
	using Iodd.ApplicationConfiguration;

	using Lanrovel.Model.Parameter;

	/// <summary>
	/// Class contains static helper methods to extract information from application model objects required for Iodd Engineering API objects.
	/// </summary>
	public class NonIoLinkInputSignalFlow : NonIoLinkSignalFlow
	{
		/// <summary>
		/// Gets or sets the output pins and signal selections values.
		/// </summary>
		public SortedDictionary<int, int> PinsAndSignalSelectionValues { get; protected set; }

		/// <summary>
		/// Gets the pins and destination usages.
		/// </summary>
		public SortedDictionary<int, List<IParameter>> PinsAndDestinationUsages { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="NonIoLinkInputSignalFlow"/> class.
		/// </summary>
		public NonIoLinkInputSignalFlow()
		{
			this.PinsAndSignalSelectionValues = new SortedDictionary<int, int>();
			this.PinsAndDestinationUsages = new SortedDictionary<int, List<IParameter>>();
		}

		/// <summary>
		/// Derived types override this so the clone keeps their runtime type.
		/// </summary>
		public virtual NonIoLinkInputSignalFlow GetClone()
		{
			var clone = new NonIoLinkInputSignalFlow();
			this.CloneMembers(clone);
			return clone;
		}

		/// <summary>
		/// Clones all members of this instance to the given clone.
		/// </summary>
		/// <param name="clone">The clone, that gets all properties of this instance assigned.</param>
		protected virtual void CloneMembers(NonIoLinkInputSignalFlow clone)
		{
			// Copy PinsAndSignalSelectionValues.
			foreach (var pin in this.PinsAndSignalSelectionValues.Keys)
			{
				// The clone starts empty; Add would throw if it already held one of these pins.
				clone.PinsAndSignalSelectionValues.Add(pin, this.PinsAndSignalSelectionValues[pin]);
			}

			// Copy PinsAndDestinationUsages.
			foreach (var pin in this.PinsAndDestinationUsages.Keys)
			{
				var pinValues = this.PinsAndDestinationUsages[pin];
				if (pinValues != null)
				{
					var clonedValues = new List<IParameter>();
					if (pinValues.Count > 0)
					{
						foreach (var pinValue in pinValues)
						{
							// Only the lists are new; the parameter objects inside are shared with
							// the original.
							clonedValues.Add(pinValue);
						}
					}

					// Pins whose list is null are not copied to the clone.
					clone.PinsAndDestinationUsages.Add(pin, clonedValues);
				}
			}
		}

		/// <summary>
		/// Removes the destination usage from this.PinsAndDestinationUsages for all pins except initiatorPin, or from all pins if initiatorPin is null.
		/// </summary>
		/// <param name="initiatorPin">The initiator pin, which is skipped. If null then find and remove all occurrences of destination usage from this.PinsAndDestinationUsages.</param>
		/// <param name="index">The index of the sensor selection, that refers to this input instance.</param>
		/// <param name="subIndex">The sub index of sensor selection, that refers to this input instance.</param>
		public void RemoveDestinationUsage(int? initiatorPin, int index, int subIndex)
		{
			// Remove deleted references from cloned list.
			foreach (var pin in this.PinsAndDestinationUsages.Keys)
			{
				{
					// A null initiator never equals a pin, so every pin is processed.
					if (initiatorPin == pin)
					{
						continue;
					}
				}

				var pinValues = this.PinsAndDestinationUsages[pin];
				if (pinValues != null)
				{
					var toRemove = new List<IIndexParameter>();
					foreach (var pinValue in pinValues)
					{
						var indexParameter = pinValue as IIndexParameter;
						if (indexParameter == null)
						{
							continue;
						}

						if (indexParameter.Index == index && indexParameter.SubIndex == subIndex)
						{
							toRemove.Add(indexParameter);
							// Only the first match on each pin is removed; a duplicate entry on
							// the same pin stays.
							break;
						}
					}

					if (toRemove.Count > 0)
					{
						foreach (var element in toRemove)
						{
							// Removal happens after the loop because changing a list while
							// enumerating it throws.
							pinValues.Remove(element);
						}
					}
				}
			}
		}
	}
}
