using System;

namespace IxnoRix
{

    /// <summary>
    /// Callback signatures shared by the link, progress, test-status and passthrough layers.
    /// </summary>
    public delegate void DuoIfaceModeLinkCallback(DuoIfaceModeLink classptr, DuoIfaceModeLinkArgs linkargs);
    public delegate void DeviceLinkProgressCallback(object caller, DeviceLinkProgressArgs progressargs);
    public delegate void DeviceOpeningLinkProgressCallback(object sender);
    public delegate void APPTestStatusCallback(object caller, string dirtext, string statustext);
    public delegate void PassthroughGeneralCallback(object caller, Object data);
    public delegate void PassthroughTextCallback(object caller, string text);
    public delegate void PassthroughMessageCallback(object caller, PassthroughMessageArgs msgargs);

    
    /// <summary>
    /// One directory entry as reported over the PC comm link. Size is unsigned 32-bit.
    /// </summary>
    public struct PCCommLinkDirent
    {
        public bool IsDirectory;
        public UInt32 Size;
        public string Name;
    }

    /// <summary>
    /// Unknown is set to the all-ones value, so it cannot collide with future small counts.
    /// </summary>
    public enum DeviceUseType : uint
    {
        Single = 0,
        Multi = 1,
        Unknown = 0xFFFFFFFF
    }

    /// <summary>
    /// Values 1 through 9 are specific module kinds. 0xFF and 0x100 are catch-all groups, not
    /// members of that run.
    /// </summary>
    public enum ECUType : uint
    {
        PowertrainEngineControlModule = 0x0001,
        TransmissionControlModule = 0x0002,
        AntilockBrakeSystem = 0x0003,
        FuelInjectionControlModule = 0x0004,
        PreloadedPowertrainEngineControlModule = 0x0005,
        RemoteControlDoorLockReceiverModuleNonProgrammable = 0x0006,
        BodyControlModuleNonProgrammable = 0x0007,
        BodyControlModule = 0x0008,
        TotallyIntegratedPowerModule = 0x0009,
        NonProgrammableModule = 0x00FF,
        GenericModule = 0x0100
    }

    /// <summary>
    /// The result of comparing two data sets. LeftOnly and RightOnly mean the item exists on one
    /// side only.
    /// </summary>
    public enum HTComparisonResult
    {
        Unknown = 0,
        Error = 1,
        Match = 2,
        MisMatch = 3,
        MisMatchValues = 4,
        MisMatchData = 5,
        LeftOnly = 6,
        RightOnly = 7
    }

    /// <summary>
    /// Zero means success and every error is negative. Each family uses a block of codes: the base
    /// value is the general error and the block's last value is its catch-all, as with -650 to -699
    /// for RS232.
    /// </summary>
    public enum HTError : int
    {
        HTERR_NONE = 0,
        HTERR_GENERAL = -1,
        HTERR_TIMEOUT = -2,
        HTERR_ABORT = -3,
        HTERR_UNDEF_FUNCT = -4,
        HTERR_PARAM = -5,
        HTERR_INTERNAL = -6,
        HTERR_INTERNAL_MUTEX = -7,
        HTERR_INTERNAL_TIME = -8,
        HTERR_INTERNAL_IFACE = -9,
        HTERR_INTERNAL_THREAD = -10,
        HTERR_SPLICE_ERROR = -11,
        /// <summary>
        /// HTERR_UNKNOWN sits just above the COMM block and is separate from each family's own
        /// catch-all.
        /// </summary>
        HTERR_UNKNOWN = -499,
        HTERR_COMM = -500,                  //general COMM error
        HTERR_COMM_BOUND = -501,            //port already bound
        HTERR_COMM_FIFO_FULL = -502,        //FIFO overflow
        HTERR_COMM_FIFO_EMPTY = -503,       //FIFO read when empty
        HTERR_COMM_OPEN = -504,             //can't open or create COMMStamp.ini
        HTERR_COMM_NOTBOUND = -505,         //port not bound but needs to be
        HTERR_COMM_RECV = -506,             //receive error
        HTERR_COMM_SEND = -507,             //send error
        HTERR_COMM_TIMEOUT = -508,          //timeout before all data was received/sent
        HTERR_COMM_PORTNOTOPEN = -509,      //couldn't determine type but likely port not open
        /// <summary>
        /// This catch-all, at -999, lies outside the -500 to -549 COMM block, unlike the other
        /// families' catch-alls.
        /// </summary>
        HTERR_COMM_UNKNOWN = -999,          //catch all, not defined error
        HTERR_COMM_CAN = -550,              //general CAN error
        HTERR_COMM_CAN_TX = -551,           //can't transmit when expected
        HTERR_COMM_CAN_NOACK = -552,        //ACK failed when expected
        HTERR_COMM_CAN_ARBID = -553,        //arbitration ID problem
        HTERR_COMM_CAN_BUSERR = -554,       //bus error oh ah
        HTERR_COMM_CAN_DATA = -555,         //data error
        HTERR_COMM_CAN_DLC = -556,          //dlc error
        HTERR_COMM_CAN_PASSIVE = -557,      //bus passive condition
        HTERR_COMM_CAN_ACTIVE = -558,       //error active when not expected
        HTERR_COMM_CAN_CRC = -559,          //crc mismatch
        HTERR_COMM_CAN_BITERR = -560,       //bit error
        HTERR_COMM_CAN_UNK = -599,          //catch all unknown CAN error
        HTERR_COMM_J1850 = -600,            //general J1850 error
        HTERR_COMM_J1850_UNK = -649,        //catch all unknown J1850 error
        HTERR_COMM_RS232 = -650,            //general RS232 error
        HTERR_COMM_RS232_OVERRUN = -651,    //overrun of FIFO/buffer
        HTERR_COMM_RS232_BREAK = -652,      //break received
        HTERR_COMM_RS232_FRAME = -653,      //framing error
        HTERR_COMM_RS232_SPEED = -654,      //unsupported port speed
        HTERR_COMM_RS232_RECV = -655,       //couldn't receive all the data
        HTERR_COMM_RS232_SEND = -656,       //couldn't send all data
        HTERR_COMM_RS232_UNK = -699,        //catch all unknown RS232 error
        HTERR_COMM_SCI = -700,              //general SCI error
        HTERR_COMM_SCI_BAD_ECHO = -701,     //bad echo data in SCI
        HTERR_COMM_SCI_UNK = -749,          //catch all uknown SCI error
        HTERR_COMM_SPI = -750,              //general SPI error
        HTERR_COMM_SPI_UNK = -799,          //catch all unknown SPI error
        HTERR_COMM_LBCC = -800,             //general LBCC error
        HTERR_COMM_LBCC_SEND = -801,        //LBCC data transmission error
        HTERR_COMM_LBCC_RECV = -802,        //LBCC data receive error
        HTERR_COMM_LBCC_FRDR_SET = -803,    //couldn't set the port speed to required frdr
        HTERR_COMM_LBCC_INIT_SET = -804,    //can't initialize LBCC port
        HTERR_COMM_LBCC_INIT_GET = -805,    //can't get initial response from LBCC device
        HTERR_COMM_LBCC_UNK = -849,         //catch all unknown LBCC error
        HTERR_COMM_ISO9141 = -850,          //general ISO-9141 error
        HTERR_COMM_ISO9141_BAD_ECHO = -851, //bad echo data in ISO-9141
		HTERR_COMM_ISO9141_UNK = -899,			//catch all unknown ISO-9141 error
		HTERR_LINK = -1000,			//general DatascanLink error
		HTERR_LINK_LOCKED = -1001,		//device is locked and data transfer cannot happen
		HTERR_LINK_UNK_PROT = -1002,		//unknown/unsupported protocol in datascan link
		HTERR_LINK_READ_FAIL = -1003,		//failed to read the required data
		HTERR_LINK_WRITE_FAIL = -1004,		//failed to write the required data
		/// <summary>
		/// This catch-all, at -1499, lies beyond the DC, GM, FD, PCL and PCM blocks that follow it
		/// in the list.
		/// </summary>
		HTERR_LINK_UNKNOWN = -1499,		//catch all unknown DS link error
		HTERR_LINK_DC = -1050,			//general DataCommander link error
		HTERR_LINK_DC_UNK = -1099,		//catch all, unknown DC link error
		HTERR_LINK_GM = -1100,			//general GM link error
		HTERR_LINK_GM_UNK = -1149,		//catch all, unknown GM link error
		HTERR_LINK_FD = -1150,			//general FD link error
		HTERR_LINK_FD_NOSUPPORT = -1151,	//failed to read supported functions
		HTERR_LINK_FD_IDFAIL = -1152,	//ECU ID check failed
		HTERR_LINK_FD_PIDFAIL = -1153,	//PID read failed
		HTERR_LINK_FD_DPIDFAIL = -1154,	//dynamic PID write failed
		HTERR_LINK_FD_DPIDSTREAM = -1155,	//dynamic PID streaming failed
		HTERR_LINK_FD_INVALIDCMD = -1156,	//invalid command received by ECU
		HTERR_LINK_FD_BUSY = -1157,		//module is busy and cannot comply with request
		HTERR_LINK_FD_CONDITION = -1158,	//conditions are not correct for this operation
		HTERR_LINK_FD_SECURE = -1159,	//module is locked, no further operations allowed
		HTERR_LINK_FD_KEYFAIL = -1160,	//security access denied due to invalid key
		HTERR_LINK_FD_XFERERROR = -1161,	//transfer to/from controller failed
		HTERR_LINK_FD_XFERCHKSM = -1162,	//checksum error on data transfer
		HTERR_LINK_FD_WAIT = -1163,		//ECU wants to take more time
		HTERR_LINK_FD_XFERSIZE = -1164,	//error in transfer size
		HTERR_LINK_FD_INV_RANGE = -1165,	//invalid address range
		HTERR_LINK_FD_UNK = -1199,		//catch all, unknown FD link error
		HTERR_LINK_PCL = -1200,		//general PCCommLink error
		HTERR_LINK_PCL_CMDUNK = -1201,	//unknown command
		HTERR_LINK_PCL_CHECKSUM = -1202,	//command or data checksum mismatch
		HTERR_LINK_PCL_NOLINK = -1203,	//not linked to ECU
		HTERR_LINK_PCL_PIDREQ = -1204,	//attempting to write request data
		HTERR_LINK_PCL_PIDEXISTS = -1205,	//attempting to delete request data
		HTERR_LINK_PCL_UNINIT = -1206,	//pcl not initialized
		HTERR_LINK_PCL_ADDR = -1207,	//invalid addresses
		HTERR_LINK_PCL_FAIL = -1208,	//command failed
		HTERR_LINK_PCL_INIT = -1209,	//pcl is already initialized
		HTERR_LINK_PCL_KEY = -1210,		//invalid access keys
		HTERR_LINK_PCL_MSIZE = -1211,	//memory size error
		HTERR_LINK_PCL_STRING = -1212,	//bad date/time string
		HTERR_LINK_PCL_TEST = -1213,	//test not defined or invalid
		HTERR_LINK_PCL_NOINFO = -1214,	//no information pending, no data to return
		HTERR_LINK_PCL_LOCKED = -1215,	//operation disabled because PCS is locked.
		HTERR_LINK_PCL_NOPACKET = -1216,	//NAK is success for EXECUTE_PKT pending get_pkt_info query.
		HTERR_LINK_PCL_NOTOPEN = -1217,	//need to establish a set-up mode link before operation can take place
		HTERR_LINK_PCL_OPEN = -1218,	//open is invalid once common protocol communications has begun
		HTERR_LINK_PCL_PKT = -1219,		//pkt checksum is invalid
		HTERR_LINK_PCL_UNK = -1249,		//catch all, unknown PCL error
		HTERR_LINK_PCM = -1250,		//general PCM link error
		HTERR_LINK_PCM_NOSUPPORT = -1251,	//failed to read supported functions
		HTERR_LINK_PCM_IDFAIL = -1252,	//ECU ID check failed
		HTERR_LINK_PCM_PIDFAIL = -1253,	//PID read failed
		HTERR_LINK_PCM_DPIDFAIL = -1254,	//dynamic PID write failed
		HTERR_LINK_PCM_DPIDSTREAM = -1255,	//dynamic PID streaming failed
		HTERR_LINK_PCM_INVALIDCMD = -1256,	//invalid command received by ECU
		HTERR_LINK_PCM_BUSY = -1257,	//module is busy and cannot comply with request
		HTERR_LINK_PCM_CONDITION = -1258,	//conditions are not correct for this operation
		HTERR_LINK_PCM_SECURE = -1259,	//module is locked, no further operations allowed
		HTERR_LINK_PCM_KEYFAIL = -1260,	//security accee denied due to invalid key
		HTERR_LINK_PCM_XFERERROR = -1261,	//transfer to/from controller failed
		HTERR_LINK_PCM_XFERCHKSM = -1262,	//checksum error on data transfer
		HTERR_LINK_PCM_WAIT = -1263,	//ECU wants to take more time
		HTERR_LINK_PCM_XFERSIZE = -1264,	//error in transfer size
		HTERR_LINK_PCM_LOCKED = -1265,	//operation not permitted when locked
		HTERR_LINK_PCM_INVRANGE = -1266,	//invalid programmable area, data cannot be written to the ecu!
		HTERR_LINK_PCM_LINKINVLD	= -1267,	//invalid ECU(link) response
		HTERR_LINK_PCM_NOTBLANK=	-1268,	//programmble area is not blank
		HTERR_LINK_PCM_UNK = -1299,		//catch all, unknown PCM error
		HTERR_DRVR = -1500,			//generic driver error
		HTERR_DRVR_IRQ_ACTIVE = -1501,	//IRQ already active (attention is already in use)
		HTERR_DRVR_INIT_FAILED = -1502,	//initialization failed
		HTERR_DRVR_UNINIT = -1503,		//driver not initialized
		HTERR_DRVR_DEV_UNK = -1504,		//unknown device
		HTERR_DRVR_DEV_DISCONNECT = -1505,	//device is not attached/connected
		HTERR_DRVR_NOT_LOADED = -1506,	//driver is not loaded
		/// <summary>
		/// This catch-all, at -1999, lies beyond the -1600 DIAG block, so range checks must allow
		/// for that overlap.
		/// </summary>
		HTERR_DRVR_UNKNOWN = -1999,		//catch all, unknown device driver error
		HTERR_DRVR_DIAG = -1600,		//generic driver diagnostic error
		HTERR_DRVR_DIAG_DLC = -1601,
		HTERR_DRVR_DIAG_DLC_1X_XMIT = -1602,
		HTERR_DRVR_DIAG_DLC_4X_CHNG = -1603,
		HTERR_DRVR_DIAG_DLC_4X_XMIT = -1604,
		HTERR_DRVR_DIAG_DLC_BRK = -1605,
		HTERR_DRVR_DIAG_EE = -1606,
		HTERR_DRVR_DIAG_EE_ERASE = -1607,
		HTERR_DRVR_DIAG_EE_READ = -1608,
		HTERR_DRVR_DIAG_EE_VFY_00 = -1609,
		HTERR_DRVR_DIAG_EE_VFY_55 = -1610,
		HTERR_DRVR_DIAG_EE_VFY_AA = -1611,
		HTERR_DRVR_DIAG_EE_VFY_FF = -1612,
		HTERR_DRVR_DIAG_EE_WRITE = -1613,
		HTERR_DRVR_DIAG_FLS = -1614,
		HTERR_DRVR_DIAG_FLS_ERASE = -1615,
		HTERR_DRVR_DIAG_FLS_ID = -1616,
		HTERR_DRVR_DIAG_FLS_PG_0_3 = -1617,
		HTERR_DRVR_DIAG_FLS_PG_4_7 = -1618,
		HTERR_DRVR_DIAG_FLS_PG_8_B = -1619,
		HTERR_DRVR_DIAG_FLS_PG_C_F = -1620,
		HTERR_DRVR_DIAG_FLS_PRGM_55 = -1621,
		HTERR_DRVR_DIAG_FLS_PRGM_AA = -1622,
		HTERR_DRVR_DIAG_J1850 = -1623,
		HTERR_DRVR_DIAG_KEY = -1624,
		HTERR_DRVR_DIAG_KEY_DOWN = -1625,
		HTERR_DRVR_DIAG_KEY_NO = -1626,
		HTERR_DRVR_DIAG_KEY_UP = -1627,
		HTERR_DRVR_DIAG_KEY_YES = -1628,
		HTERR_DRVR_DIAG_VOLTAGE = -1629,
		HTERR_DRVR_DIAG_UNKNOWN = -1699,	//catch all unknown diag error
		HTERR_MEM = -2000,			//generic memory error
		HTERR_MEM_ALLOC = -2001,		//memory allocation failed
		HTERR_MEM_FREE = -2002,		//memory de-allocation failed (free sucks!)
		HTERR_MEM_BUFFER_FULL = -2003,	//buffer is full, add data failed
		HTERR_MEM_OVERFLOW = -2004,		//data overwrote other data
		HTERR_MEM_BUFFER_EMPTY = -2005,	//buffer is empty, no data to return (read fail)
		HTERR_MEM_TYPE = -2006,		//invalid data type for requested operation
		HTERR_MEM_NO_BUFFER = -2007,	//no buffer, no service
		HTERR_MEM_SIZE = -2008,		//buffer data larger than expected, can't read it into smaller buffer
		HTERR_MEM_ERASE = -2009,		//erase failed at flash
		HTERR_MEM_PRGM = -2010,		//problem programming flash area
		HTERR_MEM_READ = -2011,		//couldn't read expected data
		HTERR_MEM_UNKNOWN = -2499,		//catch all, unknown memory error
		HTERR_TIMER = -2500,		//generic timer error
		HTERR_TIMER_SETUP = -2501,		//couldn't set up timer
		HTERR_TIMER_UNKNOWN = -2999,	//catch all, unknown timer error
		HTERR_FILE = -3000,			//general file error
		HTERR_FILE_OPEN = -3001,		//can't open file
		HTERR_FILE_CLOSE = -3002,		//can't close file
		HTERR_FILE_READ = -3003,		//can't read file
		HTERR_FILE_WRITE = -3004,		//can't write file
		HTERR_FILE_DELETE = -3005,		//can't delete file
		HTERR_FILE_CREATE = -3006,		//can't create file
		HTERR_FILE_OVERSIZE = -3007,	//read data larger than expected
		HTERR_FILE_UNDERSIZE = -3008,	//read data shorter than expected
		HTERR_FILE_EMPTY = -3009,		//buffer empty
		HTERR_FILE_FULL = -3010,		//buffer full
		HTERR_FILE_NAME = -3011,		//name is invalid (DOS name is 8.3)
		HTERR_FILE_UNKNOWN = -3499,		//catch all, unknown file error
		HTERR_DEV = -3500,			//general device error
		HTERR_DEV_TYPE = -3501,		//invalid/not supported device type
		HTERR_DEV_UNKNOWN = -3999,		//catch all, unknown device error
		/// <summary>
		/// Sits one above Int32.MinValue and marks the lowest possible error code.
		/// </summary>
		HTERR_ERR_MAX = Int32.MinValue + 1
    }
    
    /// <summary>
    /// Bit flags that can be combined, with one bit per state. For example, ProgramStarted |
    /// ProgramFinished is 0x000C.
    /// </summary>
    [Flags()]
    public enum PCLStatus : ushort
    {
        None = 0,
        DevUnused = 0x0001,     //0000000000000001
        CalNotFound = 0x0002,   //0000000000000010
        ProgramStarted = 0x0004,   //0000000000000100
        ProgramFinished = 0x0008,   //0000000000001000
        BTSStarted = 0x0010,   //0000000000010000
        BTSFinished = 0x0020,   //0000000000100000
        CalReadStarted = 0x0040,   //0000000001000000
        CalReadFinished = 0x0080,   //0000000010000000
        Preload = 0x0100    //0000000100000000
    }

    /// <summary>
    /// Identifies which memory layout an image uses. NotSet (0) is the default value of the enum.
    /// </summary>
    public enum PP4MemoryLayoutType
    {
        NotSet = 0,
        FordPP3HC11 = 1,
        FordPP32129 = 2,
        FordPP42368 = 3,
        FordPP42129 = 4,
        DCPP42368 = 5,
        Unknown = 6
    }

    /// <summary>
    /// Word positions within the PCL image. The values must match the stored layout, so entries
    /// cannot be reordered or inserted. PCLI_LAST_WORD marks the end of the list.
    /// </summary>
    public enum PCLImageWordIndices
    {
        PCLI_STRUCT_VERS = 0,
        PCLI_USE_TYPE = 1,
        PCLI_USE_COUNT = 2,
        PCLI_CAL_COUNT = 3,
        PCLI_CALINFO_MEMSEG = 4,
        PCLI_ERROR_COUNT = 5,
        PCLI_ERRINFO_MEMSEG = 6,
        PCLI_CODEINFO_MEMSEG = 7,
        PCLI_MEMSEG_COUNT = 8,
        PCLI_INIT_FLAG = 9,
        PCLI_APP_VERSION = 10,
        PCLI_LDR_PCMIMAGE_CKSM = 11,
        PCLI_LDR_TCMIMAGE_CKSM = 12,
        PCLI_SESSION_COUNT = 13,
        PCLI_SEED1 = 14,
        PCLI_SEED2 = 15,
        PCLI_KEY1 = 16,
        PCLI_KEY2 = 17,
        PCLI_KEY3 = 18,
        PCLI_KEY4 = 19,
        PCLI_AFR_CALIBRATED = 20,
        PCLI_AFR_DESIRED_1 = 21,
        PCLI_KPD_SHUTOFF = 22,
        PCLI_NITR_PARAM1 = 23,
        PCLI_NITR_USER1 = 24,
        PCLI_AFR_DESIRED_2 = 25,
        PCLI_AFR_DESIRED_3 = 26,
        PCLI_AFR_DESIRED_4 = 27,
        PCLI_AFR_DESIRED_5 = 28,
        PCLI_NITR_SPARK_ADJ = 29,
        PCLI_AFR_FUEL_ADJ_TARGET = 30,
        PCLI_AFR_FUEL_CALIBRATED = 31,
        PCLI_LOCKBLOCK_WORD = 32,
        PCLI_LAST_WORD = 33
    }
}
