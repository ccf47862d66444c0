namespace Lanrovel.Common.Tools.AsyncHelper;

/// <summary>
/// An awaitable switch: WaitAsync completes once the switch is on, or gives false after the timeout.
/// </summary>
public class WaitSwitch
{
    private readonly object sync = new();
    private TaskCompletionSource<bool> on = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public void On()
    {
        lock (sync)
            on.TrySetResult(true);
    }

    public void Off()
    {
        lock (sync)
            if (on.Task.IsCompleted)
                on = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public async Task<bool> WaitAsync(TimeSpan timeout)
    {
        Task task;
        lock (sync)
            task = on.Task;
        return await Task.WhenAny(task, Task.Delay(timeout)).ConfigureAwait(false) == task;
    }
}
