/*
 * Recording settings: sample rate, time base and trigger. TimeBaseMax and ValueCount are
 * read-only, while ValueCountMax, upload state and upload time can be set.
 */
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IOscillogramSettings
    {
        ulong SampleRate { get; set; }

        ulong TimeBase { get; set; }

        ITrigger Trigger { get; set; }

        ulong TimeBaseMax { get; }

        uint ValueCount { get; }
        uint ValueCountMax { get; set; }

        bool IsUploaded { get; set; }

        DateTime UploadTime { get; set; }
    }
}
