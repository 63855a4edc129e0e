/*
 * Holds a DataMigrationRepository created with each service instance and exposes no members.
 */
using DataMigration;

namespace Belrilin.HealthCoach.Service
{
    public class MigrationService
    {  
        DataMigrationRepository oDataMigrationRepository = new DataMigrationRepository();
    }
}
