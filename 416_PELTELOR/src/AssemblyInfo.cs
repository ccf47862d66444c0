using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

[assembly: CLSCompliant(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM

[assembly: Guid("C075B336-3867-4f52-A520-7A5623C32292")]

[assembly: ReliabilityContract(
  Consistency.MayCorruptProcess, Cer.None)]
