/*
 * Carries only a connection status for a device.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
   public class DeviceConnInfo
    {
       public Enums.ConnectionStatus connStatus;
        
    }
}
