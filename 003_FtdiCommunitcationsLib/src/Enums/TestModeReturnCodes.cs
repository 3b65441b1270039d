/*
 * Test-mode result codes where each non-zero base value is its own bit, so several results can be
 * ORed into one value and checked with &.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum TestModeReturnCodes
   {
      NotSet = 0,
      TimedOut = 0x0001,
      ErrorReadingData = 0x0002,
      ErrorSendingTestCmd = 0x0004,
      Success =  0x0008,
      NotConnectedToModule = 0x0010,
      Exception = 0x0020,
      Fail = 0x0040,
      Fail1 = 0x0080,
      Fail2 = 0x0100,
      Fail3 = 0x0200,

      FailedSWCAN = 0x0400,
      FailedPulse = 0x0800,
      FailedVoltage = 0x1000,

      /// <summary>
      /// Named combinations of the three failure bits, for example FailedSWCAN | FailedPulse is
      /// 0x0400 | 0x0800 = 0x0C00, and all three together give 0x1C00.
      /// </summary>
      FailedSWCANandPUlse = FailedSWCAN | FailedPulse,
      FailedSWCANandVoltage = FailedSWCAN | FailedVoltage,
      FailedSWCANandPULSEandVoltage = FailedSWCANandPUlse | FailedVoltage,
      FailedPulseAndVoltage = FailedPulse | FailedVoltage,

      ErrorParsingReturnCode = 0x2000,
   }
}
