// Stand-in for the USB HID devices, a BM70 blood pressure monitor (two users), a BG64 or SBF48 scale (the BF100
// is read as an SBF48) and a GL44 glucose meter, and for the ME80 ECG recorder behind its HID-to-UART bridge:
// each answers as its 007 class asks and parses, from the readings given on the command line, on one end of a
// socat pseudo-terminal pair whose other end is the link, in the HID device folder, that stubs/HidSharp (the
// ME80: stubs/SLABHIDtoUART) opens. The link is named by the vendor and product id the class looks for:
//   StubDevice <port> bm70 [user,yyyy-MM-ddTHH:mm,systolic,diastolic,pulse[,flags]]...           link 0B0C-2329
//   StubDevice <port> sbf48 <name> [user=height cm,yyyy-MM-dd,m|f,activity 1-5,target kg]...
//                               [user,yyyy-MM-ddTHH:mm,kg,fat %,water %,muscle %]...                link 04D9-8010
//   StubDevice <port> bg64 <name> [user=height cm,yyyy-MM-dd,m|f,activity 1-5,target kg]...
//                              [user,yyyy-MM-dd,kg,fat %,water %,muscle %,bones kg,upper fat %,lower fat %,
//                               upper muscle %,lower muscle %,BMR,AMR]...                           link 04D9-8010
//   StubDevice <port> gl44 [yyyy-MM-ddTHH:mm,mg/dL[,before|after|sports]]...                      link 04D9-F095
//   StubDevice <port> me80 [yyyy-MM-ddTHH:mm:ss,heart rate[,sample]...]...                        link 10C4-EA80
// The BM70's users are its memory zones 1 and 2, a scale's its user slots 1 to 10 (the scale's name: five
// letters, BF480 for an SBF48). A HID report crosses the pair as its length in one byte and the report, report
// ID first; the bridge carries the UART's bytes as they are.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

static partial class Program
{
    static void HidDevice(string kind, string[] args)
    {
        switch (kind)
        {
            case "bm70": BM70(args.Select(r => r.Split(',')).ToList()); break;
            case "gl44": GL44(args.Select(r => r.Split(',')).ToList()); break;
            case "me80": ME80(args.Select(r => r.Split(',')).ToList()); break;
            case "sbf48":
            case "bg64": Scale(kind == "bg64", args[0], args.Skip(1).ToArray()); break;
        }
    }

    /// <summary>
    /// After a 5A report the memory goes out 7 bytes to an FF report, then empty reports: 5B, the record
    /// counts of zone 1 and 2, then each record (month, day, hour, minute, flags, systolic, diastolic, pulse;
    /// no year), zone 1 first.
    /// </summary>
    static void BM70(List<string[]> readings)
    {
        var memory = new List<byte> { 0x5B, (byte)readings.Count(r => r[0] == "1"), (byte)readings.Count(r => r[0] == "2") };
        foreach (string[] r in readings.Where(r => r[0] == "1").Concat(readings.Where(r => r[0] == "2")))
        {
            DateTime time = Time(r[1]);
            memory.AddRange(new[] { (byte)time.Month, (byte)time.Day, (byte)time.Hour, (byte)time.Minute,
                r.Length > 5 ? byte.Parse(r[5]) : (byte)0, byte.Parse(r[2]), byte.Parse(r[3]), byte.Parse(r[4]) });
        }
        int sent = 0;
        while (true)
        {
            byte[] request = Receive();
            if (request[1] == 0x5A)
                sent = 0;
            if (request[1] != 0xFF)
                continue;
            byte[] part = memory.Skip(sent).Take(7).ToArray(), report = new byte[9];
            sent += part.Length;
            report[1] = (byte)part.Length;
            part.CopyTo(report, 2);
            Send(report);
        }
    }

    /// <summary>
    /// To a 10 feature the scale sends its memory, 1024 reports of one 8-byte row. Each user slot has 96 rows:
    /// a block of rows for each value (SBF48: 6 of 16 rows, BG64: 12 of 8), four 16-bit values (high byte
    /// first) a row, in the order taken. Rows 992 to 1001 hold the slots' profiles, 1020 the clock and the
    /// settings (0: German, kg), 1021 the name.
    /// </summary>
    static void Scale(bool bg64, string name, string[] args)
    {
        int block = bg64 ? 8 : 16;
        byte[] memory = new byte[1024 * 8];
        Dictionary<int, string[]> profiles = args.Where(a => a.Contains('=')).ToDictionary(a => int.Parse(a.Split('=')[0]), a => a.Split('=')[1].Split(','));
        List<string[]> readings = args.Where(a => !a.Contains('=')).Select(a => a.Split(',')).ToList();
        for (int user = 1; user <= 10; user++)
        {
            List<string[]> own = readings.Where(r => int.Parse(r[0]) == user).ToList();
            for (int n = 0; n < own.Count; n++)
            {
                string[] r = own[n];
                DateTime time = Time(r[1]);
                int[] values = bg64
                    ? new[] { Tenths(r[2]), Tenths(r[3]), Tenths(r[4]), Tenths(r[5]), Tenths(r[6]), DateCode(time), Tenths(r[7]), Tenths(r[8]), Tenths(r[9]), Tenths(r[10]), int.Parse(r[11]), int.Parse(r[12]) }
                    : new[] { Tenths(r[2]), Tenths(r[3]), Tenths(r[4]), Tenths(r[5]), DateCode(time), time.Hour * 256 + time.Minute };
                for (int value = 0; value < values.Length; value++)
                    Put(memory, ((user - 1) * 96 + value * block + n / 4) * 8 + n % 4 * 2, values[value]);
            }
            int row = (991 + user) * 8;
            string[] p;
            if (profiles.TryGetValue(user, out p))
            {
                memory[row + 1] = byte.Parse(p[0]);
                Put(memory, row + 2, DateCode(Time(p[1])));
                memory[row + 4] = (byte)((p[2] == "f" ? 0x80 : 0) | int.Parse(p[3]) - 1);
                memory[row + 7] = byte.Parse(p[4]);
            }
            if (own.Count > 0 || p != null)
            {
                memory[row + 5] = (byte)own.Count;
                memory[row + 6] = (byte)(block * 4 - own.Count);
            }
        }
        Encoding.ASCII.GetBytes(name.PadRight(5)).Take(5).ToArray().CopyTo(memory, 1021 * 8 + 2);
        while (true)
        {
            if (Receive()[1] != 0x10)
                continue;
            DateTime now = DateTime.Now;
            Put(memory, 1020 * 8, DateCode(now));
            memory[1020 * 8 + 3] = (byte)now.Hour;
            memory[1020 * 8 + 4] = (byte)now.Minute;
            for (int row = 0; row < 1024; row++)
            {
                byte[] report = new byte[9];
                Array.Copy(memory, row * 8, report, 1, 8);
                Send(report);
            }
        }
    }

    /// <summary>
    /// A status report (ID 10) goes ahead of each request. To 0C45 the meter answers (ID 11, ready) with the
    /// count at bytes 9 and 10 and the first records from byte 13, to each 0C61 with the next from byte 8.
    /// A record: mg/dL (hundreds, then the rest), year, month, day, hour, minute as two-digit BCD bytes,
    /// then the meal mark.
    /// </summary>
    static void GL44(List<string[]> readings)
    {
        var records = new List<byte>();
        foreach (string[] r in readings)
        {
            DateTime time = Time(r[0]);
            int mgdl = int.Parse(r[1]);
            string mark = r.Length > 2 ? r[2] : "";
            records.AddRange(new[] { Bcd(mgdl / 100), Bcd(mgdl % 100), Bcd(time.Year % 100), Bcd(time.Month), Bcd(time.Day), Bcd(time.Hour), Bcd(time.Minute),
                (byte)(mark == "before" ? 0x40 : mark == "after" ? 0x70 : mark == "sports" ? 0xA0 : 0) });
        }
        int sent = 0;
        Send(Report(10));
        while (true)
        {
            byte[] request = Receive(), packet = Report(11);
            packet[1] = 1;
            int start = 8;
            if (request[1] == 0x45)
            {
                sent = 0;
                packet[9] = (byte)(readings.Count % 100);
                packet[10] = (byte)(readings.Count / 100 * 10);
                start = 13;
            }
            else if (request[1] != 0x61)
                continue;
            byte[] part = records.Skip(sent).Take(packet.Length - start).ToArray();
            part.CopyTo(packet, start);
            sent += part.Length;
            Send(packet);
            Send(Report(10));
        }
    }

    /// <summary>
    /// To the configuration request (64 bytes: 3, 32, 0, 'R') the recorder answers its 256-byte configuration,
    /// TotalSize (bytes 9 to 12) the size of its recordings, then each recording: a 256-byte header (sequence,
    /// "ECG", record clock in BCD at 20, total size at 40, heart rate at 47) and 17408 bytes of samples
    /// (16-bit, from the first byte). Other requests need no answer.
    /// </summary>
    static void ME80(List<string[]> recordings)
    {
        const int header = 256, size = header + 17408;
        while (true)
        {
            byte[] request = Read(64);
            if (request[1] != 32 || request[3] != 'R')
                continue;
            byte[] answer = new byte[256 + recordings.Count * size];
            Encoding.ASCII.GetBytes("ECG").CopyTo(answer, 0);
            BitConverter.GetBytes((uint)(recordings.Count * size)).CopyTo(answer, 9);
            for (int n = 0; n < recordings.Count; n++)
            {
                string[] r = recordings[n];
                int at = 256 + n * size;
                DateTime time = Time(r[0]);
                answer[at] = (byte)n;
                Encoding.ASCII.GetBytes("ECG").CopyTo(answer, at + 1);
                new[] { Bcd(time.Year % 100), Bcd(time.Month), Bcd(time.Day), Bcd(time.Hour), Bcd(time.Minute), Bcd(time.Second) }.CopyTo(answer, at + 20);
                BitConverter.GetBytes((uint)size).CopyTo(answer, at + 40);
                answer[at + 47] = byte.Parse(r[1]);
                for (int s = 2; s < r.Length; s++)
                    BitConverter.GetBytes(short.Parse(r[s])).CopyTo(answer, at + header + (s - 2) * 2);
            }
            output.Write(answer, 0, answer.Length);
            output.Flush();
        }
    }

    static byte[] Receive()
    {
        return Read(Read(1)[0]);
    }

    static void Send(byte[] report)
    {
        output.Write(new[] { (byte)report.Length }.Concat(report).ToArray(), 0, report.Length + 1);
        output.Flush();
    }

    static byte[] Report(byte id)
    {
        byte[] report = new byte[40];
        report[0] = id;
        return report;
    }

    static DateTime Time(string text)
    {
        return DateTime.Parse(text, CultureInfo.InvariantCulture);
    }

    static int Tenths(string value)
    {
        return (int)Math.Round(decimal.Parse(value, CultureInfo.InvariantCulture) * 10);
    }

    /// <summary>
    /// 7 bits of the year after 1920, 4 of the month, 5 of the day.
    /// </summary>
    static int DateCode(DateTime date)
    {
        return (date.Year - 1920) << 9 | date.Month << 5 | date.Day;
    }

    static void Put(byte[] memory, int at, int value)
    {
        memory[at] = (byte)(value >> 8);
        memory[at + 1] = (byte)value;
    }

    static byte Bcd(int value)
    {
        return (byte)(value / 10 << 4 | value % 10);
    }
}
