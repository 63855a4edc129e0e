using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class AllUsersBloodPresureTransferedData
    {
    }
}
