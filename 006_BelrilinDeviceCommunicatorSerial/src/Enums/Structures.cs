/*
 * Defines RequestData, a byte-packed struct: Pack = 1 leaves no padding, so its size is 4 + 60 =
 * 64 bytes.
 */
using System.Runtime.InteropServices;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Enums
{
    public class Structures
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct RequestData
        {
            public byte PacketSize; //1
            public byte CommandCode; //1
            public byte CommandZero; //1
            public byte ReadWriteCmd; // 1
            /// <summary>
            /// Indexing this fixed buffer needs unsafe code or a fixed statement.
            /// </summary>
            public fixed byte CommandData[60];
        }

    }
}
