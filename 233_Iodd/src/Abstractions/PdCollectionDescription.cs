/*
 * Builds a list of process data descriptions from a parsed collection and finds entries by id.
 * ProcessDataDescriptions stays null unless at least one entry reads successfully, so callers must
 * expect null.
 */
using System.Collections.Generic;

namespace Iodd.Abstractions
{
	public class PdCollectionDescription
	{
		/// <summary>
		/// processDataCollection must be non-null. Entries for which PdDescription.Read returns
		/// null are dropped.
		/// </summary>
		static internal PdCollectionDescription Read(IoLinkDeviceDescription ioLinkDeviceDescription, ProcessDataCollectionT processDataCollection, string languageId)
		{
			var result = new PdCollectionDescription();
			if (processDataCollection.ProcessDataItems == null)
			{
				return result;
			}

			foreach (var processDataT in processDataCollection.ProcessDataItems)
			{
				var pdDescription = PdDescription.Read(ioLinkDeviceDescription, processDataT, languageId);
				if (pdDescription != null)
				{
					if (result.ProcessDataDescriptions == null)
					{
						result.ProcessDataDescriptions = new List<PdDescription>();
					}
					result.ProcessDataDescriptions.Add(pdDescription);
				}
			}

			return result;
		}

		/// <summary>
		/// A null or empty id yields null; otherwise a linear search in which the first matching Id
		/// wins.
		/// </summary>
		public PdDescription GetPdDescription(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			if (this.ProcessDataDescriptions == null)
			{
				return null;
			}

			foreach (var pdDescription in this.ProcessDataDescriptions)
			{
				if (pdDescription.Id.Equals(id))
				{
					return pdDescription;
				}
			}
			return null;
		}

		public List<PdDescription> ProcessDataDescriptions { get; set; }
	}
}
