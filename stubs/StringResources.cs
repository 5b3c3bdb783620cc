/*
 * Stand-in for the table of strings that this code hides from a reader. The hidden strings are not
 * recovered: every key gives the composite format "{0}", so each call site still formats and shows
 * its own value.
 */
namespace JallaLio
{
    internal static class StringResources
    {
        internal static string GetString(int key)
        {
            return "{0}";
        }
    }
}
