/*
 * Writes a periodic performance report to the log, triggered by the metrics clock's Pulse event. A
 * pulse is skipped if another report is still running or the calculation interval hasn't passed
 * since the last one. Otherwise metrics are recalculated and, unless the log row is muted,
 * frequency, count and time metrics plus thread-pool, process, GC and working-set figures go into
 * a single log span. A failure in a figure group is recorded on the row while the rest is still
 * written; any other failure goes to the parent hub's RaiseError.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;
using Lanrovel.Communication.Ld2.Service.Core.Resources;
using Lanrovel.Common.Tools.Contracts.Performance;
using Lanrovel.Logging.Contracts;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;


namespace Lanrovel.Communication.Ld2.Service.Core.EventHub;
internal class KpiWriter : IDisposable
{
    /// <summary>
    /// Bytes per megabyte (1024 × 1024). The divisions are integer, so 1,572,864 bytes reports as
    /// 1.
    /// </summary>
    private const long BytesToMb = 1048576;
    private readonly ILog log;
    private readonly IMetrics metrics;
    /// <summary>
    /// A single permit, so at most one report runs at a time.
    /// </summary>
    private readonly SemaphoreSlim metricsBusySem;
    private readonly ICacheEventHub parent;

    /// <summary>
    /// Clock generation of the last report; starting at 0 means the first pulse measures from
    /// generation 0.
    /// </summary>
    private long lastMetricCalculation;

    public KpiWriter(ICacheEventHub parent, ILog log, IMetrics metrics)
    {
        this.log = log;
        this.metrics = metrics;
        this.parent = parent;
        this.metricsBusySem = new SemaphoreSlim(1, 1);
        // Subscribed here and detached only in Dispose, which keeps this instance reachable from
        // the clock until then.
        metrics.Clock.Pulse += this.OnCalcMetrics;
    }
    public void Dispose()
    {
        metrics.Clock.Pulse -= this.OnCalcMetrics;
        metricsBusySem.Dispose();
        log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.LogCacheEventRaiserDisposed).Write();
    }
    private void CheckCalcMetricsAsync()
    {
        var sinceLast = metrics.Clock.GetTimeSince(this.lastMetricCalculation);
        var interval = metrics.GetCalculationInterval();
        // A zero or negative interval turns reporting off entirely.
        if (sinceLast < interval || interval <= TimeSpan.Zero)
        {
            return;
        }

        // Stamped before Calculate, so if the calculation throws, the next attempt still waits a
        // full interval.
        this.lastMetricCalculation = metrics.Clock.Generation;

        var row = this.log.Create().Level(LogLevel.Information).Text(ToString).Text(TextData.LogCacheEventRaiserStartKpiReport).StartSpan();
        // Metrics are calculated even when the row is muted; only the logging is skipped.
        metrics.Calculate();
        if (row.IsMute)
        {
            return;
        }

        // Materialized so the counts can be summed for the summary text below.
        var frequencies = metrics.GetFrequencies().ToList();
        frequencies.ForEach(p => row.Set(p.Key, p.Value));
        var countValues = metrics.GetCountValues().ToList();
        countValues.ForEach(p => row.Set(p.Key, p.Value));
        var timeValues = metrics.GetTimeValues().ToList();
        timeValues.ForEach(p => row.Set(p.Key, p.Value));

        LogThreads(row);
        LogProcessData(Process.GetCurrentProcess(), row);
        LogGcData(row);

        // The reported count covers only the three metric groups, not the thread, process or GC
        // fields.
        row.Text(TextData.LogCacheEventRaiserKpiCount, frequencies.Count + countValues.Count + timeValues.Count)
            .Set("Env_MappedPhysicalMemory(MB)", Environment.WorkingSet / BytesToMb)
            .Write();
    }

    private void LogGcData(ILogExpression row)
    {
        try
        {
            // One field per GC generation: with MaxGeneration 2 this writes GC_Gen0, GC_Gen1 and
            // GC_Gen2.
            Enumerable.Range(0, GC.MaxGeneration + 1)
                      .Select(i => new {gen = i, cnt = GC.CollectionCount(i)}).ToList()
                      .ForEach(i => row.Set($"GC_Gen{i.gen}", i.cnt));

            // Passing false reads the current estimate without forcing a collection.
            row.Set("GC_TotalMemory", GC.GetTotalMemory(false) / BytesToMb);
        }
        catch (Exception e)
        {
            row.Error(e);
        }
    }

    private void LogProcessData(Process p, ILogExpression row)
    {
        try
        {
            // Any property that cannot be read puts an error on the row and skips the remaining
            // process fields.
            row.Set("Process_ThreadsTotal", p.Threads.Count)
                .Set("Process_Name", p.ProcessName)
                .Set("Process_NonPagedSystemMemorySize(MB)", p.NonpagedSystemMemorySize64 / BytesToMb)
                .Set("Process_PagedMemorySize(MB)", p.PagedMemorySize64 / BytesToMb)
                .Set("Process_PagedSystemMemorySize(MB)", p.PagedSystemMemorySize64 / BytesToMb)
                .Set("Process_PeakPagedMemorySize(MB)", p.PeakPagedMemorySize64 / BytesToMb)
                .Set("Process_PeakVirtualMemorySize(MB)", p.PeakVirtualMemorySize64 / BytesToMb)
                .Set("Process_PeakWorkingSet(MB)", p.PeakWorkingSet64 / BytesToMb)
                .Set("Process_PrivateMemorySize(MB)", p.PrivateMemorySize64 / BytesToMb)
                .Set("Process_TotalProcessorTime", p.TotalProcessorTime)
                .Set("Process_UserProcessorTime", p.UserProcessorTime)
                .Set("Process_WorkingSet(MB)", p.WorkingSet64 / BytesToMb)
                .Set("Process_VirtualMemorySize(MB)", p.VirtualMemorySize64 / BytesToMb)
                .Set("Process_HandleCount", p.HandleCount);
        }
        catch (Exception e)
        {
            row.Error(e);
        }
    }

    private void LogThreads(ILogExpression row)
    {
        try
        {
            ThreadPool.GetAvailableThreads(out var workerThreads, out var completionPortThreads);
            ThreadPool.GetMaxThreads(out var maxWorkerThreads, out var maxCompletionPortThreads);

            // The value is the share in use, (max − available) / max × 100: with 1000 max and 900
            // available it is 10. A zero max gives 0 instead of dividing by zero.
            var percentageFreeWorkerThreads = maxWorkerThreads == 0 ? 0 : (100.0 * (maxWorkerThreads - workerThreads) / maxWorkerThreads);

            var percentageFreeCompletionPortThreads = maxCompletionPortThreads == 0 ? 0 : (100.0 * (maxCompletionPortThreads - completionPortThreads) / maxCompletionPortThreads);

            row.Text(TextData.LogCacheEventRaiserThreadPoolHealth, workerThreads, maxWorkerThreads, percentageFreeWorkerThreads, completionPortThreads, maxCompletionPortThreads, percentageFreeCompletionPortThreads)
               .Set("ThreadPool_WorkerThreadsFree", workerThreads)
               .Set("ThreadPool_WorkerThreadsMax", maxWorkerThreads)
               .Set("ThreadPool_WorkerThreadsPercent", percentageFreeWorkerThreads)
               .Set("ThreadPool_CompletionPortThreadsFree", completionPortThreads)
               .Set("ThreadPool_CompletionPortThreadsMax", maxCompletionPortThreads)
               .Set("ThreadPool_CompletionPortThreadsPercent", percentageFreeCompletionPortThreads);
        }
        catch (Exception e)
        {
            row.Error(e);
        }
    }

    private void OnCalcMetrics(object sender, EventArgs e)
    {
        // Waits up to 10 ms; if a report is still running, this pulse is dropped rather than
        // queued.
        if (!this.metricsBusySem.Wait(10))
        {
            return;
        }

        try
        {
            CheckCalcMetricsAsync();
        }
        catch (Exception ex)
        {
            // Report failures are counted and logged through the hub's error path.
            parent.RaiseError(ex);
        }
        finally
        {
            // Released in finally so a thrown report never blocks later pulses.
            this.metricsBusySem.Release();
        }
    }
}
