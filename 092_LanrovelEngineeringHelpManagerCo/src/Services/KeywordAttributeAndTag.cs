/*
 * Five names for an index keyword entry and its attributes, used as lookup keys.
 */
namespace Lanrovel.Engineering.HelpManager.Contracts.Services
{
    /// <summary>
    /// lookup.index-item-keyword
    /// </summary>
    public enum KeywordAttributeAndTag
    {
        Entry,
        FBName,
        DialogRefName,
        FirstId,
        TopicId
    }
}
