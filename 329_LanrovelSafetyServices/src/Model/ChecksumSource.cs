/*
 * Keys under which a safety option description stores and hands back its checksums.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public enum ChecksumSource
    {
        ParameterData,
        ParameterNames,
        ParameterDefaults,
        SafetyModule,
        MemoryModule
    }
}
