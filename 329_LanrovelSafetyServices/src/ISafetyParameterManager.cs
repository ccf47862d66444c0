/*
 * Holds the current parameter set: created from a safety option description, reset or removed, and
 * exposed as read-only values with a checksum. Values are set singly or in bulk and looked up by
 * parameter, and VerifyParameterValue checks a candidate given as a string, an object or a
 * parameter value. Further calls give each parameter's display state and its related-parameter
 * display value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface ISafetyParameterManager
{
	OperationResult CreateParameterset( ISafetyOptionDescription description );
	bool HasParameterset { get; }
	OperationResult ResetParameterset();
	void RemoveParameterset();
	Checksum ParametersetChecksum { get; }
	ReadOnlyCollection<IParameterValue> ParameterValues { get; }

	void SetParameterValue( IParameterValue value );
	void SetParameterValues( IEnumerable<IParameterValue> values );
	IParameterValue GetParameterValue( ISafetyParameter parameter );

	bool VerifyParameterValue( ISafetyParameter parameter, string value );
	bool VerifyParameterValue( ISafetyParameter parameter, object value );
	bool VerifyParameterValue( ISafetyParameter parameter, IParameterValue parameterValue );

	ParameterDisplayState GetParameterDisplayStatus( ISafetyParameter parameter );

	RelatedParameterDisplayValue GetRelatedParameterDisplayValue( ISafetyParameter parameter );
}
