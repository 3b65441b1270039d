namespace FtdiCommunitcationsLib
{
    #region " Delegates "

    /// <summary>
    /// Parameterless callback raised inside the comm classes' loops so the application can pump
    /// messages. UsbSerialLib has its own delegate of this name; a file importing both libraries
    /// names the one it means with a using alias.
    /// </summary>
    public delegate void DoApplicationEventsHandler();

    /// <summary>
    /// Progress message during detection; the handler returns true when the user has cancelled.
    /// </summary>
    public delegate bool DoApplicationEventsWithMessageAndReturnHandler(string Message);

    public delegate void InterceptorStatusEventHandler(InterceptorStatusEventArgs ea);
    public delegate void InterceptorReadProductionDataEventHandler(InterceptorStatusEventArgs ea);

    /// <summary>
    /// Raised after each packet of an Interceptor file write; returning true cancels the write.
    /// </summary>
    public delegate bool FilePacketWrittenEvenHandler(FilePacketWrittenEventArgs ea);

    public delegate void ReactDoApplicationEventsHandler();
    public delegate void ReactFilePacketWrittenHandler(ReactSharedObjects.ReactFilePacketWrittenEventArgs ea);

    public delegate void InlineSpeedoStatusEventHandler(InlineSpeedoStatusEventArgs ea);
    public delegate void FileWriteStartedEventHandler(FileWriteStartedEventArgs ea);
    public delegate void FileWriteCompleteEvenHandler(FileWriteCompleteEventArgs ea);
    public delegate void InlineSpeedometerFilePacketWrittenHandler(InlineSpeedometerFilePacketWrittenEventArgs ea);
    public delegate void InlineSpeedoDataWriteEventHandler(InlineSpeedometerDataWriteStatusEventArgs ea);

    #endregion
}
