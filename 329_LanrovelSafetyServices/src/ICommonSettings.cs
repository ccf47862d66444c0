/*
 * Settings shared by the safety services: device information, base directory, read-only and
 * report-header flags, last selected parameter group, default download password, and a
 * validation-skip query.
 */
using System.IO;
using Lanrovel.Safety.Integration.Adapters;

namespace Lanrovel.Safety.Services;

public interface ICommonSettings
{
	ISafetyDeviceInformation DeviceInformation { get; set; }

	DirectoryInfo BaseSafetyDirectory { get; }

	bool SkipValidation();

	bool IsReadOnly { get; set; }

	object LastSelectedParameterGroup { get; set; }

	bool UseReportHeader { get; set; }

	string DefaultDownloadPassword { get; set; }
}
