// Stand-in additions for the firmware plug-in (621): the system instances the instance factory hands out and
// the compiler version manager interface it asks for. The IDE host is not rebuilt. Called members only.
using System;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
   public sealed partial class InstanceFactory
   {
      /// <summary>The system instance of the interface; throws where no plug-in class serves it.</summary>
      public T GetSystemInstance<T>() where T : class
      {
         return _componentManager.GetSystemInstance<T>();
      }

      /// <summary>The system instance of the interface named by its full name, or null where none serves it.</summary>
      public object GetSystemInstance(string interfaceName)
      {
         Type interfaceType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(interfaceName, false)).FirstOrDefault(t => t != null);
         if (interfaceType == null)
         {
            return null;
         }
         MethodInfo tryGet = typeof(ComponentManager).GetMethod("TryGetSystemInstance", Type.EmptyTypes).MakeGenericMethod(interfaceType);
         return tryGet.Invoke(_componentManager, null);
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Tells which compiler version a project is set to use.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface ICompilerVersionManager4 : ICompilerVersionManager
   {
      Version CompilerVersionToUse(int nProjectHandle);
   }

   public partial interface ICompilerVersionManager7 : ICompilerVersionManager4
   {
   }
}
