using System;

namespace _3S.ELREVIA.Environment
{
  /// <summary>
  /// Reads the values that the installation's customization sets.
  /// </summary>
  public interface IEnvironmentForCustomization
  {
    bool TryGetValue<T>(String section, String key, out T result);
  }

  /// <summary>
  /// The program's message loop and primary thread, and its end, for code that runs outside the IDE's own.
  /// </summary>
  public interface IEnvironmentForExecutionContext
  {
    void DoEvents();

    event EventHandler Exiting;

    void InvokeCallback(Delegate dlgt, Object[] args, Boolean execAsync);
  }

  /// <summary>
  /// How long the user has not touched mouse or keyboard.
  /// </summary>
  public interface IInactivityService
  {
    int GetInactiveSeconds();

    void ResetInactivity();
  }
}
