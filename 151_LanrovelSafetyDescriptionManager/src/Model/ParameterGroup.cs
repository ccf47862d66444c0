namespace Lanrovel.Safety.DescriptionManager.Model;

using Lanrovel.Safety.Model;
using System.Collections.Generic;

/// <summary>
/// Container for information about parameter group.
/// </summary>
/// <seealso cref="IParameterGroup" />
internal class ParameterGroup : IParameterGroup
{
    /// <summary>Subgroups.</summary>
    private readonly List<ParameterGroup> subgroups = new List<ParameterGroup>();

    /// <summary>Parameters.</summary>
    private readonly List<SafetyParameter> parameters = new List<SafetyParameter>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ParameterGroup"/> class.
    /// </summary>
    /// <param name="displayName">Display name.</param>
    public ParameterGroup(string displayName)
    {
        this.DisplayName = displayName;
    }

    /// <summary>
    /// Gets display name.
    /// </summary>
    public string DisplayName { get; private set; }

    /// <summary>
    /// Gets or sets image.
    /// </summary>
    public ISafetyImage? Image { get; set; }

    /// <summary>
    /// Gets subgroups.
    /// </summary>
    public IEnumerable<IParameterGroup> Subgroups
    {
        // This returns the live list, so subgroups added later through AddSubgroup are visible to
        // callers who already hold it.
        get { return this.subgroups; }
    }

    /// <summary>
    /// Gets parameters.
    /// </summary>
    public IEnumerable<ISafetyParameter> Parameters
    {
        get { return this.parameters; }
    }

    /// <summary>
    /// Gets a value indicating whether group has all parameters.
    /// </summary>
    public bool AllParameters { get; internal set; }

    /// <summary>
    /// Gets help topic ID.
    /// </summary>
    public string? HelpTopicId { get; internal set; }

    /// <summary>
    /// Adds parameter to parameters.
    /// </summary>
    /// <param name="parameter"><see cref="SafetyParameter"/> to be added.</param>
    internal void AddParameter(SafetyParameter parameter)
    {
        // Parameters are kept in insertion order with no duplicate check. The loader leaves this
        // empty when AllParameters is set.
        this.parameters.Add(parameter);
    }

    /// <summary>
    /// Adds group to subgroups.
    /// </summary>
    /// <param name="subgroup">Subgroup to be added.</param>
    internal void AddSubgroup(ParameterGroup subgroup)
    {
        this.subgroups.Add(subgroup);
    }
}
