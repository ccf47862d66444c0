using System;

namespace Deployment.Search
{
    /// <summary>
    /// Settings of a local search crawler: whether it runs, and how often it walks the
    /// repositories.
    /// </summary>
    public class LocalSearchCrawlerOptions
    {
        public bool Enabled { get; set; } = true;

        public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(10);
    }
}
