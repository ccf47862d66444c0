namespace PackageManager.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Runtime.ExceptionServices;
    using System.Threading;

    /// <summary>
    /// Runs the window tests one after another on one thread of their own. Under Mono every
    /// await of a form comes back through the thread that made the first control, and xUnit runs
    /// the test classes on changing threads: an await on another thread never came back.
    /// </summary>
    internal static class WindowThread
    {
        private static readonly BlockingCollection<Action> Jobs = new BlockingCollection<Action>();

        static WindowThread()
        {
            var thread = new Thread(() =>
            {
                foreach (var job in Jobs.GetConsumingEnumerable())
                {
                    job();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action test)
        {
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim())
            {
                Jobs.Add(() =>
                {
                    try
                    {
                        test();
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }

            failure?.Throw();
        }
    }
}
