/*
 * Pairs one user right, possibly several flags combined, with the use case names tied to it. Both
 * are fixed at construction, and the sequence is stored as given.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.Security.Contracts.Model
{
    public class UserRightUseCases
    {
        public UserRightUseCases(UserRight userRight, IEnumerable<string> useCases)
        {
            UserRight = userRight;
            UseCases = useCases;
        }
        public UserRight UserRight { get; }
        public IEnumerable<string> UseCases { get; }
    }
}
