/*
 * Pairs a related parameter with a set of values and is returned by ISafetyParameterManager; the
 * caller's HashSet is kept, not copied.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public class RelatedParameterDisplayValue
{
	public ISafetyParameter RelatedParameter { get; }

	public HashSet<object> ForValues { get; }

	public RelatedParameterDisplayValue( ISafetyParameter relatedParameter, HashSet<object> forValue )
	{
		RelatedParameter = relatedParameter;
		ForValues = forValue;
	}
}
