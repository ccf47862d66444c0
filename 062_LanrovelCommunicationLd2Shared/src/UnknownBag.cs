/*
 * Copies any dictionary as it is, serving as the catch-all settings type when no specific type
 * matches.
 */
using Lanrovel.Communication.Ld2.Shared.Contracts;

namespace Lanrovel.Communication.Ld2.Shared
{
    public class UnknownBag : ISettings
    {
        public UnknownBag()
        {
            this.data = new Dictionary<string, object>();
        }
        public IReadOnlyDictionary<string, object> Content => this.data;

        private readonly Dictionary<string, object> data;

        /// <summary>
        /// Returns the same inner dictionary that Content exposes, so a later fill changes what
        /// earlier callers see.
        /// </summary>
        public IReadOnlyDictionary<string, object> ToDictionary()
        {
            return data;
        }

        public bool TryFillFromDictionary(IReadOnlyDictionary<string, object> dic)
        {
            this.data.Clear();
            foreach (var item in dic)
            {
                this.data.Add(item.Key, item.Value);
            }
            return true;
        }
    }
}
