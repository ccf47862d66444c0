using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public enum ExportFormat
    {
    }
}
