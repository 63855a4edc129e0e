/*
 * Defines a device class record, a Devices type built on top of it, and a small name, text and
 * image holder for combo boxes. DeviceClasses has a copy constructor that copies its seven
 * properties one by one. Devices inherits from DeviceClasses but declares its own DeviceClassId,
 * Sequence, CreatedDate and IsDeleted. These hide the inherited ones, so the value you get depends
 * on whether the object is used as Devices or as DeviceClasses.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
    public class DeviceClasses
    {
        private int _DeviceClassId;
        public int DeviceClassId
        {
            get { return _DeviceClassId; }
            set { _DeviceClassId = value; }
        }

        private string _DeviceClassName;
        public string DeviceClassName
        {
            get { return _DeviceClassName; }
            set { _DeviceClassName = value; }
        }

        private string _Text;
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        private int _Sequence;
        public int Sequence
        {
            get { return _Sequence; }
            set { _Sequence = value; }
        }

        private System.Nullable<System.DateTime> _CreatedDate;
        public System.Nullable<System.DateTime> CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }

        private bool _IsDeleted;
        public bool IsDeleted
        {
            get { return _IsDeleted; }
            set { _IsDeleted = value; }
        }

        private string _Image;
        public string Image
        {
            get { return _Image; }
            set { _Image = value; }
        }


        public DeviceClasses()
        { }

        /// <summary>
        /// Makes a shallow copy of every DeviceClasses property. Strings are reference-shared, and
        /// from must not be null or the first read throws.
        /// </summary>
        public DeviceClasses(DeviceClasses from)
        {
            DeviceClassId = from.DeviceClassId;
            DeviceClassName = from.DeviceClassName;
            Text = from.Text;
            Sequence = from.Sequence;
            CreatedDate = from.CreatedDate;
            Image = from.Image;
            IsDeleted = from.IsDeleted;
        }


    }

    /// <summary>
    /// Through a Devices reference, DeviceClassId is a nullable int backed by its own field.
    /// Through a DeviceClasses reference, the base int is used instead, and the two values are not
    /// kept in sync.
    /// </summary>
    public class Devices : DeviceClasses
    {
        private int _DeviceId;
        public int DeviceId
        {
            get { return _DeviceId; }
            set { _DeviceId = value; }
        }

        private System.Nullable<int> _DeviceClassId;
        public System.Nullable<int> DeviceClassId
        {
            get { return _DeviceClassId; }
            set { _DeviceClassId = value; }
        }

        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; }
        }

        private int _NoOfUserSupported;
        public int NoOfUserSupported
        {
            get { return _NoOfUserSupported; }
            set { _NoOfUserSupported = value; }
        }

        /// <summary>
        /// Hides the base Sequence, so setting it on a Devices variable leaves the base class value
        /// at its previous setting.
        /// </summary>
        private int _Sequence;
        public int Sequence
        {
            get { return _Sequence; }
            set { _Sequence = value; }
        }

        private string _ImageName;
        public string ImageName
        {
            get { return _ImageName; }
            set { _ImageName = value; }
        }

        private System.Nullable<System.DateTime> _CreatedDate;
        public System.Nullable<System.DateTime> CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }

        private bool _IsDeleted;
        public bool IsDeleted
        {
            get { return _IsDeleted; }
            set { _IsDeleted = value; }
        }

        private string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        private string _UnitDisplayText;
        public string UnitDisplayText
        {
            get { return _UnitDisplayText; }
            set { _UnitDisplayText = value; }
        }



    }


    /// <summary>
    /// Holds three strings for one combo box entry with an image; nothing links it to the device
    /// types above.
    /// </summary>
    public class ComboBoxImage
    {
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Text;

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        private string _Image;

        public string Image
        {
            get { return _Image; }
            set { _Image = value; }
        }




    }
}
