namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// Class to store all parameters of the 8400 Drive, which were stored before the test.
    /// </summary>
    public class PrbsBackup8400
    {
        /// <summary>
        /// Gain and Time do not appear in ToString, so they are absent from the logged text.
        /// </summary>
        public float Gain { get; set; }

        public float Time { get; set; }

        /// <summary>
        /// Encoder_FilterTime is a ushort, while the other families store a float filter time.
        /// </summary>
        public ushort Encoder_FilterTime { get; set; }

        public float Inertia_Motor { get; set; }

        public float Inertia_Load { get; set; }

        /// <summary>
        /// C2580
        /// </summary>
        public int C2580 { get; set; }

        /// <summary>
        /// C621/101
        /// </summary>
        public int C621 { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            // The units in the text are fixed labels; the values are printed as stored, without
            // conversion.
            return string.Format("Filter time: {0}s. Motor inertia: {1}kg*cm². Load inertia: {2}kg*cm², C2580: {3}, C621/101: {4}.", Encoder_FilterTime, Inertia_Motor, Inertia_Load, C2580, C621);
        }
    }

    /// <summary>
    /// Class to store all parameters of the 8400 Drive, which were stored before the test.
    /// </summary>
    public class InertiaBackup8400
    {
        /// <summary>
        /// C0497
        /// </summary>
        public float C0497 { get; set; }

        /// <summary>
        /// C2580
        /// </summary>
        public int C2580 { get; set; }

        /// <summary>
        /// C621/101
        /// </summary>
        public int C621 { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            // Only the three raw parameter values are printed, with no units.
            return string.Format("C0497: {0}, C2580: {1}, C621/101: {2}.", C0497, C2580, C621);
        }
    }

    /// <summary>
    /// Class to store all parameters of the 9400 Drive, which were stored before the test.
    /// </summary>
    public class PrbsBackup9400
    {
        /// <summary>
        /// Backup of the 9400 drive; it has no C621 field, unlike the 8400 backup.
        /// </summary>
        public float FilterTime { get; set; }

        public float InertiaMotor { get; set; }

        public float InertiaLoad { get; set; }

        /// <summary>
        /// PHXPAR 2580
        /// </summary>
        public int C2580 { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            return string.Format("Filter time: {0}s. Motor inertia: {1}kg*cm². Load inertia: {2}kg*cm², C2580: {3}.", FilterTime, InertiaMotor, InertiaLoad, C2580);
        }
    }

    /// <summary>
    /// Class to store all parameters of the 9400 Drive, which were stored before the test.
    /// </summary>
    public class InertiaBackup9400
    {
        /// <summary>
        /// Stored as a float, as in InertiaBackup8400.
        /// </summary>
        public float C0497 { get; set; }

        /// <summary>
        /// PHXPAR 2580
        /// </summary>
        public int C2580 { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            // The output lists C0497 and C2580 only.
            return string.Format("C0497: {0}, C2580: {1}.", C0497, C2580);
        }
    }

    /// <summary>
    /// Class to store all parameters of the i700 Drive, which were stored before the test.
    /// </summary>
    public class PrbsBackupi700
    {
        /// <summary>
        /// The i700, i750 and i900 PRBS backups have identical fields and format; keep them in step
        /// when changing one.
        /// </summary>
        public float FilterTime { get; set; }

        public float InertiaMotor { get; set; }

        public float InertiaLoad { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            return string.Format("Filter time: {0}s. Motor inertia: {1}kg*cm². Load inertia: {2}kg*cm².", FilterTime, InertiaMotor, InertiaLoad);
        }
    }

    /// <summary>
    /// Class to store all parameters of the i700 Drive, which were stored before the test.
    /// </summary>
    public class InertiaBackupi700
    {
        /// <summary>
        /// The numbers in the names are CiA 402 object indexes, for example 0x6060, the
        /// modes-of-operation object.
        /// </summary>
        public int Cia0x6060 { get; set; }

        public int TragetVel0x6042 { get; set; }

        /// <summary>
        /// The acceleration ramp (0x6048) and the deceleration ramp (0x6049) each store a speed
        /// delta and a time delta.
        /// </summary>
        public int DeltaSpeed0x6048 { get; set; }

        public int DeltaTime0x6048 { get; set; }

        public int DeltaSpeed0x6049 { get; set; }

        public int DeltaTime0x6049 { get; set; }

        public float FilterTime0x2910 { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            // The time deltas are ints but are labelled in seconds; the values are printed
            // unconverted.
            return string.Format("Cia-Mode: {0}. Target Veloctiy: {1}rpm. Delta Speed Acc: {2}rpm. Delta Time Acc: {3}s. Delta Speed Dec: {4}rpm. Delta Time Dec: {5}s. Filter Time: {6}ms.", Cia0x6060, TragetVel0x6042, DeltaSpeed0x6048, DeltaTime0x6048, DeltaSpeed0x6049, DeltaTime0x6049, FilterTime0x2910);
        }
    }

    /// <summary>
    /// Class to store all parameters of the i750 Drive, which were stored before the test.
    /// </summary>
    public class PrbsBackupi750
    {
        public float FilterTime { get; set; }

        public float InertiaMotor { get; set; }

        public float InertiaLoad { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            return string.Format("Filter time: {0}s. Motor inertia: {1}kg*cm². Load inertia: {2}kg*cm².", FilterTime, InertiaMotor, InertiaLoad);
        }
    }

    /// <summary>
    /// CLass to Store all parameters of the i750 Drive, wich were stored before the test.
    /// </summary>
    public class InertiaBackupi750
    {
        /// <summary>
        /// The fields and format are the same as InertiaBackupi700.
        /// </summary>
        public int Cia0x6060 { get; set;}

        public int TragetVel0x6042 { get; set; }

        public int DeltaSpeed0x6048 { get; set; }

        public int DeltaTime0x6048 { get; set; }

        public int DeltaSpeed0x6049 { get; set; }

        public int DeltaTime0x6049 { get; set; }

        public float FilterTime0x2910 { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            return string.Format("Cia-Mode: {0}. Target Veloctiy: {1}rpm. Delta Speed Acc: {2}rpm. Delta Time Acc: {3}s. Delta Speed Dec: {4}rpm. Delta Time Dec: {5}s. Filter Time: {6}ms.", Cia0x6060, TragetVel0x6042, DeltaSpeed0x6048, DeltaTime0x6048, DeltaSpeed0x6049, DeltaTime0x6049, FilterTime0x2910);
        }
    }

    /// <summary>
    /// Class to store all parameters of the i900 Drive, which were stored before the test.
    /// </summary>
    public class PrbsBackupi900
    {
        public float FilterTime { get; set; }

        public float InertiaMotor { get; set; }

        public float InertiaLoad { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            return string.Format("Filter time: {0}s. Motor inertia: {1}kg*cm². Load inertia: {2}kg*cm².", FilterTime, InertiaMotor, InertiaLoad);
        }
    }

    /// <summary>
    /// Class to store all parameters of the i900 Drive, which were stored before the test.
    /// </summary>
    public class InertiaBackupi900
    {
        /// <summary>
        /// The fields and format are the same as InertiaBackupi700.
        /// </summary>
        public int Cia0x6060 { get; set; }

        public int TragetVel0x6042 { get; set; }

        public int DeltaSpeed0x6048 { get; set; }

        public int DeltaTime0x6048 { get; set; }

        public int DeltaSpeed0x6049 { get; set; }

        public int DeltaTime0x6049 { get; set; }

        public float FilterTime0x2910 { get; set; }

        /// <summary>
        /// Builds a string from all parameters.
        /// </summary>
        /// <returns>All parameters.</returns>
        public override string ToString()
        {
            return string.Format("Cia-Mode: {0}. Target Veloctiy: {1}rpm. Delta Speed Acc: {2}rpm. Delta Time Acc: {3}s. Delta Speed Dec: {4}rpm. Delta Time Dec: {5}s. Filter Time: {6}ms.", Cia0x6060, TragetVel0x6042, DeltaSpeed0x6048, DeltaTime0x6048, DeltaSpeed0x6049, DeltaTime0x6049, FilterTime0x2910);
        }
    }
}
