/*
 * Bundles the outcomes of batched parameter reads and writes. Each result type copies the given
 * per-parameter results into a read-only list, counts the failed ones, and prints a result count
 * when the base reports success. MonitoringResultsPerGroup collects monitoring results for one
 * group, with a counter that starts at zero.
 */
namespace Soltano.Service.Worker
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Globalization;
	using Soltano.Service.Contracts;

	internal class MonitoringResultsPerGroup
	{
		public List<MonitoringParameterResult> Results;

		public uint PreRxItems;

		public MonitoringResultsPerGroup()
		{
			Results = new List<MonitoringParameterResult>();

			PreRxItems = 0;
		}
	}

	public class ReadParametersResult : ServerResult
	{
		public ReadOnlyCollection<ReadParameterResult> ReadResults { get; }

		public ReadParametersResult(IEnumerable<ReadParameterResult> readResults, Error error) : base(error)
		{
			// Copying into a new list means later changes to the caller's sequence do not alter
			// ReadResults; a null sequence throws here.
			var readResultList = new List<ReadParameterResult>(readResults);
			ReadResults = new ReadOnlyCollection<ReadParameterResult>(readResultList);
		}

		/// <summary>
		/// With only an error given, ReadResults stays null.
		/// </summary>
		public ReadParametersResult(Error error) : base(error)
		{
		}

		public override string ToString()
		{
			// Falls back to the base text when not successful or when no list was set.
			if (Success && (ReadResults != null))
			{
				return
					string.Format(CultureInfo.InvariantCulture, "Result={0} read result(s)", ReadResults.Count);
			}

			return base.ToString();
		}

		/// <summary>
		/// Counts entries whose Failed flag is set; three results with one failed give 1.
		/// </summary>
		public int ErrorCnt
		{
			get
			{
				var retVal = 0; 
				
				foreach (var i in ReadResults)
				{
					if (i.Failed)
					{
						retVal++;
					}
				}

				return retVal;
			}
		}
	}

	public class WriteParametersResult : ServerResult
	{
		public ReadOnlyCollection<WriteParameterResult> WriteResults { get; }

		public WriteParametersResult(IEnumerable<WriteParameterResult> writeResults, Error error) : base(error)
		{
			// Copied for the same reason as in ReadParametersResult.
			var readResultList = new List<WriteParameterResult>(writeResults);
			WriteResults = new ReadOnlyCollection<WriteParameterResult>(readResultList);
		}

		public WriteParametersResult(Error error) : base(error)
		{
		}

		public override string ToString()
		{
			if (Success && (WriteResults != null))
			{
				return
					string.Format(CultureInfo.InvariantCulture, "Result={0} write result(s)", WriteResults.Count);
			}

			return base.ToString();
		}

		/// <summary>
		/// Counts failed writes the same way as ReadParametersResult.ErrorCnt.
		/// </summary>
		public int ErrorCnt
		{
			get
			{
				var retVal = 0;

				foreach (var i in WriteResults)
				{
					if (i.Failed)
					{
						retVal++;
					}
				}

				return retVal;
			}
		}
	}
}
