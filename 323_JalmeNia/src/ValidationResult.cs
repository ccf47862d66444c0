/*
 * Collects error and warning messages with running totals; totals can include errors merged from
 * other results whose messages are not stored here.
 */
using System.Collections;

namespace JalmeNia
{
	public class ValidationResult
	{
		public ArrayList WarningList;
		public ArrayList ErrorList;
		public int CountOfAllIncludedErrors;
		public int CountOfAllIncludedWarnings;

		public ValidationResult ()
		{
			this.ErrorList = new ArrayList();
			this.WarningList = new ArrayList();
			this.CountOfAllIncludedErrors = 0;
			this.CountOfAllIncludedWarnings = 0;
		}

		public void AddError(string errorMessage)
		{
			this.ErrorList.Add(errorMessage);
			this.CountOfAllIncludedErrors ++;
		}

		public void AddWarning(string warningMessage)
		{
			this.WarningList.Add(warningMessage);
			this.CountOfAllIncludedWarnings ++;
		}

	    /// <summary>
	    /// Only the other result's totals are added, not its messages, so totals may exceed list
	    /// lengths.
	    /// </summary>
	    public void MergeWith(ValidationResult otherResult)
		{
	        this.CountOfAllIncludedErrors += otherResult.CountOfAllIncludedErrors;
	        this.CountOfAllIncludedWarnings += otherResult.CountOfAllIncludedWarnings;
		}

		/// <summary>
		/// Resets lists and totals, so earlier merged counts are dropped too.
		/// </summary>
		public void Clear()
		{
		    this.ErrorList.Clear();
		    this.WarningList.Clear();
		    this.CountOfAllIncludedErrors = 0;
		    this.CountOfAllIncludedWarnings = 0;
		}
	}
}
