/*
 * Holds the capture settings for one scope run, including trigger mode, channel, level and delay.
 * ToString reports only the sample rate, labelled in microseconds, and the sample count.
 */
using System;

namespace LoadIdentificationAddIn.ContainerClasses
{
    public class ScopeSettings
    {
        public double SampleRate { get; set; }
        public int SampleCount { get; set; }
        public int TriggerMode { get; set; }
        public int TriggerChannel { get; set; }
        public double TriggerLevel { get; set; }
        public int TriggerDelay { get; set; }

        public ScopeSettings()
        { }

        public override String ToString()
        {
            return String.Format("Sample rate: {0}µs. Sample count: {1}.", this.SampleRate, this.SampleCount);
        }
    }
}
