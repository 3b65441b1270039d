/*
 * Event argument classes that carry status text, progress and results from the FTDI communication
 * classes to their subscribers. InlineSpeedoFtdiComm raises the speedometer ones: the start args
 * hold Data.Length, each packet args holds the bytes acknowledged so far, and the complete args
 * holds whether the write ended in WRITE_RC_SUCCESS. Each class only stores the values it is
 * given, except the speedometer packet args, which turns byte counts into a percentage and
 * kilobytes.
 */
using System;

namespace FtdiCommunitcationsLib
{
    #region " Event Arguments "

    /// <summary>
    /// Status text of the Interceptor connection and production data reads.
    /// </summary>
    public class InterceptorStatusEventArgs : EventArgs
    {
        public string StatusText = "";
        public InterceptorStatusEventArgs(string statusText)
        {
            StatusText = statusText;
        }
    }

    /// <summary>
    /// Progress of an Interceptor file write, in bytes.
    /// </summary>
    public class FilePacketWrittenEventArgs : EventArgs
    {
        /// <summary>
        /// These values are set once in the constructor and exposed through get-only properties,
        /// unlike the public fields of the other classes.
        /// </summary>
        private int mTotalBytesWritten = 0;
        private int mTotalBytesToWrite = 0;

        public FilePacketWrittenEventArgs(int totalBytesWritten, int totalBytesToWrite)
        {
            mTotalBytesWritten = totalBytesWritten;
            mTotalBytesToWrite = totalBytesToWrite;
        }
        public int TotalBytesWritten
        {
            get { return mTotalBytesWritten; }
        }
        public int TotalBytesToWrite
        {
            get { return mTotalBytesToWrite; }
        }
    }

    /// <summary>
    /// Status text of the inline speedometer connection.
    /// </summary>
    public class InlineSpeedoStatusEventArgs : EventArgs
    {
        public string StatusText = "";
        public InlineSpeedoStatusEventArgs(string statusText)
        {
            StatusText = statusText;
        }
    }

    public class FileWriteStartedEventArgs : EventArgs
    {
        /// <summary>
        /// The full length of the data about to be written, given before any packet is sent.
        /// </summary>
        public int TotalBytesToWrite = 0;
        public FileWriteStartedEventArgs(int totalBytesToWrite)
        {
            TotalBytesToWrite = totalBytesToWrite;
        }
    }

    public class FileWriteCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// This is true only when the whole write, including the module's final acceptance,
        /// succeeded.
        /// </summary>
        public bool Success = false;
        public FileWriteCompleteEventArgs(bool success)
        {
            Success = success;
        }
    }

    /// <summary>
    /// Progress of an inline speedometer write, in percent and kilobytes (integer division).
    /// </summary>
    public class InlineSpeedometerFilePacketWrittenEventArgs : EventArgs
    {
        public int PercentageWritten = 0;
        public int TotalKilobytesWritten = 0;
        public int TotalKilobytesToWrite = 0;

        public InlineSpeedometerFilePacketWrittenEventArgs(int totalBytesWritten, int totalBytesToWrite)
        {
            // Multiplying by 100L first keeps the product in long, so it cannot overflow int on
            // large writes. A zero total counts as 100 percent, which avoids division by zero. For
            // example, 1536 of 4096 bytes gives 37 percent, 1 KB written and 4 KB to write.
            PercentageWritten = totalBytesToWrite == 0 ? 100 : (int)((totalBytesWritten * 100L) / totalBytesToWrite);
            TotalKilobytesWritten = totalBytesWritten / 1024;
            TotalKilobytesToWrite = totalBytesToWrite / 1024;
        }
    }

    public class InlineSpeedometerDataWriteStatusEventArgs : EventArgs
    {
        public string Message = "";
        public InlineSpeedometerDataWriteStatusEventArgs(string message)
        {
            Message = message;
        }
    }

    #endregion
}
