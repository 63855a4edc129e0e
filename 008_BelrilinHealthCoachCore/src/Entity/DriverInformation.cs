/*
 * Describes a driver by file path and name, with a list of the device names it applies to; the
 * list is null until assigned.
 */
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class DriverInformation
    {
        private List<string> _DeviceName;
        public List<string> DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; }
        }

        private string _DriverPath;
        public string DriverPath
        {
            get { return _DriverPath; }
            set { _DriverPath = value; }
        }

        private string _DriverName;
        public string DriverName
        {
            get { return _DriverName; }
            set { _DriverName = value; }
        }
    }
}
