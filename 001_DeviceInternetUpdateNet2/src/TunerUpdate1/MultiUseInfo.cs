namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class MultiUseInfo {
        
        private uint useCountField;
        
        private uint remainingUsesField;
        
        private uint totalCreditsField;
        
        private uint purchasedCreditsField;
        
        private uint adjustedCreditsField;
        
        private OpCodes opCodeField;
        
        private bool hasCreditUpdateField;
        
        private string customerPurchaseOrderField;
        
        private string orderNumberField;
        
        private string orderDateField;
        
        private bool successfulCreditUpdateField;
        
        private int deviceLoadIdField;

        public uint UseCount {
            get {
                return this.useCountField;
            }
            set {
                this.useCountField = value;
            }
        }
        
        public uint RemainingUses {
            get {
                return this.remainingUsesField;
            }
            set {
                this.remainingUsesField = value;
            }
        }
        
        public uint TotalCredits {
            get {
                return this.totalCreditsField;
            }
            set {
                this.totalCreditsField = value;
            }
        }
        
        public uint PurchasedCredits {
            get {
                return this.purchasedCreditsField;
            }
            set {
                this.purchasedCreditsField = value;
            }
        }
        
        public uint AdjustedCredits {
            get {
                return this.adjustedCreditsField;
            }
            set {
                this.adjustedCreditsField = value;
            }
        }
        
        public OpCodes OpCode {
            get {
                return this.opCodeField;
            }
            set {
                this.opCodeField = value;
            }
        }
        
        public bool HasCreditUpdate {
            get {
                return this.hasCreditUpdateField;
            }
            set {
                this.hasCreditUpdateField = value;
            }
        }
        
        public string CustomerPurchaseOrder {
            get {
                return this.customerPurchaseOrderField;
            }
            set {
                this.customerPurchaseOrderField = value;
            }
        }
        
        public string OrderNumber {
            get {
                return this.orderNumberField;
            }
            set {
                this.orderNumberField = value;
            }
        }
        
        public string OrderDate {
            get {
                return this.orderDateField;
            }
            set {
                this.orderDateField = value;
            }
        }
        
        public bool SuccessfulCreditUpdate {
            get {
                return this.successfulCreditUpdateField;
            }
            set {
                this.successfulCreditUpdateField = value;
            }
        }
        
        public int DeviceLoadId {
            get {
                return this.deviceLoadIdField;
            }
            set {
                this.deviceLoadIdField = value;
            }
        }
    }
}
