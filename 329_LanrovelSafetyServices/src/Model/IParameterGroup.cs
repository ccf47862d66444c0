/*
 * A node of the parameter tree: a named group with an image, nested subgroups, its parameters and
 * a help topic.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface IParameterGroup
    {
        string DisplayName { get; }

        ISafetyImage Image { get; set; }

        IEnumerable<IParameterGroup> Subgroups { get; }

        IEnumerable<ISafetyParameter> Parameters { get; }

        bool AllParameters { get; }

        string HelpTopicId { get; }
    }
}
