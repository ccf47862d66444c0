/*
 * A named grammar symbol that compares equal and hashes by its name alone, so separately created
 * instances with the same name act as one symbol.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
	internal class NonTerminal : INonTerminal
	{
		private string _name;

		public NonTerminal(string name)
		{
			_name = name;
		}
		/// <summary>
		/// Gets the name of the non-terminal.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		public override string ToString()
		{
			return Name;
		}

		public override bool Equals(object obj)
		{
			NonTerminal other = obj as NonTerminal;
			if (other == null)
				return false;
			return other._name== _name;
		}

		public override int GetHashCode()
		{
			return _name.GetHashCode();
		}
	}
}
