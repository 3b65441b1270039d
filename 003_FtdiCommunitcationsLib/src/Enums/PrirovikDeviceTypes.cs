namespace FtdiCommunitcationsLib.Enums
{
    /// <summary>
    /// The kind of a detected device. DeviceDetectFtdiComm names each device by what it found
    /// (first names below); StartUpdateProcess (frmDeviceUpdateApplicationMain.StartAndStatusLogs.cs)
    /// picks the update branch by the product it updates (second names). Where both name the same
    /// device they share one value, so a detected device reaches the branch written for it.
    /// </summary>
    public enum PrirovikDeviceTypes
    {
        /// <summary>
        /// Also the value of a new ConnectedDeviceInfo; no branch reads it.
        /// </summary>
        UnkownDevice = 0,

        NXCAD = 1,
        TpmsRepeater = 2,
        PowerStayV1 = 3,

        /// <summary>
        /// An Interceptor APP module, in application or bootloader mode (InterceptorFtdiComm
        /// ConnectedDeviceTypes AppApplication/AppBootloader): the Interceptor branch.
        /// </summary>
        InterceptorApp = 4,
        Interceptor = InterceptorApp,

        /// <summary>
        /// Any other module that answers as an Interceptor (the MAP module): the same branch, which
        /// tells the two apart itself through InterceptorFtdiComm.ConnectedDeviceType.
        /// </summary>
        InterceptorMap = 5,
        IC3Common = InterceptorMap,

        /// <summary>
        /// The PP4 tuner, updated by the CTS tuner branch (UpdateProcessLoop, CheckForDebugMode_ForPP4).
        /// </summary>
        PP4 = 6,
        CtsTuner = PP4,

        /// <summary>
        /// A1 programmer (PCCommLink.IsSpectrumDevice false): the ME20 branch (lME20UpdateProcessLoop).
        /// </summary>
        A1 = 7,
        PrMe20 = A1,

        /// <summary>
        /// Spectrum programmer: the ProSpectrum branch (the same loop with lSpectrumDeviceDetected).
        /// </summary>
        Spectrum = 8,
        ProSpectrum = Spectrum,

        /// <summary>
        /// React module (ReactFtdiComm): the React branch (UpdateReactDevice).
        /// </summary>
        ReactApp = 9,
        ReactTuner = ReactApp,

        /// <summary>
        /// Inline speedometer calibrators: V1 or V3 and V2 over FTDI (InlineSpeedoFtdiComm), V4 over a
        /// COM port (IscComm). All three take the inline-tuner branch, which opens the calibrator
        /// configuration on the device's COM port.
        /// </summary>
        InlineSpeedoCalV1 = 10,
        InlineHpTuner = InlineSpeedoCalV1,
        InlineSpeedoCalV2 = 11,
        StackedHpTuner = InlineSpeedoCalV2,
        InlineSpeedoCalV4 = 12,
        PcmHpTuner = InlineSpeedoCalV4,

        /// <summary>
        /// Read by the inline-tuner branch; no detector sets it.
        /// </summary>
        PP4MH = 13,

        /// <summary>
        /// HASC analog speedometer module (AnalogSpeedometerDeviceComm): the HASC branch (frmHascCfg).
        /// </summary>
        AnalogSpeedoDevice1 = 14,
        HascV2OrGreater = AnalogSpeedoDevice1,
    }
}
