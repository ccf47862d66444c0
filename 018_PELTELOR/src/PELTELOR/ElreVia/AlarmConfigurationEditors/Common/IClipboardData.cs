/*
 * Archivable clipboard payload that names its own data format.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
	interface IClipboardData : IArchivable
	{
		String Format { get; }
	}
}
