using System.Collections.Generic;
using System.Text;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// One session record of an ME20/Spectrum tuner, as read from the tuner's session record
    /// file. The record is laid out as follows (multi-byte values little-endian):
    ///   married VIN (18 bytes, ASCII, zero padded), current VIN (18 bytes),
    ///   calibration count (1 byte), then per calibration 20 bytes: name (16 bytes, zero padded),
    ///   flags (bit 0 required, bit 1 supported), module type, 2 reserved bytes,
    ///   preload count (1 byte), then that many 32-bit preload ids,
    ///   error count (1 byte), then per error the value and the message, each zero terminated.
    /// A record cut short yields the parts read so far.
    /// </summary>
    public class SessionEntry
    {
        private const int VIN_FIELD_SIZE = 18;
        private const int CAL_NAME_SIZE = 16;
        private const int CAL_ENTRY_SIZE = 20;

        public string MarriedVIN = "";
        public string CurrentVIN = "";
        public List<SessionCalEntry> CurrentCalibrations = new List<SessionCalEntry>();
        public List<uint> PreloadIDs = new List<uint>();
        public List<SessionErrorEntry> Errors = new List<SessionErrorEntry>();

        public static SessionEntry CreateFromME20SessionRecord(ref byte[] Record)
        {
            SessionEntry se = new SessionEntry();
            int pos = 0;

            if (Record == null)
            {
                return se;
            }

            se.MarriedVIN = ReadFixedString(Record, ref pos, VIN_FIELD_SIZE);
            se.CurrentVIN = ReadFixedString(Record, ref pos, VIN_FIELD_SIZE);

            if (pos < Record.Length)
            {
                int calCount = Record[pos++];

                for (int i = 0; i < calCount && pos + CAL_ENTRY_SIZE <= Record.Length; i++)
                {
                    SessionCalEntry cal = new SessionCalEntry();
                    cal.CalibrationName = new char[CAL_NAME_SIZE];

                    for (int n = 0; n < CAL_NAME_SIZE; n++)
                    {
                        cal.CalibrationName[n] = (char)Record[pos + n];
                    }

                    cal.CalibrationRequired = (Record[pos + CAL_NAME_SIZE] & 0x01) != 0;
                    cal.CalibrationSupported = (Record[pos + CAL_NAME_SIZE] & 0x02) != 0;
                    cal.ModuleType = Record[pos + CAL_NAME_SIZE + 1];
                    se.CurrentCalibrations.Add(cal);
                    pos += CAL_ENTRY_SIZE;
                }
            }

            if (pos < Record.Length)
            {
                int preloadCount = Record[pos++];

                for (int i = 0; i < preloadCount && pos + 4 <= Record.Length; i++)
                {
                    se.PreloadIDs.Add((uint)(Record[pos] | (Record[pos + 1] << 8) | (Record[pos + 2] << 16) | (Record[pos + 3] << 24)));
                    pos += 4;
                }
            }

            if (pos < Record.Length)
            {
                int errorCount = Record[pos++];

                for (int i = 0; i < errorCount && pos < Record.Length; i++)
                {
                    SessionErrorEntry err = new SessionErrorEntry();
                    err.ErrorValue = ReadZeroTerminatedString(Record, ref pos);
                    err.ErrorMessage = ReadZeroTerminatedString(Record, ref pos);
                    se.Errors.Add(err);
                }
            }

            return se;
        }

        private static string ReadFixedString(byte[] Record, ref int Pos, int Size)
        {
            if (Pos + Size > Record.Length)
            {
                Pos = Record.Length;
                return "";
            }

            int len = 0;

            while (len < Size && Record[Pos + len] != 0)
            {
                len++;
            }

            string reply = Encoding.ASCII.GetString(Record, Pos, len);
            Pos += Size;
            return reply;
        }

        private static string ReadZeroTerminatedString(byte[] Record, ref int Pos)
        {
            int start = Pos;

            while (Pos < Record.Length && Record[Pos] != 0)
            {
                Pos++;
            }

            string reply = Encoding.ASCII.GetString(Record, start, Pos - start);

            if (Pos < Record.Length)
            {
                Pos++;
            }

            return reply;
        }
    }

    /// <summary>
    /// A calibration of the vehicle the tuner last saw. The name holds the raw bytes of the
    /// record, padding included; the reader keeps only its printable characters.
    /// </summary>
    public class SessionCalEntry
    {
        public char[] CalibrationName = new char[0];
        public bool CalibrationRequired = false;
        public bool CalibrationSupported = false;
        public byte ModuleType = 0;
    }

    /// <summary>
    /// An error the tuner logged in the session.
    /// </summary>
    public class SessionErrorEntry
    {
        public string ErrorValue = "";
        public string ErrorMessage = "";
    }
}
