using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// This GrammarRule class is used to describe rules that can be parsed by the InputAssistantItemPredictor.
	/// </summary>
	internal class GrammarRule : IGrammarRule
	{
		private INonTerminal _start;
		private List<ILexicalElement> _productionSequence;

		/// <summary>
		/// The list is stored as given, not copied, so later changes to it change the rule.
		/// </summary>
		public GrammarRule(INonTerminal start, List<ILexicalElement> productionSequence)
		{
			_start = start;
			_productionSequence = productionSequence;
		}
		public GrammarRule(INonTerminal startElement, ILexicalElement el) :
			this(startElement, new List<ILexicalElement>() { el })
		{
		}
		/// <summary>
		/// An empty production: its states have nothing left to read and complete at once.
		/// </summary>
		public GrammarRule(INonTerminal startElement) :
			this(startElement, new List<ILexicalElement>())
		{
		}

		/// <summary>
		/// Gets the ProductionSequence
		/// </summary>
		public List<ILexicalElement> ProductionSequence
		{
			get
			{
				return _productionSequence;
			}
		}

		/// <summary>
		/// Gets the StartSymbol
		/// </summary>
		public INonTerminal StartSymbol
		{
			get
			{
				return _start;
			}
		}

		/// <summary>
		/// Format "Start =&gt; a b c"; an empty production prints "Start =&gt; ".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} => {1}",
				_start.Name,
				string.Join(" ", ProductionSequence.Select(e => e.ToString())));
		}
	}

}
