/*
 * Collects the first problem reported while loading an archive: whichever of skipped data, warning
 * or cancellation arrives first becomes an IncompleteDeserializationInfo, and later reports leave
 * it unchanged.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{

	internal class LoadArchiveReporter : IArchiveReporter2, IArchiveReporter3
	{
        public void ReportDataSkipped( System.Type type, string stSerializableValueName )
        {
			// The null check keeps only the first report; Warn and Cancel use the same guard.
			if( IncompleteDeserializationInfo == null )
			{
				IncompleteDeserializationInfo = IncompleteDeserializationInfo.DataSkipped( type, stSerializableValueName );
			}
		}

		public void Warn( string stMessage )
		{
			if( IncompleteDeserializationInfo == null )
			{
				IncompleteDeserializationInfo = IncompleteDeserializationInfo.Warn( stMessage );
			}
		}

		public void Cancel( string stMessage )
		{
			if( IncompleteDeserializationInfo == null )
			{
				IncompleteDeserializationInfo = IncompleteDeserializationInfo.Cancel( stMessage );
			}
		}

		internal IncompleteDeserializationInfo IncompleteDeserializationInfo { get; private set; }
	}
}
