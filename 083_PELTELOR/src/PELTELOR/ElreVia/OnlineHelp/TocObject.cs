/*
 * Maps table-of-contents JSON through Newtonsoft.Json. TocObject is the node written out: its
 * class is always "topic-link section", and a null children list is omitted.
 * TocObjectTopLevelInput is only read in and accepts either an append_below or an insert_after
 * placement, rejecting the second with an error in the offline help message category.
 */
namespace PELTELOR.ElreVia.OnlineHelp
{
	using System.CodeDom.Compiler;
	using Newtonsoft.Json;
	
	public class TocObject
	{
		/// <summary>
		/// Every serialized node reports this value; the class property ignores whatever is
		/// assigned to it.
		/// </summary>
		private const string classDefault = "topic-link section";

		public TocObject()
		{
		}

		/// <summary>
		/// transfer the input to the output
		/// </summary>
		/// <param name="toplevelObj"></param>
		public TocObject(TocObjectTopLevelInput toplevelObj)
		{
			this.url = toplevelObj?.url;
			this.text = toplevelObj?.text;
			// The children list is shared with the input object, not copied.
			this.children = toplevelObj?.children;
		}

		public string url { get; set; }
		public string text { get; set; }

		// parameter 'class' is fix, we don't need it
		public string @class { get { return classDefault; } set { } }

		// avoid null values!
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.List<TocObject> children { get; set; }
	}

	
	// *** the following objects are input only! ***

	public class TocObjectTopLevelInput
	{
		public string url { get; set; }
		public string text { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.List<TocObject> children { get; set; }

		private string appendBelow;
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string append_below
		{
			get { return appendBelow;}
			set
			{
				// Whichever placement is set first wins: with insert_after already set,
				// append_below is cleared and one error is logged; an empty string does not block
				// the other.
				if (string.IsNullOrEmpty(insertAfter))
				{
					// allow only one!
					appendBelow = value;
				}
				else
				{
					APEnvironment.MessageStorage.AddMessage(OfflineHelpMessage.Category,
						new OfflineHelpMessage(
							string.Format(Strings.OfflineHelp_DuplicateInsert), PELTELOR.ElreVia.Core.Messages.Severity.Error));
					appendBelow = null;
				}
			}
		}

		private string insertAfter;
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string insert_after
		{
			get { return insertAfter; }
			set
			{
				if (string.IsNullOrEmpty(appendBelow))
				{
					// allow only one!
					insertAfter = value;
				}
				else
				{
					APEnvironment.MessageStorage.AddMessage(OfflineHelpMessage.Category,
						new OfflineHelpMessage(
							string.Format(Strings.OfflineHelp_DuplicateInsert), PELTELOR.ElreVia.Core.Messages.Severity.Error));
					insertAfter = null;
				}
			}
		}
	}
}
