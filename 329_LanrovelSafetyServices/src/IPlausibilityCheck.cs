/*
 * Checks parameter values for plausibility, either returning an error collection directly or
 * starting a check without a result; HasPlausibilityCheck reports whether one exists.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IPlausibilityCheck
{
	OperationResult<PlausibilityErrorCollection> CheckPlausibility( IEnumerable<IParameterValue> parameterValues );
	bool HasPlausibilityCheck { get; }
	void StartPlausibilityCheck( IEnumerable<IParameterValue> parameterValues );
}
