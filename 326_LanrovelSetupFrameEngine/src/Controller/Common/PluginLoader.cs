using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common {
	/// <summary>
	/// Plugin loader class
	/// </summary>
	public class PluginLoader {
		/// <summary>
		/// Matches the full path, so any file whose name contains Lanrovel.Setup.Plugin. and ends
		/// in .dll is loaded, in any letter case.
		/// </summary>
		private static readonly Regex FileMatchRegex = new Regex("^.*Lanrovel[.]Setup[.]Plugin[.].*[.]dll$",RegexOptions.IgnoreCase);
		private readonly Type interfaceType;
		private readonly string location;
		/// <summary>
		/// Initializes a new instance of the <see cref="PluginLoader" /> class.
		/// </summary>
		/// <param name="directory">The directory.</param>
		public PluginLoader(string directory = null) {
			// With no directory given, plugins are searched next to the engine assembly.
			this.location = directory??Path.GetDirectoryName( GetType().Assembly.Location )??"";
			this.interfaceType = typeof( IPlugin );
		}

		/// <summary>
		/// Loads this instance.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IPlugin> Load() {
			var list = new List<IPlugin>();
			var files = Directory.GetFiles( this.location ).Where( a => FileMatchRegex.IsMatch( a ) );
			foreach(var d in files) {
				// A file that fails to load, or a type without a public parameterless constructor,
				// throws out of Load and no plugins are returned.
				Load( Assembly.LoadFrom( d ), list );
			}
			return list;
		}
		private void Load( Assembly asm, ICollection<IPlugin> instances ) {
			if(asm==null) {
				return;
			}
			// Abstract classes are skipped, since Activator.CreateInstance cannot create them.
			var query = asm.GetTypes().Where( a => a.IsClass&&!a.IsAbstract&&this.interfaceType.IsAssignableFrom( a ) );
			foreach(var d in query) {
				if(Activator.CreateInstance(d) is IPlugin p) {
					instances.Add( p );
				}
			}
		}
	}
}
