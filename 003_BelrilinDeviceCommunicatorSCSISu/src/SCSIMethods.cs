/*
 * Wraps a native GL50 device object to report whether it is connected and to copy up to 4096
 * integers from its read buffer into a managed array.
 */
namespace Belrilin.DeviceCommunicator.SCSISupportLib
{
    using System;

    public class SCSIMethods
    {
        public int[] GL50DataTransfer()
        {
            int[] numArray = new int[4096];
            ScsiDataTransferCPP.GL50 gl = new ScsiDataTransferCPP.GL50();
            unsafe
            {
                int * numPtr = gl.ReadData();
                for (int i = 0; i < 0x1000; i++)
                {
                    int num2 = *numPtr;
                    try
                    {
                        // A value of 0xff or more ends the transfer: it stores 0xff and returns
                        // early, leaving later entries zero.
                        if (num2 < 0xff)
                        {
                            // Every eighth value (indices 7, 15, …) is integer-divided by 0x40, so
                            // 200 becomes 3.
                            if (((i + 1) % 8) == 0)
                            {
                                num2 /= 0x40;
                            }
                            // Hex digits are reparsed as decimal: 0x12 (18) becomes 12, while 0x1A
                            // throws and leaves the entry zero.
                            numArray[i] = Convert.ToInt32(num2.ToString("X"));
                        }
                        else
                        {
                            numArray[i] = 0xff;
                            return numArray;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    numPtr++;
                }
                return numArray;
            }
        }

        public bool CheckIfDeviceConnected()
        {
            ScsiDataTransferCPP.GL50 gl = new ScsiDataTransferCPP.GL50();
            return gl.CheckIfDeviceIsConnected();
        }
    }
}
