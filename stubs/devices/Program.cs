// Stand-in for a serial blood pressure monitor (also in the SBM44's variant) or a GL32 glucose meter:
// answers the device side of 006's protocol (see 006 Utility/HelperMethods) on one end of a
// pseudo-terminal pair made with socat, from the readings given on its command line.
//   StubDevice <port> bp|sbm44 <device name> [user,yyyy-MM-ddTHH:mm,systolic,diastolic,pulse[,status]]...
//   StubDevice <port> gl32 [yyyy-MM-ddTHH:mm,mg/dL]...
// Users count from 1. It writes "ready" once the port is open and runs until the port closes.
// The USB HID devices' modes are in Hid.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

static partial class Program
{
    static Stream input, output;
    static int byteTime;

    static void Main(string[] args)
    {
        // Two streams: a read-write FileStream on Mono writes what it read back to a terminal.
        using (input = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
        using (output = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
        {
            Console.WriteLine("ready");
            try
            {
                if (args[1] == "gl32")
                    GlucoseMeter(args.Skip(2).Select(r => r.Split(',')).ToList());
                else if (args[1] == "bp" || args[1] == "sbm44")
                    BloodPressureMonitor(args[1] == "sbm44", args[2], args.Skip(3).Select(r => r.Split(',')).ToList());
                else
                    HidDevice(args[1], args.Skip(2).ToArray());
            }
            catch (EndOfStreamException)
            {
            }
        }
    }

    static void BloodPressureMonitor(bool sbm44, string name, List<string[]> readings)
    {
        byteTime = 2; // 4800 baud
        while (true)
        {
            byte[] request = Read(sbm44 ? 3 : 2);
            int record = request[request.Length - 1];
            // The SBM44 asks for each user (from 0) apart; the other monitors give all users' records in one run.
            List<string[]> asked = readings.Where(r => !sbm44 || int.Parse(r[0]) == request[1] + 1).ToList();
            switch (request[0])
            {
                case 0xAA: Write(0x55); break;
                case 0xA4: Write(Encoding.ASCII.GetBytes(name)); break;
                case 0xA1: Write((byte)readings.Select(r => int.Parse(r[0])).DefaultIfEmpty(0).Max()); break;
                case 0xA2: Write((byte)asked.Count); break;
                case 0xA3:
                    if (record < 1 || record > asked.Count)
                    {
                        Write(0xA9);
                        break;
                    }
                    string[] r = asked[record - 1];
                    DateTime time = DateTime.Parse(r[1], CultureInfo.InvariantCulture);
                    var bytes = new List<byte> { (byte)(0xAC + int.Parse(r[0]) - 1), byte.Parse(r[2]), byte.Parse(r[3]), byte.Parse(r[4]),
                        (byte)time.Month, (byte)time.Day, (byte)time.Hour, (byte)time.Minute, (byte)(time.Year - 2000) };
                    if (sbm44)
                        bytes.Add(r.Length > 5 ? byte.Parse(r[5]) : (byte)0);
                    Write(bytes.ToArray());
                    break;
            }
        }
    }

    static void GlucoseMeter(List<string[]> readings)
    {
        byteTime = 1; // 9600 baud
        // 8 bytes a record, the readings in the order given, the first at offset 0.
        var memory = new List<byte>();
        foreach (string[] r in readings)
        {
            DateTime time = DateTime.Parse(r[0], CultureInfo.InvariantCulture);
            int mgdl = int.Parse(r[1]);
            memory.AddRange(new byte[] { (byte)(mgdl >> 8), (byte)mgdl, (byte)(time.Year - 2000), (byte)time.Month, (byte)time.Day, (byte)time.Hour, (byte)time.Minute, 0 });
        }
        int last = Math.Max(readings.Count - 1, 0);
        while (true)
        {
            byte[] request = Read(4);
            switch (request[0])
            {
                case 0xFE:
                case 0xFC: Write((byte)(last >> 8), (byte)last); break;
                case 0xEE: Write(0, 0); break;
                case 0xEF:
                    int address = (request[2] << 8 | request[3]) + 2 * request[1];
                    Write(memory.Skip(address).Concat(new byte[] { 0xFF, 0xFF }).Take(2).ToArray());
                    break;
            }
        }
    }

    static byte[] Read(int count)
    {
        byte[] buffer = new byte[count];
        for (int read = 0; read < count; )
        {
            int n = input.Read(buffer, read, count - read);
            if (n <= 0)
                throw new EndOfStreamException();
            read += n;
        }
        return buffer;
    }

    /// <summary>Writes byte by byte at about the line's speed.</summary>
    static void Write(params byte[] bytes)
    {
        foreach (byte b in bytes)
        {
            output.Write(new[] { b }, 0, 1);
            output.Flush();
            Thread.Sleep(byteTime);
        }
    }
}
