/*
 * Bundles the text, icon and button set for a custom message box, together with a device icon and
 * an image name for device-related messages. The nested enums give each icon and button layout a
 * fixed numeric value. Code that stores or compares these numbers depends on those assignments
 * staying the same.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
    public class CustomMessageBox
    {
        private Enums.Devices _MessageBoxDeviceIcon;
        public Enums.Devices MessageBoxDeviceIcon
        {
            get { return _MessageBoxDeviceIcon; }
            set { _MessageBoxDeviceIcon = value; }
        }

        private string _MessageBoxDeviceImage;
        public string MessageBoxDeviceImage
        {
            get { return _MessageBoxDeviceImage; }
            set { _MessageBoxDeviceImage = value; }
        }   

        private string _MessageText;
        public string MessageText
        {
            get { return _MessageText; }
            set { _MessageText = value; }
        }

        private MessageBoxIcon _MessageIcon;
        public MessageBoxIcon MessageIcon
        {
            get { return _MessageIcon; }
            set { _MessageIcon = value; }
        }

        private MessageBoxButtons _MessageButtons;
        public MessageBoxButtons MessageButtons
        {
            get { return _MessageButtons; }
            set { _MessageButtons = value; }
        }

        /// <summary>
        /// Values are assigned explicitly, so adding a member elsewhere in the list does not
        /// renumber the existing ones.
        /// </summary>
        public enum MessageBoxIcon
        {
            Question = 0,
            Information = 1,
            Error = 2,
            None = 3,
            Warning = 4,
            DataTransferError=5,
            DataTransferExit=6
        }

        /// <summary>
        /// Each entry names a button layout for the box; Info = 5 keeps its number even though it
        /// trails the list.
        /// </summary>
        public enum MessageBoxButtons
        {
            Ok = 0,
            YesNo = 1,
            YesNoCancel = 2,
            OkCancel = 3,
            SaveDontSaveExit = 4,
            Info = 5,
        }
    };
}
