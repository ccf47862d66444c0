/*
 * Adapts the engine to the execution-context interface. It pumps Windows Forms messages, marshals
 * delegates onto the engine's primary thread, and re-raises the engine's exit notification as a
 * standard .NET event.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ELREVIA.Environment
{
  [TypeGuid("{ADA4DB01-8327-40C4-8A49-9252B3484CC6}")]
  [SystemInterface("_3S.ELREVIA.Environment.IEnvironmentForExecutionContext")]
  public class EnvironmentForExecutionContext : IEnvironmentForExecutionContext, ISystemInstanceRequiresInitialization
  {
    public void DoEvents() => Application.DoEvents();

    public event EventHandler Exiting;

    public void InvokeCallback(Delegate dlgt, Object[] args, Boolean execAsync) =>
      APEnvironment.Engine.InvokeInPrimaryThread(dlgt, args, execAsync);

    public void OnAllSystemInstancesAvailable()
    {
      // The lambda reads Exiting only when the engine exits, so handlers attached after this call
      // still run, and nothing is raised when none are attached.
      APEnvironment.Engine.Exiting += () => Exiting?.Invoke(this, EventArgs.Empty);
    }
  }
}
