/*
 * Declares an empty internal marker attribute named EmbeddedAttribute, with no members.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
