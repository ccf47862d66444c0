/*
 * Records an identifier together with the element that uses it. Equality and hashing look only at
 * the identifier, which is lower-cased unless the instance is case-sensitive, so sets collapse
 * duplicate identifiers.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	[DebuggerDisplay("RequiredIdentifier {_stUsingElement}->{_stIdentifier}")]
	internal class RequiredIdentifier
	{
		internal RequiredIdentifier(String stIdentifier, String stUsingElement, Boolean bCaseSensitive)
		{
			this._stIdentifier = stIdentifier;
			this._stUsingElement = stUsingElement;
			this._bCaseSensitive = bCaseSensitive;
		}

		internal String Identifier
		{
			get { return this._stIdentifier; }
		}

		internal String UsingElement
		{
			get { return this._stUsingElement; }
		}

		internal Boolean CaseSensitive
		{
			get { return this._bCaseSensitive; }
		}

		/// <summary>
		/// UsingElement is ignored. Each side normalizes by its own CaseSensitive flag, so "Foo"
		/// and "foo" are equal only when neither side is case-sensitive.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			if (obj is RequiredIdentifier)
			{
				var idCheck = (RequiredIdentifier)obj;
				return this.GetIdentifier().Equals(idCheck.GetIdentifier());
			}
			else
			{
				return false;
			}
		}

		private String GetIdentifier()
		{
			if (this._bCaseSensitive)
			{
				return this._stIdentifier;
			}
			else
			{
				return this._stIdentifier.ToLowerInvariant();
			}	
		}

		public override int GetHashCode()
		{
			return this.GetIdentifier().GetHashCode();
		}

		private String _stIdentifier;
		private String _stUsingElement;
		private Boolean _bCaseSensitive;
	}
}
