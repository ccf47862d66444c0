/*
 * Message category with no icon, shared through one static instance. Its text is looked up through
 * the engine's resource manager each time it is read, so Text needs APEnvironment.Engine to be
 * resolvable.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.BuildCommands
{
  [TypeGuid("{04A9D5DA-3162-4777-9C0B-546FD43424C8}")]
  public class CheckAllPoolObjectsMessageCategory32 : IMessageCategory
  {
    internal static readonly CheckAllPoolObjectsMessageCategory32 Singleton = new CheckAllPoolObjectsMessageCategory32();

    public Icon Icon { get { return null; } }

    public string Text { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckAllPoolObjects32MessageCategory"); } }
  }
}
