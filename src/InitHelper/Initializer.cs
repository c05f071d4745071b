/*
 * Declares an internal helper class whose static Initialize method has an empty body and does
 * nothing.
 */
namespace InitHelper
{
    internal class Initializer
    {
        internal static void Initialize()
        {
        }
    }
}
