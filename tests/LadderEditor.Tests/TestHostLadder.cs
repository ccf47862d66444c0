using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;

// The host services the ladder editor's dependency bag asks for beside those the shared doubles serve. They answer
// nothing: the jobs tested here do not reach them.
namespace LadderEditor.Tests
{
   /// <summary>
   /// The engine the ladder editor and the option storage ask for (IEngine3): the IEC text editor tests' engine with the
   /// host's customization that holds no values, served by name before the other doubles' engines.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class TestLadderEngine : IECTextEditor.Tests.TestEngine10, PELTELOR.ElreVia.Core.IEngine3
   {
      PELTELOR.ElreVia.Core.IOEMCustomization PELTELOR.ElreVia.Core.IEngine3.OEMCustomization { get; } = new PELTELOR.ElreVia.Core.HostOEMCustomization();
   }

   [TypeGuid("{8E3B1F27-4C6A-4D95-A0B8-2F7C9E1D5A36}")]
   public class TestChangeForceValueService : IChangeForceValueService
   {
      bool IChangeForceValueService.Invoke(string stExpression, string stType, string stCurrentValue, ref object oPreparedValue, bool bForced) => default;
   }

   [TypeGuid("{3A9D6C14-7B2E-4F81-9C5D-6E0A8B3F2D47}")]
   public class TestLabelsInputAssistantCategory : ILabelsInputAssistantCategory
   {
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => default;
      string IInputAssistantCategory.Name { get => default; }
      bool IInputAssistantCategory.EnableStructuredView { get => default; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => default;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => default;
      bool IInputAssistantCategory2.Sorted { get => default; }
      string INamedInputAssistantCategory.Name { get => default; set { } }
   }

   [TypeGuid("{C5E2A8F3-1D74-4B69-8A0E-7F3C2B9D6E15}")]
   public class TestFBDImplementationKeywordsInputAssistantCategory : IFBDImplementationKeywordsInputAssistantCategory
   {
      AcceptOperatorEventHandler IFBDImplementationKeywordsInputAssistantCategory.CallbackOperator { set { } }
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => default;
      string IInputAssistantCategory.Name { get => default; }
      bool IInputAssistantCategory.EnableStructuredView { get => default; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => default;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => default;
      bool IInputAssistantCategory2.Sorted { get => default; }
      string INamedInputAssistantCategory.Name { get => default; set { } }
   }
}
