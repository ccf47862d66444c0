namespace Lanrovel.Engineering.Motor.Contracts.Model {
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// A single motor entry (motor data + name) in a motor.idx file.
    /// </summary>
    public interface IMotorDescriptionIndexEntry {
        /// <summary>
        /// Gets the LDP (Lanrovel device platform).
        /// </summary>
        string Ldp { get; }

        /// <summary>
        /// Gets the ID (can be the LanrovelMotorID or a proposal ID).
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gets LanrovelMotorIdC86.
        /// </summary>
        int LanrovelMotorIdC86 { get; }

        /// <summary>
        /// Gets the culture dependent motor name list.
        /// </summary>
        Dictionary<CultureInfo, string> MotorNameList { get; }

        /// <summary>
        /// Tries to find the motor item denominated by name. 
        /// The item is part of an index specific list. 
        /// Item names are typically names of LXD attributes, such as '400V' or 'VY'. 
        /// Item names are available e.g. via the 'MotorIndexAttributeNames' class. 
        /// </summary>
        /// <param name="name">The name to search for.</param>
        /// <returns>The motor item or <c>null</c> if the name was not found in the list.</returns>
        IResult<IMotorItem> GetMotorItem(string name);

        /// <summary>
        /// Tries to find a specific additional text item for the given name and culture.
        /// </summary>
        /// <param name="culture">The culture of the text item.</param>
        /// <param name="name">The name of the item.</param>
        /// <returns>The wanted text item or <c>null</c> if an item for the given culture was not present in the index.</returns>
        IndexTextItem GetAdditionalTextItem(CultureInfo culture, string name);

        /// <summary>
        /// Tries to find a specific additional value item for the given name.
        /// </summary>
        /// <param name="name">The name of the item.</param>
        /// <returns>The wanted text item or <c>null</c> if an item was not present in the index.</returns>
        IndexValueItem GetAdditionalValueItem(string name);

        /// <summary>
        /// Flag DescriptionType=Mot contains description type of the motor given in drive.dll DLL. 
        /// If DescriptionType=Mot and OrderNumber is omitted, a Lanrovel motor is indicated and a motor description file is available.
        /// If DescriptionType=Mot and OrderNumber is present, an external motor is indicated and no motor description file is available.
        /// </summary>
        MotorDescriptionType MotorDescriptionType { get; }

        /// <summary>
        /// List of compatibility entries.
        /// </summary>
        IList<ICompatibilityEntry> CompatibilityEntries { get; }
    }
}
