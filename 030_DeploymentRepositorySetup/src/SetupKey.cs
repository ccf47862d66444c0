using Deployment.Repository.Setup.Internal;
using System;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// A key for a setup in repository (module name, generation and bit)
    /// </summary>
    public sealed class SetupKey : IEquatable<SetupKey>
    {
        /// <summary>
        /// The product the setup is for, i.e., the module name
        /// </summary>
        public string? Product { get; set; }

        /// <summary>
        /// The generation the setup is for.
        /// </summary>
        public string? Generation { get; set; }

        /// <summary>
        /// The bit (32 or 64) of the setup
        /// </summary>
        public int Bit { get; set; }

        /// <inheritdoc/>
        public bool Equals(SetupKey? other) => SetupKeyComparer.Instance.Compare(this, other) == 0;

        /// <inheritdoc/>
        public override bool Equals(object? obj) => Equals(obj as SetupKey);

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            int p = Product?.GetHashCode() ?? 0;
            // The generation is hashed through its parsed version form, so that generations the
            // comparer treats as equal also produce equal hashes.
            int g = SetupKeyComparer.Instance.GetVersionFromGeneration(Generation)?.GetHashCode() ?? 0;
            int b = Bit.GetHashCode();
            // Keys with the same bit and generation but differing products can still collide,
            // because XOR combines the three parts.
            return p ^ g ^ b;
        }

        /// <inheritdoc/>
        public override string ToString() => $"{Product} {Generation} ({Bit} bit)";
    }
}
