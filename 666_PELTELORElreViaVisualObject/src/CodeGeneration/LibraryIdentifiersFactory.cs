using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// The factory remembers the most recently created identifiers object so that it can tell
	/// listeners when a change of compiler version changes the naming scheme.
	/// </summary>
	public static class LibraryIdentifiersFactory
	{
		/// <summary>
		/// IMPORTANT: The semantic behavior of the resultant object changed with compiler version 3.2.1.20,
		/// so this method implements an as large as possible code path to produce the proper behavior regardless of the used compiler version.
		/// </summary>
		public static ILibraryIdentifiers CreateLibraryIdentifiers(IMetaObject mo = null /* currently not used */)
		{
			ILibraryIdentifiers ret;
			if (CompilerVersions.LT_V32_1_20)
			{
				ret = new PublishSymbolsLibraryIdentifiers();
			}
			else
			{
				ret = new NamespacePrefixedLibraryIdentifiers("VisuElems.");
			}
			
			// No event is raised on the first call, because there is no earlier object to compare
			// against. After that, an event is raised only when the new object is not Equals to
			// the old one, so the comparison relies on the Equals behavior of the identifier
			// classes.
			if(s_lastIdentifiers != null && !ret.Equals(s_lastIdentifiers))
			{
				// The field is set before listeners are notified, so a handler that calls this
				// method again finds the new object stored and raises no second event.
				s_lastIdentifiers = ret;
				RaiseLibraryIdentifersChanged();
			}
			// The field is also set when nothing changed, so the last object returned is always
			// the one stored.
			s_lastIdentifiers = ret;
			return ret;
		}

		private static ILibraryIdentifiers s_lastIdentifiers;
		
		/// <summary>
		/// Handlers are kept in a WeakMulticastDelegate, and subscribing is done with
		/// CombineUnique, so adding the same handler twice registers it only once.
		/// </summary>
		private static WeakMulticastDelegate _ehLibraryIdentifiersChanged;
		public static event EventHandler LibraryIdentifersChanged
		{
			add { _ehLibraryIdentifiersChanged = WeakMulticastDelegate.CombineUnique(_ehLibraryIdentifiersChanged, value); }
			remove { _ehLibraryIdentifiersChanged = WeakMulticastDelegate.Remove(_ehLibraryIdentifiersChanged, value); }
		}
		
		/// <summary>
		/// The sender passed to handlers is null and the arguments are EventArgs.Empty, so
		/// listeners have to ask the factory again for the new identifiers.
		/// </summary>
		private static void RaiseLibraryIdentifersChanged()
		{
			if (_ehLibraryIdentifiersChanged != null)
				_ehLibraryIdentifiersChanged.Invoke(new object[] { null, EventArgs.Empty });
		}
	}
}
