// Stand-in for ScsiDataTransferCPP.GL50, the native SCSI reader of the GL50 glucose meter (not shipped).
// The device's memory is a file named by the appSetting "GL50MemoryImage", one byte per value;
// the device counts as absent when the setting or the file is missing.
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;

namespace ScsiDataTransferCPP
{
    public unsafe class GL50
    {
        const int Size = 4096;
        // Like the native reader's own buffer, it outlives the call that returns it.
        static readonly int* buffer = (int*)Marshal.AllocHGlobal(Size * sizeof(int));

        static string ImagePath
        {
            get
            {
                string path = ConfigurationManager.AppSettings["GL50MemoryImage"];
                return string.IsNullOrEmpty(path) ? null : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            }
        }

        public bool CheckIfDeviceIsConnected()
        {
            return ImagePath != null && File.Exists(ImagePath);
        }

        public int* ReadData()
        {
            byte[] image = File.ReadAllBytes(ImagePath);
            // Memory past the image's end reads as erased (0xFF).
            for (int i = 0; i < Size; i++)
                buffer[i] = i < image.Length ? image[i] : 0xFF;
            return buffer;
        }
    }
}
