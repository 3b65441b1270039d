using System.Linq;

// **************************************************
//  For .NET Framework 4.5.1 (and newer)
// **************************************************

namespace UsbSerialLib
{
    #region " Event Handlers "

    // **************** Event Handlers *********************
    // **************** Event Handlers *********************
    // **************** Event Handlers *********************

    /// <summary>
    /// Event that is sent to the application to signal application to process events in the event que and return to application.
    /// </summary>
    public delegate void DoApplicationEventsHandler();

    /// <summary>
    /// Event that returns information about the write process when ever a file is starting to be written
    /// </summary>
    public delegate void WriteDataStartedEventHandler(WriteDataStartedEventArgs ea);

    /// <summary>
    /// Event that returns write information that may be reported while processing a write process. This provides additional information about how the write is proceeding.
    /// </summary>
    public delegate void WriteDataStatusEventHandler(WriteDataStatusEventArgs ea);

    /// <summary>
    /// Event that signals when a new packet of data has been written to the device.
    /// </summary>
    public delegate void PacketWrittenEventHandler(PacketWrittenEventArgs ea);

    /// <summary>
    /// Event that returns information about the write process when ever a file write process has completed.
    /// </summary>
    public delegate void WriteDataFinsihedEventHandler(WriteDataFinishedEventArgs ea);

    /// <summary>
    /// Event that returns information about the read process when ever a file read process is starting
    /// </summary>
    public delegate void ReadDataStartedEventHandler(ReadDataStartedEventArgs ea);

    /// <summary>
    /// Event that returns read information that may be reported while processing a read process. This provides additional information about how the read is proceeding.
    /// </summary>
    public delegate void ReadDataStatusEventHandler(ReadDataStatusEventArgs ea);

    /// <summary>
    /// Event that signals when a new packet of data has been read from the device.
    /// </summary>
    public delegate void PacketReadEventHandler(PacketReadEventArgs ea);

    /// <summary>
    /// Event that returns information about the read process when ever a file read process has completed.
    /// </summary>
    public delegate void ReadDataFinsihedEventHandler(ReadDataFinishedEventArgs ea);

    /// <summary>
    /// Carries the array of devices found, each with product type and port name.
    /// </summary>
    public delegate void UsbDeviceConnectedEventHandler(UsbDeviceConnectedEventArgs ea);

    /// <summary>
    /// Carries a text message about connect or disconnect progress.
    /// </summary>
    public delegate void DeviceConnectionStatusEventHandler(DeviceConnectionStatusEventArgs ea);

    /// <summary>
    /// Carries a text message only.
    /// </summary>
    public delegate void InternalTestStatusEventHandler(InternalTestStatusEventArgs ea);

    /// <summary>
    /// Carries a message plus a flag telling the receiver whether to add a line break.
    /// </summary>
    public delegate void GenericStatusEventHandler(GenericStatusEventArgs ea);

    /// <summary>
    /// Carries the port name of the device that went away.
    /// </summary>
    public delegate void DeviceDisconnectedEventHandler(DeviceDisconnectedEventArgs ea); 

    #endregion " Event Handlers "
}
