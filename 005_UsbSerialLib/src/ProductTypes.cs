/*
 * Identifies products with one bit per product, stored as a long so that values can be combined.
 * UsbSerialPort.SetPortAttributes uses this value to choose serial line settings.
 */
namespace UsbSerialLib
{
    public enum ProductTypes : long
    {
        /// <summary>
        /// As a long, -1 has every bit set, so a bitwise test against Unknown matches every
        /// product.
        /// </summary>
        Unknown = -1,
        NotSet = 0,
        InlineSpeedometerCalibratorV1 = 1,
        InlineSpeedometerCalibratorV2 = 2,
        InlineSpeedometerCalibratorV3 = 4,
        InlineSpeedometerCalibratorV4 = 8,
        /// <summary>
        /// Adds bits 1, 2, 4, 8 and 8192 to give 8207. Addition acts like a bitwise OR here because
        /// no bit appears twice.
        /// </summary>
        InlineSpeedometerCalibratorAll = InlineSpeedometerCalibratorV1 + InlineSpeedometerCalibratorV2 + InlineSpeedometerCalibratorV3 + InlineSpeedometerCalibratorV4 + InlineSpeedometerCalibratorV5,
        PP4 = 16,
        ME20 = 32,
        Interceptor = 64,
        Spectrum = 128,
        NxCad = 256,
        React = 512,
        HyperPAC = 1024,
        TpmsRptr = 2048,
        PowerStay = 4096,
        InlineSpeedometerCalibratorV5 = 8192,
        AnalogSpeedometerDevice1 = 16384,
        // Other names of the same products: the generic probe of a port, and the two inline
        // speedometer calibrator generations whose firmware the configuration screen updates.
        Generic = Unknown,
        ScalerV1 = InlineSpeedometerCalibratorV4,
        Isc2Sd = InlineSpeedometerCalibratorV4,
        ScalerV2 = InlineSpeedometerCalibratorV5,
        SpeedIsc = InlineSpeedometerCalibratorV5,
        /// <summary>
        /// Adds the fifteen single-bit values (bits 0 through 14) to give 32767. Unknown and NotSet
        /// are not included.
        /// </summary>
        ALL = PP4 + ME20 + Interceptor + Spectrum + NxCad + React + HyperPAC +
                                                               TpmsRptr + PowerStay + InlineSpeedometerCalibratorV1 + InlineSpeedometerCalibratorV2 + InlineSpeedometerCalibratorV3 +
                                                               InlineSpeedometerCalibratorV4 + InlineSpeedometerCalibratorV5 + AnalogSpeedometerDevice1,
    }
}
