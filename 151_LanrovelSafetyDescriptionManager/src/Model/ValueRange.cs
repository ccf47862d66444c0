/*
 * Holds an untyped minimum, maximum and step for a value range; only the step can change after
 * construction.
 */
using System;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DescriptionManager.Model
{
	public class ValueRange : IValueRange
	{
		public ValueRange(object minimum, object maximum, Object valueStep)
		{
			Minimum = minimum;
			Maximum = maximum;
			ValueStep = valueStep;
		}

		public object Minimum { get; private set; }
		public object Maximum { get; private set; }
		public object ValueStep { get; set; }
	}
}
