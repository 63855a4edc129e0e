/*
 * Declares a class that has no fields, properties or methods.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
    public class MessageBoxManager
    {
    }
}
