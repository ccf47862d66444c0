// Stand-in for the IDE platform's injection attribute of the main window's proxy (the host that
// loads the plug-in parts is not rebuilt; the frame form's injection target of 227 makes the proxy, ComponentModel/Internal/InjectionTargets.cs).
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// Marks the dependency-bag property that takes the proxy of the host's frame window (IWinFormWrapperProxy).
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectFrameFormAttribute : Attribute
   {
      public bool Optional { get; set; }
   }
}
