using System;

namespace ReactSharedObjects
{
    /// <summary>
    /// A React module setting that is on or off (data logging).
    /// </summary>
    public enum OnOff : byte
    {
        Off = 0,
        On = 1,
    }

    /// <summary>
    /// The React module's LED setting: always on, or turned off automatically.
    /// </summary>
    public enum LedAutoOffSettings : byte
    {
        AlwaysOn = 0,
        AutoOffIsOn = 1,
    }

    /// <summary>
    /// Progress of a write to a React module.
    /// </summary>
    public class ReactFilePacketWrittenEventArgs : EventArgs
    {
        private uint mActualBytesWritten = 0;
        private uint mTotalBytesToWrite = 0;

        public ReactFilePacketWrittenEventArgs(uint actualBytesWritten, uint totalBytesToWrite)
        {
            mActualBytesWritten = actualBytesWritten;
            mTotalBytesToWrite = totalBytesToWrite;
        }

        public uint ActualBytesWritten
        {
            get { return mActualBytesWritten; }
        }

        /// <summary>
        /// Integer division: under 1024 bytes reads 0 KB.
        /// </summary>
        public uint ActualKilobytesWritten
        {
            get { return mActualBytesWritten / 1024; }
        }

        public uint TotalKilobytesToWrite
        {
            get { return mTotalBytesToWrite / 1024; }
        }
    }
}
