namespace Belrilin.HealthCoach.RemoveHVCertificate
{
    /// <summary>
    /// Type of the settings dialog's HealthVault certificate field, which nothing sets or calls.
    /// </summary>
    public class RemoveHealthVaultCertificate
    {
    }
}
