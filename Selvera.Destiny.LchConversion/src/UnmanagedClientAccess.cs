/*
 * Declares an internal class with no fields, methods or state.
 */
namespace Selvera.Destiny.LchConversion
{
    internal class UnmanagedClientAccess
    {
    }
}
