using System;
using TpmsRepeaterFileDetail = DeviceInternetUpdate_Net2.TunerUpdate1.NxcadFileDetail;

namespace DeviceInternetUpdate_Net2.TunerUpdate1
{

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://updates.example/tunerupdate1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    public class TpmsRepeaterUpdateDetails
    {

        private TpmsRepeaterDeviceInfoWeb deviceField;

        private TpmsRepeaterWebServiceDeviceDetails updateServiceField;

        private TpmsRepeaterFileDetail[] updateServiceFileInfoField;

        private bool successFlagField;

        public TpmsRepeaterDeviceInfoWeb Device
        {
            get
            {
                return this.deviceField;
            }
            set
            {
                this.deviceField = value;
            }
        }

        public TpmsRepeaterWebServiceDeviceDetails UpdateService
        {
            get
            {
                return this.updateServiceField;
            }
            set
            {
                this.updateServiceField = value;
            }
        }

        public TpmsRepeaterFileDetail[] UpdateServiceFileInfo
        {
            get
            {
                return this.updateServiceFileInfoField;
            }
            set
            {
                this.updateServiceFileInfoField = value;
            }
        }

        public bool SuccessFlag
        {
            get
            {
                return this.successFlagField;
            }
            set
            {
                this.successFlagField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://updates.example/tunerupdate1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    public class TpmsRepeaterDeviceInfoWeb
    {

        private uint appVersionField;

        private string appVersionStringField;

        private ushort hardwareIdField;

        private string pcbNameField;

        private string serialNumberField;

        private string partNumberField;

        private bool successFlagField;

        private string updateApplicationVersionField;

        public uint AppVersion
        {
            get
            {
                return this.appVersionField;
            }
            set
            {
                this.appVersionField = value;
            }
        }

        public string AppVersionString
        {
            get
            {
                return this.appVersionStringField;
            }
            set
            {
                this.appVersionStringField = value;
            }
        }

        public ushort HardwareId
        {
            get
            {
                return this.hardwareIdField;
            }
            set
            {
                this.hardwareIdField = value;
            }
        }

        public string PcbName
        {
            get
            {
                return this.pcbNameField;
            }
            set
            {
                this.pcbNameField = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return this.serialNumberField;
            }
            set
            {
                this.serialNumberField = value;
            }
        }

        public string PartNumber
        {
            get
            {
                return this.partNumberField;
            }
            set
            {
                this.partNumberField = value;
            }
        }

        public bool SuccessFlag
        {
            get
            {
                return this.successFlagField;
            }
            set
            {
                this.successFlagField = value;
            }
        }

        public string UpdateApplicationVersion
        {
            get
            {
                return this.updateApplicationVersionField;
            }
            set
            {
                this.updateApplicationVersionField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://updates.example/tunerupdate1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    public class NxcadFileDetail
    {

        private ulong fileSizeField;

        private string fileNameField;

        private int fileTypeField;

        private byte[] fileField;

        private bool successFlagField;

        public ulong FileSize
        {
            get
            {
                return this.fileSizeField;
            }
            set
            {
                this.fileSizeField = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileNameField;
            }
            set
            {
                this.fileNameField = value;
            }
        }

        public int FileType
        {
            get
            {
                return this.fileTypeField;
            }
            set
            {
                this.fileTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] File
        {
            get
            {
                return this.fileField;
            }
            set
            {
                this.fileField = value;
            }
        }

        public bool SuccessFlag
        {
            get
            {
                return this.successFlagField;
            }
            set
            {
                this.successFlagField = value;
            }
        }
    }
}
