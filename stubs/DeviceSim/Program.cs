// Stands in for the USB tuners and modules that the program updates: a device answering the
// device link on stdin/stdout over an image folder (DeviceImage.cs). start-device.sh puts it behind
// a pseudo-terminal. The core answers Ping and LinkStart for every family and hands every other
// command to the family (IDeviceFamily, found by reflection) that owns the image's hardware id.
//
// Frames: request A0 C9 LEN CMD DATA[LEN] CK. Replies: A0 C9 LEN CMD DATA CK (data),
// A0 C9 00 CMD CK (plain acknowledgement), A0 C9 00 EE CK (refused); Ping is answered A0 C9 00 CA CK
// and LinkStart A0 C9 LEN 01 CA INFO[LEN] CK. CK = minus the sum of all earlier bytes, mod 256.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DeviceSim
{
    public static class Program
    {
        public const byte Header0 = 0xA0;
        public const byte Header1 = 0xC9;
        public const byte CmdPing = 0x00;
        public const byte CmdLinkStart = 0x01;
        public const byte PingReply = 0xCA;
        public const byte Refused = 0xEE;
        public const int MaxData = 128;

        public static int Main(string[] Args)
        {
            if (Args.Length != 1 || !Directory.Exists(Args[0]))
            {
                Console.Error.WriteLine("usage: DeviceSim IMAGE-FOLDER");
                return 2;
            }

            DeviceImage Image = new DeviceImage(Args[0]);
            List<IDeviceFamily> Families = typeof(Program).Assembly.GetTypes()
                .Where(t => typeof(IDeviceFamily).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                .Select(t => (IDeviceFamily)Activator.CreateInstance(t))
                .ToList();

            Image.Log("started, hardware id 0x" + Image.HardwareId.ToString("X4"));
            Stream Input = Console.OpenStandardInput();
            Stream Output = Console.OpenStandardOutput();

            byte[] Request;
            while ((Request = ReadFrame(Input)) != null)
            {
                byte[] Reply = Answer(Request, Image, Families);
                if (Reply != null)
                {
                    Output.Write(Reply, 0, Reply.Length);
                    Output.Flush();
                }
                Image.Log("RX " + Hex(Request) + " | TX " + (Reply == null ? "none" : Hex(Reply)));
            }
            return 0;
        }

        /// <summary>
        /// The reply frame to one request frame, or null for no reply.
        /// </summary>
        public static byte[] Answer(byte[] Request, DeviceImage Image, List<IDeviceFamily> Families)
        {
            byte Command = Request[3];
            byte[] Data = new byte[Request[2]];
            Array.Copy(Request, 4, Data, 0, Data.Length);

            if ((byte)Request.Sum(b => b) != 0)
            {
                Image.Log("checksum error");
                return Frame(Refused, new byte[0]);
            }

            if (Command == CmdPing)
            {
                return Frame(PingReply, new byte[0]);
            }

            if (Command == CmdLinkStart)
            {
                byte[] Info = Image.Info;
                if (Info.Length > MaxData)
                {
                    Array.Resize(ref Info, MaxData);
                }
                byte[] Payload = new byte[Info.Length + 1];
                Payload[0] = PingReply;
                Info.CopyTo(Payload, 1);
                byte[] Reply = Frame(CmdLinkStart, Payload);
                Reply[2] = (byte)Info.Length;
                Reply[Reply.Length - 1] = Checksum(Reply, Reply.Length - 1);
                return Reply;
            }

            IDeviceFamily Family = Families.FirstOrDefault(f => f.Owns(Image.HardwareId));
            if (Family == null)
            {
                return Frame(Refused, new byte[0]);
            }

            byte[] ReplyData;
            try
            {
                ReplyData = Family.Handle(Command, Data, Image);
            }
            catch (Exception Ex)
            {
                Image.Log("error: " + Ex.Message);
                ReplyData = null;
            }

            if (ReferenceEquals(ReplyData, DeviceImage.NoReply))
            {
                return null;
            }
            if (ReplyData == null || ReplyData.Length > MaxData)
            {
                return Frame(Refused, new byte[0]);
            }
            return Frame(Command, ReplyData);
        }

        /// <summary>
        /// A0 C9 LEN CMD DATA CK.
        /// </summary>
        public static byte[] Frame(byte Command, byte[] Data)
        {
            byte[] Result = new byte[Data.Length + 5];
            Result[0] = Header0;
            Result[1] = Header1;
            Result[2] = (byte)Data.Length;
            Result[3] = Command;
            Data.CopyTo(Result, 4);
            Result[Result.Length - 1] = Checksum(Result, Result.Length - 1);
            return Result;
        }

        /// <summary>
        /// Minus the sum of the first Count bytes, mod 256.
        /// </summary>
        public static byte Checksum(byte[] Bytes, int Count)
        {
            int Sum = 0;
            for (int i = 0; i < Count; i++)
            {
                Sum += Bytes[i];
            }
            return (byte)(-Sum);
        }

        /// <summary>
        /// Waits for A0 C9 and reads the rest of the frame; null at the end of the input.
        /// </summary>
        private static byte[] ReadFrame(Stream Input)
        {
            int Previous = -1;
            while (true)
            {
                int Current = Input.ReadByte();
                if (Current < 0)
                {
                    return null;
                }
                if (Previous == Header0 && Current == Header1)
                {
                    break;
                }
                Previous = Current;
            }

            int Length = Input.ReadByte();
            if (Length < 0)
            {
                return null;
            }
            byte[] Result = new byte[Length + 5];
            Result[0] = Header0;
            Result[1] = Header1;
            Result[2] = (byte)Length;
            int Have = 3;
            while (Have < Result.Length)
            {
                int Got = Input.Read(Result, Have, Result.Length - Have);
                if (Got <= 0)
                {
                    return null;
                }
                Have += Got;
            }
            return Result;
        }

        private static string Hex(byte[] Bytes)
        {
            return BitConverter.ToString(Bytes).Replace("-", " ");
        }
    }
}
