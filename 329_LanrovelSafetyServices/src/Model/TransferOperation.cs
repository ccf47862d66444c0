/*
 * The four kinds of transfer that TransferEventArgs reports.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public enum TransferOperation
    {
        Download,
        Upload,
        Load,
        Save
    }
}
