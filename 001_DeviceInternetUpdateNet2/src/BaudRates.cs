using System;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// The tuner's communication speeds. DeviceIdentificationInfoData.CommSpeedMask holds one bit
    /// per speed, bit 0 for the first entry of the table.
    /// </summary>
    public class BaudRates
    {
        #region Fields
        private static readonly UInt32[] mBaudRateTable = new UInt32[] { 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 };
        #endregion

        #region public Functions
        /// <summary>
        /// The fastest speed whose bit is set in BitMask, or 0 when none is set.
        /// </summary>
        public UInt32 GetBaudRateByBitMask(UInt32 BitMask)
        {
            UInt32 rate = 0;
            for (int i = 0; i < mBaudRateTable.Length; i++)
            {
                if (((BitMask >> i) & 1) == 1)
                {
                    rate = mBaudRateTable[i];
                }
            }
            return rate;
        }

        /// <summary>
        /// Every speed whose bit is set in BitMask, slowest first.
        /// </summary>
        public UInt32[] GetBaudRatesInBitMask(UInt32 BitMask)
        {
            UInt32[] rates = new UInt32[0];
            for (int i = 0; i < mBaudRateTable.Length; i++)
            {
                if (((BitMask >> i) & 1) == 1)
                {
                    Array.Resize<UInt32>(ref rates, rates.Length + 1);
                    rates[rates.Length - 1] = mBaudRateTable[i];
                }
            }
            return rates;
        }
        #endregion
    }
}
