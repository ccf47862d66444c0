/*
 * Service that loads the encoder description index and exposes the descriptions as a read-only
 * collection, so callers cannot add or remove entries.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Encoder.Contracts.Model;

namespace Lanrovel.Engineering.Encoder.Contracts.Services
{
    [Service]
    public interface IEncoderDescriptionManager
    {
        void LoadDescriptionIndex();

        ReadOnlyCollection<IEncoderDescription> EncoderDescriptions { get; }
    }
}
