// Stand-in for the IDE platform's component model implementation (the host that loads the plug-in
// parts is not rebuilt): the dependencies of a plug-in are the installed plug-ins whose assemblies
// its assembly references, in the version it was built against where that is installed, else the
// newest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// A plug-in that another plug-in depends on.
   /// </summary>
   [ReleasedInterface]
   public interface IDependency
   {
      /// <summary>
      /// Appends the dependency as an element beneath the parent.
      /// </summary>
      void Save(XmlElement parent);

      string ToString(bool bVerbose);

      /// <summary>
      /// Whether the profile of the context holds the plug-in in a version that is installed.
      /// </summary>
      DependencyResolveResult Resolve(IDependencyResolveContext context);
   }

   [ReleasedInterface]
   public interface IDependencyResolveContext
   {
      Profile Profile { get; }
   }

   [ReleasedClass]
   public sealed class DependencyResolveResult
   {
      internal DependencyResolveResult(bool bSuccess, string stText)
      {
         Success = bSuccess;
         _stText = stText;
      }

      private readonly string _stText;

      public bool Success { get; }

      public override string ToString()
      {
         return _stText;
      }
   }

   public sealed partial class ComponentModel
   {
      private sealed class DependencyResolveContext : IDependencyResolveContext
      {
         public Profile Profile { get; set; }
      }

      public IDependencyResolveContext CreateDependencyResolveContext(Profile profile)
      {
         return new DependencyResolveContext { Profile = profile };
      }

      /// <summary>
      /// The direct dependencies of the plug-in.
      /// </summary>
      public IEnumerable<IDependency> GetDependencies(Guid plugInGuid, Version plugInVersion)
      {
         return new Implementation.ComponentModelImplementation().GetDependencies(plugInGuid, plugInVersion, false);
      }
   }
}

namespace PELTELOR.ElreVia.Core.ComponentModel.Implementation
{

   [ReleasedInterface]
   public interface IComponentModelImplementation
   {
      /// <summary>
      /// The plug-ins that the plug-in depends on; with bRecursive also theirs, each once.
      /// </summary>
      IEnumerable<IDependency> GetDependencies(Guid plugInGuid, Version plugInVersion, bool bRecursive);
   }

   [TypeGuid("{6C1E5B0E-3F0A-4C52-9A4B-2D9B8E61C0A7}")]
   public sealed class ComponentModelImplementation : IComponentModelImplementation
   {
      public IEnumerable<IDependency> GetDependencies(Guid plugInGuid, Version plugInVersion, bool bRecursive)
      {
         PlugInCache cache = ComponentManager.Singleton.PlugInCache;
         List<IDependency> dependencies = new List<IDependency>();
         HashSet<PlugInName> seen = new HashSet<PlugInName> { new PlugInName(plugInGuid, plugInVersion) };
         Queue<PlugInInformation> pending = new Queue<PlugInInformation>();
         pending.Enqueue(cache.GetPlugInInformation(new PlugInName(plugInGuid, plugInVersion)));
         while (pending.Count > 0)
         {
            PlugInInformation plugIn = pending.Dequeue();
            System.Reflection.AssemblyName[] references = System.Reflection.Assembly.LoadFrom(plugIn.Path).GetReferencedAssemblies();
            foreach (System.Reflection.AssemblyName reference in references)
            {
               List<PlugInInformation> candidates = cache.All.Where(p => p.AssemblyName == reference.Name).ToList();
               PlugInInformation target = candidates.FirstOrDefault(p => p.Name.Version == reference.Version) ?? candidates.OrderByDescending(p => p.Name.Version).FirstOrDefault();
               if (target != null && seen.Add(target.Name))
               {
                  dependencies.Add(new Dependency(target));
                  if (bRecursive)
                  {
                     pending.Enqueue(target);
                  }
               }
            }
         }
         return dependencies;
      }

      private sealed class Dependency : IDependency
      {
         private readonly PlugInInformation _target;

         public Dependency(PlugInInformation target)
         {
            _target = target;
         }

         public void Save(XmlElement parent)
         {
            XmlElement element = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("Dependency"));
            element.SetAttribute("PlugIn", _target.Name.Guid.ToString("B"));
            element.SetAttribute("Version", _target.Name.Version.ToString());
            element.SetAttribute("Name", _target.Title);
         }

         public string ToString(bool bVerbose)
         {
            return bVerbose ? _target.Title + " " + _target.Name : _target.Title;
         }

         public DependencyResolveResult Resolve(IDependencyResolveContext context)
         {
            VersionConstraint constraint = context.Profile.GetVersionConstraint(_target.Name.Guid);
            Version version = constraint == null ? null : constraint.FindVersionFast(ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(_target.Name.Guid));
            if (version == null)
            {
               return new DependencyResolveResult(false, "Error: " + _target.Title + " is not in the profile in an installed version");
            }
            return new DependencyResolveResult(true, "OK: resolved to " + _target.Title + " " + version);
         }
      }
   }
}
