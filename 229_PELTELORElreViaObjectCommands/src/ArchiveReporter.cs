/*
 * Satisfies IArchiveReporter; Warn and Cancel both ignore their message.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands
{
	internal class ArchiveReporter : IArchiveReporter
	{
		public void Warn(String stMessage)
		{

		}

		public void Cancel(String stMessage)
		{

		}
	
	}
}
