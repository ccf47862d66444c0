using System.Collections.Generic;
using System.Diagnostics.Contracts;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.STObject;


namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Implementing interface methods empty
	/// </summary>
	public abstract class AbstractItemProcessor : IItemProcessor2 {
		/// <summary>
		/// Called once per visited item; subclasses decide what to do with it and must accept null.
		/// </summary>
		public abstract void Process(INWLItem inwlItem);
		
		/// <summary>
		/// Lets a walker stop early; the base never asks to stop.
		/// </summary>
		public virtual bool Finished {
			get { return false; }
		}
		
		/// <summary>
		/// By default a snippet is handled like any other item, so subclasses that only override
		/// Process still see snippets.
		/// </summary>
		public virtual void ProcessSnippet(ISTSnippet snippet) {
			Process(snippet);
		}

		protected AbstractItemProcessor() {
		}
	}

	/// <summary>
	/// Iterates recursive over INWLItem objects and all STSnippets and returns the snippets in inverse order to run from inner to outer
	/// </summary>
	internal class NWLSTSnippetCollector : NWLItemFinder {
		/// <summary>
		/// Each snippet is inserted at the front, so the list ends up in reverse visiting order:
		/// visiting A, B, C yields C, B, A.
		/// </summary>
		LList<ISTSnippet> _result = new LList<ISTSnippet>();

		public NWLSTSnippetCollector(long id) : base(id) {
		}
		
		public override void ProcessSnippet(ISTSnippet snippet)
		{
			// The base call may mark the finder as finished when this snippet or one of its lines
			// carries the id.
			base.ProcessSnippet(snippet);
			_result.Insert(0, snippet);
		}

		public IList<ISTSnippet> STSnippets {
			get { return _result; }
		}
	}


	/// <summary>
	/// find INWLItem by Id
	/// </summary>
	internal class NWLItemFinder : AbstractItemProcessor {
		private long _id;
		private INWLItem _nwlitem;
		private bool _bFinished;
		
		public NWLItemFinder(long id) {
			_nwlitem = null;
			_id = id;
			_bFinished = false;
		}
		
		public override void Process(INWLItem inwlItem)	{
			// Only the first match is kept; later items with the same id are ignored.
			if (inwlItem != null && inwlItem.Id == _id && _nwlitem == null) {					// check Id of INWLItem
				_nwlitem = inwlItem;
				_bFinished = true;
			}
		}
		
		public override void ProcessSnippet(ISTSnippet snippet) {
			if (snippet != null) {
				// A snippet matches by its own id or, below, by the id of any of its text lines.
				if (snippet.Id == _id && _nwlitem == null) {					// check Id of STSnippet and ST Implementation in the STSnippet
					_nwlitem = snippet;
					_bFinished = true;
				}

				// check Text lines of ST Implementation in the STSnippet
				ISTImplementationObject ctImpl = snippet.Snippet;
				// Unlike the id check above, a line match overwrites an earlier match and stops
				// the scan at the first matching line.
				for (int i = 0; i < ctImpl.TextDocument.LineCount; i++) {
					if (ctImpl.TextDocument.GetLineId(i) == _id) {
						_nwlitem = snippet;
						_bFinished = true;
						return;
					}
				}
			}
		}

		public override bool Finished {
			get { return _bFinished; }
		}
		
		public INWLItem Item {
			get { return _nwlitem; }
		}

	}


	/// <summary>
	/// Renew all currently available Ids of all INWLItem objects recursive
	/// </summary>
	public class NWLItemIdSetter : AbstractItemProcessor {
		private IUniqueIdGenerator _idGenerator;

		public NWLItemIdSetter(IUniqueIdGenerator idGenerator) {
			_idGenerator = idGenerator;
		}
		
		public override void Process(INWLItem inwlItem)	{
			if (inwlItem != null) {
				// Every item gets a fresh id, whether or not it already had one.
				inwlItem.Id = _idGenerator.GetNext(true);
			}
		}

	}


	/// <summary>
	/// Clear all Ids of all INWLItem objects recursive
	/// </summary>
	internal class NWLItemIdClearer : AbstractItemProcessor {
		public NWLItemIdClearer() {
		}
		
		public override void Process(INWLItem inwlItem)	{
			if (inwlItem != null) {
				// -1 marks an item as having no id; NWLItemIdAdder fills exactly these.
				inwlItem.Id = -1;
			}
		}

	}


	/// <summary>
	/// Check all Ids of all INWLItem objects recursive add unmarked
	/// </summary>
	internal class NWLItemIdAdder : AbstractItemProcessor {
		private IUniqueIdGenerator _idGenerator;

		public NWLItemIdAdder(IUniqueIdGenerator idGenerator) {
			_idGenerator = idGenerator;
		}
		
		public override void Process(INWLItem inwlItem)	{
			// Items that already have an id keep it; only items marked -1 get a new one.
			if (inwlItem != null && inwlItem.Id == -1L) {
				inwlItem.Id = _idGenerator.GetNext(true);
			}
		}

        public override void ProcessSnippet(ISTSnippet snippet)
        {
			if (snippet != null && snippet.Snippet != null) {
				// The generator must be set before the text is reassigned, so that the line ids
				// created by the reassignment come from it.
				snippet.Snippet.TextDocument.SetUniqueIdGenerator(_idGenerator);
				string text = snippet.Snippet.TextDocument.Text;
				// The text is cleared and set again so the document rebuilds its lines.
				snippet.Snippet.TextDocument.Text = string.Empty;
				snippet.Snippet.TextDocument.Text = text;
				// The snippet itself also gets an id if it is still marked -1.
				Process(snippet);
			}
		}

	}
}
