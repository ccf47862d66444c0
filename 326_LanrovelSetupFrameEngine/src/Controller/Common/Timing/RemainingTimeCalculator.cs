using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common.Timing
{
    /// <summary>
    /// Calculates the remaining time.
    /// </summary>
    public class RemainingTimeCalculator
    {
        private const double MinSeconds = 0.0;

        private readonly Action<string, LogLevelType> log;
        private readonly Stopwatch stopwatch;
        private readonly Lazy<Dictionary<string, PackageTiming>> timeline;
        private readonly Lazy<TimeSpan> totalEstimatedTime;

        private string currentPackageId;

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="content"></param>
        public RemainingTimeCalculator(IBundle content) : this(content, LogDummy)
        {
        }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="content"></param>
        /// <param name="log"></param>
        public RemainingTimeCalculator(IBundle content, Action<string, LogLevelType> log)
        {
            this.log = log;
            this.stopwatch = new Stopwatch();

            // Deferred so that package timings are built and logged only on first use, not at
            // construction.
            this.timeline = new Lazy<Dictionary<string, PackageTiming>>(() =>
            {
                return CreateDictionary(content);
            });

            // Lazy, so the total is computed once, when first read. WillBeInstalled changes after
            // that point are not reflected.
            this.totalEstimatedTime = new Lazy<TimeSpan>(GetTotalEstimatedTime);
        }

        /// <summary>
        /// Gets the elapsed time.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get
            {
                return TimeSpan.FromTicks(this.stopwatch.Elapsed.Ticks);
            }
        }

        /// <summary>
        /// Gets the total estimated time.
        /// </summary>
        public TimeSpan TotalEstimatedTime
        {
            get
            {
                return this.totalEstimatedTime.Value;
            }
        }

        /// <summary>
        /// Estimates the remaining time.
        /// </summary>
        /// <param name="time">The remaing time.</param>
        /// <returns><see langword="True"/> of the calculation was possible; otherwise <see langword="false"/>.</returns>
        public bool EstimateRemainingTime(out TimeSpan time)
        {
            time = TimeSpan.Zero;

            var currentTimeline = this.timeline.Value.Values.Where(a => a.WillBeInstalled).ToList();

            // No estimate is possible when nothing will be installed or when every entry only
            // carries a default estimation.
            if (!currentTimeline.Any() || currentTimeline.All(a => a.IsDefaultEstimation))
            {
                return false;
            }

            // get finished packages for time relation
            var finished = currentTimeline.Where(a => a.IsDone).ToList();

            if (!finished.Any())
            {
                // Before anything has finished there is no ratio yet, so the full planned total is
                // returned unscaled.
                time = this.totalEstimatedTime.Value;
                return true;
            }

            // the seconds which has already been estimated
            var estimateSum = finished.Sum(a => a.Estimated.TotalSeconds);

            // the seconds which were the real install / uninstall performance
            var measureedSum = finished.Sum(a => a.Measured.TotalSeconds);

            // seconds, which are to be estimaated
            var secondsToEstimate = this.totalEstimatedTime.Value.TotalSeconds;

            // Ratio of measured to planned seconds over finished packages, used to scale the rest
            // of the plan. Example: planned 100 s, took 150 s, so the ratio is 1.5. If every
            // finished package had a zero estimate, this divides by zero.
            var relationEstimationToMeasure = measureedSum / estimateSum;

            // estimate the remaing time.
            var remainingSeconds = Math.Max(MinSeconds, (secondsToEstimate - estimateSum)) * relationEstimationToMeasure;

            // lets check the current one
            PackageTiming timeEntry;

            if (!string.IsNullOrEmpty(this.currentPackageId) &&
                this.timeline.Value.TryGetValue(this.currentPackageId, out timeEntry))
            {
                // Only the part of the current package already spent is taken off. StartTicks is
                // on the same stopwatch scale as Elapsed, so the difference is the running time of
                // that package.
                var elapsedNow = TimeSpan.FromTicks(this.stopwatch.Elapsed.Ticks - timeEntry.StartTicks);
                remainingSeconds = Math.Max(MinSeconds, remainingSeconds - elapsedNow.TotalSeconds);
            }

            time = TimeSpan.FromSeconds(remainingSeconds);

            return true;
        }

        /// <summary>
        /// Sets the current package, which will trigger a measurement.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        public void SetCurrentPackage(string packageId)
        {
            // A null or empty id is ignored, and neither the stopwatch nor the current package
            // changes.
            if (string.IsNullOrEmpty(packageId))
            {
                return;
            }

            // The clock starts with the first valid package and is never stopped here, so all
            // StartTicks share one time base.
            if (!this.stopwatch.IsRunning)
            {
                this.stopwatch.Start();
            }

            PackageTiming item;

            // check if exists and is current -> measure
            if (!string.IsNullOrEmpty(this.currentPackageId) &&
                this.timeline.Value.TryGetValue(this.currentPackageId, out item))
            {
                item.Measured = TimeSpan.FromTicks(this.stopwatch.Elapsed.Ticks - item.StartTicks);
                this.log(
                    string.Format(
                        ControllerTextData.RemainingTimeCalculatorMeasure,
                        this.currentPackageId,
                        item.Measured,
                        item.Estimated),
                    LogLevelType.Info);
            }

            // exists? -> is first time
            if (this.timeline.Value.TryGetValue(packageId, out item) && item.StartTicks == 0L)
            {
                item.StartTicks = this.stopwatch.Elapsed.Ticks;
                this.currentPackageId = packageId;

                this.log(
                    string.Format(ControllerTextData.RemainingTimeCalculatorStartNext, this.currentPackageId, DateTime.Now),
                    LogLevelType.Info);
            }
        }

        /// <summary>
        /// Fallback log target used by the single-argument constructor. It writes to the console.
        /// </summary>
        private static void LogDummy(string message, LogLevelType type)
        {
            Console.WriteLine(type + ":" + message);
        }

        private Dictionary<string, PackageTiming> CreateDictionary(IBundle content)
        {
            // create the timing entries
            var dictionary = content.Packages.Select(a => new PackageTiming(a)).ToDictionary(k => k.Package.Id);

            var message = ControllerTextData.RemainingTimeCalculatorInitialize + Environment.NewLine
                + string.Join(Environment.NewLine, dictionary.Select(a => a.Value.ToString()));

            this.log(message, LogLevelType.Info);

            return dictionary;
        }

        private TimeSpan GetTotalEstimatedTime()
        {
            // add up the estimated seconds which will be calculated in the "EstimateRemainingTime".
            var total = TimeSpan.FromSeconds(this.timeline.Value.Values
                .Where(a => a.WillBeInstalled)
                .Sum(a => a.Estimated.TotalSeconds));

            this.log(string.Format(ControllerTextData.RemainingTimeCalculatorGetTotalEstimated, total), LogLevelType.Info);

            return total;
        }
    }
}
