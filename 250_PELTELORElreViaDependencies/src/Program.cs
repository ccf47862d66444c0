/*
 * Command-line tool that writes the dependencies of one component, given by GUID and version, to
 * an XML file. It optionally sets an extra root folder, creates the component manager, fills its
 * plug-in cache and picks a component model implementation from the cache. It then asks that
 * implementation for the dependencies and saves each one under a Dependencies root element. Any
 * exception prints its message to standard error and exits with code 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.ComponentModel.Implementation;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Dependencies
{
	static class Program
	{
		/// <summary>
		/// Die Parameter sind:
		/// - Guid (Komponente)
		/// - Version (Komponente)
		/// - Dateiname (Ergebnis)
		/// - Verzeichnis (Plugin Suchpfad)
		/// </summary>
		static void Main(string[] args)
		{
			try
			{
				// Exactly three or four arguments are accepted, so a call with two or five ends
				// with exit code 1.
				if (args.Length < 3 || args.Length > 4)
				{
					Console.Error.WriteLine("Wrong number of arguments.");
					Environment.Exit(1);
					return;
				}

				Guid owningComponentGuid = Guid.Parse(args[0]);
				Version owningComponentVersion = Version.Parse(args[1]);
				string outputFile = args[2];
				// The optional fourth argument is passed on before the manager is created and its
				// plug-in cache is filled.
				if (args.Length == 4)
					ComponentManager.SetAdditionalRootFolder(args[3]);

				new ComponentManager();
				bool loadError;
				ComponentManager.Singleton.InitializePlugInCache(null, new LicensingInitializationReporter(), out loadError);

				IComponentModelImplementation componentModelImpl = GetComponentModelImplementation();
				if (componentModelImpl == null)
				{
					Console.Error.WriteLine("No component model implementation found.");
					Environment.Exit(1);
					return;
				}

				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.AppendChild(doc.CreateElement("Dependencies"));
				foreach (IDependency dependency in componentModelImpl.GetDependencies(owningComponentGuid, owningComponentVersion, true))
				{
					dependency.Save(doc.DocumentElement);
				}
				doc.Save(outputFile);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				Environment.Exit(1);
			}
		}

		/// <summary>
		/// Every version of every cached plug-in is scanned, and for each one the first type
		/// listing this interface's full name is kept. Newest versions come first, so with 1.0 and
		/// 2.0 both qualifying, 2.0 is tried first. The method returns null if no candidate yields
		/// an instance.
		/// </summary>
		private static IComponentModelImplementation GetComponentModelImplementation()
		{
			PlugInCache cache = ComponentManager.Singleton.PlugInCache;
			return cache.GetPlugInsFast()
				.SelectMany(plugInGuid => cache.GetPlugInVersionsFast(plugInGuid)
					.Select(version => cache.GetPlugInInformation(new PlugInName(plugInGuid, version))))
				.Where(plugInInfo => plugInInfo.TypeInfosFast.Any(typeInfo => typeInfo.ItfTypesFast.Contains(typeof(IComponentModelImplementation).FullName)))
				.Select(plugInInfo => plugInInfo.TypeInfosFast.First(typeInfo => typeInfo.ItfTypesFast.Contains(typeof(IComponentModelImplementation).FullName)))
				.OrderByDescending(typeInfo => ((OwningPlugInComponent)typeInfo.OwningComponent).PlugInName.Version)
				.Select(typeInfo => ComponentManager.Singleton.InstanceFactory.GetPlugInType(typeInfo.TypeGuid, new ExactVersionConstraint(((OwningPlugInComponent)typeInfo.OwningComponent).PlugInName.Version), true))
				.Select(type => Activator.CreateInstance(type))
				.OfType<IComponentModelImplementation>()
				.FirstOrDefault();
		}
	}

	class LicensingInitializationReporter : ILicensingInitializationReporter
	{
		/// <summary>
		/// Every plug-in passes this check.
		/// </summary>
		public bool CheckLicense(PlugInInformation plugInInfo)
		{
			return true;
		}

		public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos)
		{
			return false;
		}
	}
}
