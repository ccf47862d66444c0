using System;
using System.Linq;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Describes the current state of iteration over a right side of a 
	/// grammar rule. Consists of a rule (1) and a state marker (restricted number).
	/// </summary>
	class ParseState
	{
		/// <summary>
		/// index of the next item in the rule
		/// </summary>
		private int _markerBefore;
		/// <summary>
		/// The whole production sequence of the used rule
		/// </summary>
		private ILexicalElement[] _productionSequence;
		/// <summary>
		/// The whole start symbol of the current rule
		/// </summary>
		private INonTerminal _start;
		/// <summary>
		/// The state (relative to the input) from which this rule has been
		/// started
		/// </summary>
		private int _from;

		/// <summary>
		/// Constructor for the begin of a start rule.
		/// </summary>
		public ParseState(IGrammarRule rule, int from)
		{
			// A fresh state starts before the first element, so nothing of the rule has been
			// matched yet.
			_markerBefore = 0;
			// The sequence is copied into an array, so a later change to the rule's list does not
			// move this state's items.
			_productionSequence = rule.ProductionSequence.ToArray();
			_start = rule.StartSymbol;
			_from = from;
		}

		/// <summary>
		/// Returns a copy of this ParseState with the state marker incremented by one.
		/// </summary>
		/// <returns>A copy with advanced marker position</returns>
		public ParseState ShiftedCopy()
		{
			// The copy is built from a new rule holding the same start symbol, elements and
			// origin; only the marker differs.
			return new ParseState(new GrammarRule(StartSymbol, _productionSequence.ToList()), FromState) 
			{ 
				// The marker is not checked against the length, so shifting a completed state
				// yields a marker past the end; Next then returns null and Skip yields nothing.
				_markerBefore = _markerBefore + 1 
			};
		}

		/// <summary>
		/// The items in the production sequence which are behind the marker.
		/// These items have alredy been matched.
		/// </summary>
		public System.Collections.Generic.IEnumerable<ILexicalElement> ElementsSeen
		{
			get	{ return _productionSequence.Take(_markerBefore);	}
		}

		/// <summary>
		/// The items in the production sequence which are after the marker.
		/// The symbol at that position is likely to be matched next.
		/// </summary>
		public System.Collections.Generic.IEnumerable<ILexicalElement> ElementsExpected
		{
			get { return _productionSequence.Skip(_markerBefore); }
		}

		public INonTerminal StartSymbol { get { return _start; } }

		public int FromState { get { return _from; } }

		/// <summary>
		/// If the marker is not at the end of the rule the item is being returned
		/// which is being marked right next.
		/// </summary>
		public ILexicalElement Next
		{
			// A null result means the rule is complete, which tells the parser to finish it rather
			// than scan or predict.
			get { return _markerBefore < _productionSequence.Length ? _productionSequence[_markerBefore] : null; }
		}

		/// <summary>
		/// Two states are the same if they start from the same starting point,
		/// share the same marker position rule sequence and rule start symbol.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash mixes marker, origin, start symbol and every element, matching the fields
			// compared in Equals, so equal states always hash alike.
			int code = (int)_markerBefore;
			code ^= (int)_from * 11;
			code ^= _start.GetHashCode() * 17;
			code *= 23;
			foreach (ILexicalElement element in _productionSequence)
			{
				// XOR over the elements ignores their order, so rules that differ only in element
				// order collide; Equals still separates them.
				code ^= element.GetHashCode();
			}

			return code;
		}

		/// <summary>
		/// Two states are the same if they start from the same starting point,
		/// share the same marker position rule sequence and rule start symbol.
		/// </summary>
		public override bool Equals(object obj)
		{
			ParseState other = obj as ParseState;
			if (other == null)
				return false;

			// The start symbols are compared by reference, which holds because the grammar hands
			// out one instance per name.
			return other._from == _from
				&& other._markerBefore == _markerBefore
				&& other._start == _start
				&& other._productionSequence.SequenceEqual(_productionSequence);
		}

		public override string ToString()
		{
			string until = string.Join(" ", this.ElementsSeen.Select((e) => e.ToString()));
			string expected = string.Join(" ", this.ElementsExpected.Select((e) => e.ToString()));

			// The star marks the position of the marker, for example "a b*c (from 3)" after two of
			// three elements have been matched.
			return string.Format("{0}*{1} (from {2})", until, expected, this.FromState);
		}
	}
}
