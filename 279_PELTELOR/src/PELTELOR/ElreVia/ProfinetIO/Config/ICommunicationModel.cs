using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Real time class
    /// </summary>
    enum RT_Class : ushort
    {
        /// <summary>
        /// ISlaveParamters holds the rt class as a plain ushort, so these numbers must not change.
        /// Zero is the legacy variant of class 1, not an unset value.
        /// </summary>
        RT_CLASS_1_Legacy = 0,
        RT_CLASS_1 = 1,
        RT_CLASS_2 = 2,
        RT_CLASS_3 = 3,
        /// <summary>
        /// UDP takes 4, after the numbered classes.
        /// </summary>
        RT_CLASS_UDP = 4,
        // The names of the interface's supported classes (PDevConfig) and of the validator: class 2 with
        // fragmentation is the fifth bit of SupportedRT_Classes; RTC4 a class no supported-classes bit names.
        RT_Class_1 = RT_CLASS_1, RT_Class_2 = RT_CLASS_2, RT_Class_3 = RT_CLASS_3, RT_Class_UDP = RT_CLASS_UDP,
        RT_Class_2_Fragmentation = 5, RTC3 = RT_CLASS_3, RTC4 = 6
    }

    /// <summary>
    /// Represents a communication model for PNIO Master and Slaves
    /// </summary>
    interface ICommunicationModel
    {    
        /// <summary>
        /// Gets or sets the dataholdfactor
        /// </summary>
        ushort DataholdFactor { get; set; }

        /// <summary>
        /// Gets the max dataholdfactor
        /// </summary>
        ushort MaxDataholdFactor { get; }

        /// <summary>
        /// Gets or sets the phase
        /// </summary>
        ushort Phase { get; set; }

        /// <summary>
        /// Gets or sets the VLan id
        /// </summary>
        ushort VLANID { get; set; }

        /// <summary>
        /// Gets or sets the reduction
        /// </summary>
        ushort Reduction { get; set; }

        /// <summary>
        /// Gets the reduction values
        /// </summary>
        ushort[] ReductionValues { get; }      

        /// <summary>
        /// Gets or sets the rt class
        /// </summary>
        RT_Class RTClass { get; set; }

        /// <summary>
        /// Gets the supported rt classes
        /// </summary>
        List<RT_Class> SupportedRTClasses { get; }

        /// <summary>
        /// Gets or sets the send clock
        /// </summary>
        ushort SendClock { get; set; }

        /// <summary>
        /// Gets the send clock values
        /// </summary>
        ushort[] SendClockValues { get; }

        /// <summary>
        /// Is data loaded
        /// </summary>
        bool IsInit { get; }

        /// <summary>
        /// Updates the dataholdfactor
        /// </summary>
        /// <param name="dataholdFactor">New dataholdfactor</param>
        /// <returns>True, if dataholdfactor has been updated, otherwise false</returns>
        bool UpdateDataholdFactor(ushort dataholdFactor);

        /// <summary>
        /// Updates the phase
        /// </summary>
        /// <param name="phase">New phase</param>
        /// <returns>True, if phase has been updated, otherwise false</returns>
        bool UpdatePhase(ushort phase);

        /// <summary>
        /// Updates the reduction
        /// </summary>
        /// <param name="reduction">New reduction</param>
        /// <returns>True, if reduction has been updated, otherwise false</returns>
        bool UpdateReduction(ushort reduction);
        
        /// <summary>
        /// Updates the rt class
        /// </summary>
        /// <param name="rtClass">New rt class</param>
        /// <returns>True, if rt class has been updated, otherwise false</returns>
        bool UpdateRTClass(RT_Class rtClass);

        /// <summary>
        /// Updates the send clock
        /// </summary>
        /// <param name="sendClock">New send clock</param>
        /// <returns>True, if send clock has been updated, otherwise false</returns>
        bool UpdateSendClock(ushort sendClock);
    }
}
