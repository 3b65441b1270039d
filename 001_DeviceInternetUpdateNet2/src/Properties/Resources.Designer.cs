namespace DeviceInternetUpdate_Net2.Properties {
    using System;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DeviceInternetUpdate_Net2.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0000.
        /// </summary>
        internal static string _0000_ErrorMsg {
            get {
                return ResourceManager.GetString("_0000_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Error.
        /// </summary>
        internal static string _0000_ErrorTitle {
            get {
                return ResourceManager.GetString("_0000_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0000_Suggestion {
            get {
                return ResourceManager.GetString("_0000_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0101.
        /// </summary>
        internal static string _0101_ErrorMsg {
            get {
                return ResourceManager.GetString("_0101_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Not Found.
        /// </summary>
        internal static string _0101_ErrorTitle {
            get {
                return ResourceManager.GetString("_0101_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure the path set in %s exists on your computer..
        /// </summary>
        internal static string _0101_Suggestion {
            get {
                return ResourceManager.GetString("_0101_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0103.
        /// </summary>
        internal static string _0103_ErrorMsg {
            get {
                return ResourceManager.GetString("_0103_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Job File Updateation Failed.
        /// </summary>
        internal static string _0103_ErrorTitle {
            get {
                return ResourceManager.GetString("_0103_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure the path set in %sh exists on your computer..
        /// </summary>
        internal static string _0103_Suggestion {
            get {
                return ResourceManager.GetString("_0103_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0104.
        /// </summary>
        internal static string _0104_ErrorMsg {
            get {
                return ResourceManager.GetString("_0104_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML Error.
        /// </summary>
        internal static string _0104_ErrorTitle {
            get {
                return ResourceManager.GetString("_0104_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure the path %s exists on your computer..
        /// </summary>
        internal static string _0104_Suggestion {
            get {
                return ResourceManager.GetString("_0104_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0105.
        /// </summary>
        internal static string _0105_ErrorMsg {
            get {
                return ResourceManager.GetString("_0105_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process Not Found.
        /// </summary>
        internal static string _0105_ErrorTitle {
            get {
                return ResourceManager.GetString("_0105_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install Cesmart and configure it..
        /// </summary>
        internal static string _0105_Suggestion {
            get {
                return ResourceManager.GetString("_0105_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0106.
        /// </summary>
        internal static string _0106_ErrorMsg {
            get {
                return ResourceManager.GetString("_0106_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Input.
        /// </summary>
        internal static string _0106_ErrorTitle {
            get {
                return ResourceManager.GetString("_0106_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to %s.
        /// </summary>
        internal static string _0106_Suggestion {
            get {
                return ResourceManager.GetString("_0106_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0107.
        /// </summary>
        internal static string _0107_ErrorMsg {
            get {
                return ResourceManager.GetString("_0107_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Not Found.
        /// </summary>
        internal static string _0107_ErrorTitle {
            get {
                return ResourceManager.GetString("_0107_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0107_Suggestion {
            get {
                return ResourceManager.GetString("_0107_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0108.
        /// </summary>
        internal static string _0108_ErrorMsg {
            get {
                return ResourceManager.GetString("_0108_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NULL Pointer Reference.
        /// </summary>
        internal static string _0108_ErrorTitle {
            get {
                return ResourceManager.GetString("_0108_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0108_Suggestion {
            get {
                return ResourceManager.GetString("_0108_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0109.
        /// </summary>
        internal static string _0109_ErrorMsg {
            get {
                return ResourceManager.GetString("_0109_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Missing.
        /// </summary>
        internal static string _0109_ErrorTitle {
            get {
                return ResourceManager.GetString("_0109_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the file and update the file path in config file..
        /// </summary>
        internal static string _0109_Suggestion {
            get {
                return ResourceManager.GetString("_0109_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E010A.
        /// </summary>
        internal static string _010A_ErrorMsg {
            get {
                return ResourceManager.GetString("_010A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format Error.
        /// </summary>
        internal static string _010A_ErrorTitle {
            get {
                return ResourceManager.GetString("_010A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the passwords set in Config Tool..
        /// </summary>
        internal static string _010A_Suggestion {
            get {
                return ResourceManager.GetString("_010A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E010B.
        /// </summary>
        internal static string _010B_ErrorMsg {
            get {
                return ResourceManager.GetString("_010B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Null Argument.
        /// </summary>
        internal static string _010B_ErrorTitle {
            get {
                return ResourceManager.GetString("_010B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _010B_Suggestion {
            get {
                return ResourceManager.GetString("_010B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E010C.
        /// </summary>
        internal static string _010C_ErrorMsg {
            get {
                return ResourceManager.GetString("_010C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialization Error.
        /// </summary>
        internal static string _010C_ErrorTitle {
            get {
                return ResourceManager.GetString("_010C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact support team..
        /// </summary>
        internal static string _010C_Suggestion {
            get {
                return ResourceManager.GetString("_010C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E010D.
        /// </summary>
        internal static string _010D_ErrorMsg {
            get {
                return ResourceManager.GetString("_010D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Invalidation Failed.
        /// </summary>
        internal static string _010D_ErrorTitle {
            get {
                return ResourceManager.GetString("_010D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unplug the device and try again..
        /// </summary>
        internal static string _010D_Suggestion {
            get {
                return ResourceManager.GetString("_010D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E010E.
        /// </summary>
        internal static string _010E_ErrorMsg {
            get {
                return ResourceManager.GetString("_010E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Registroy Error.
        /// </summary>
        internal static string _010E_ErrorTitle {
            get {
                return ResourceManager.GetString("_010E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reinstall mts drivers..
        /// </summary>
        internal static string _010E_Suggestion {
            get {
                return ResourceManager.GetString("_010E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E010F.
        /// </summary>
        internal static string _010F_ErrorMsg {
            get {
                return ResourceManager.GetString("_010F_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tool Error.
        /// </summary>
        internal static string _010F_ErrorTitle {
            get {
                return ResourceManager.GetString("_010F_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A..
        /// </summary>
        internal static string _010F_Suggestion {
            get {
                return ResourceManager.GetString("_010F_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0110.
        /// </summary>
        internal static string _0110_ErrorMsg {
            get {
                return ResourceManager.GetString("_0110_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Not Found.
        /// </summary>
        internal static string _0110_ErrorTitle {
            get {
                return ResourceManager.GetString("_0110_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check device is connected..
        /// </summary>
        internal static string _0110_Suggestion {
            get {
                return ResourceManager.GetString("_0110_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0111.
        /// </summary>
        internal static string _0111_ErrorMsg {
            get {
                return ResourceManager.GetString("_0111_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembly Load Failed.
        /// </summary>
        internal static string _0111_ErrorTitle {
            get {
                return ResourceManager.GetString("_0111_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update ReactLib.dll %s..
        /// </summary>
        internal static string _0111_Suggestion {
            get {
                return ResourceManager.GetString("_0111_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0112.
        /// </summary>
        internal static string _0112_ErrorMsg {
            get {
                return ResourceManager.GetString("_0112_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Device.
        /// </summary>
        internal static string _0112_ErrorTitle {
            get {
                return ResourceManager.GetString("_0112_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy update.bin file to this device..
        /// </summary>
        internal static string _0112_Suggestion {
            get {
                return ResourceManager.GetString("_0112_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0113.
        /// </summary>
        internal static string _0113_ErrorMsg {
            get {
                return ResourceManager.GetString("_0113_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Writing Device Type Failed.
        /// </summary>
        internal static string _0113_ErrorTitle {
            get {
                return ResourceManager.GetString("_0113_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try again..
        /// </summary>
        internal static string _0113_Suggestion {
            get {
                return ResourceManager.GetString("_0113_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0114.
        /// </summary>
        internal static string _0114_ErrorMsg {
            get {
                return ResourceManager.GetString("_0114_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OS Failed To Recognize.
        /// </summary>
        internal static string _0114_ErrorTitle {
            get {
                return ResourceManager.GetString("_0114_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try again..
        /// </summary>
        internal static string _0114_Suggestion {
            get {
                return ResourceManager.GetString("_0114_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0115.
        /// </summary>
        internal static string _0115_ErrorMsg {
            get {
                return ResourceManager.GetString("_0115_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Open/Save Error.
        /// </summary>
        internal static string _0115_ErrorTitle {
            get {
                return ResourceManager.GetString("_0115_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0115_Suggestion {
            get {
                return ResourceManager.GetString("_0115_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0116.
        /// </summary>
        internal static string _0116_ErrorMsg {
            get {
                return ResourceManager.GetString("_0116_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Update File.
        /// </summary>
        internal static string _0116_ErrorTitle {
            get {
                return ResourceManager.GetString("_0116_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload a valid update.bin file to device..
        /// </summary>
        internal static string _0116_Suggestion {
            get {
                return ResourceManager.GetString("_0116_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0117.
        /// </summary>
        internal static string _0117_ErrorMsg {
            get {
                return ResourceManager.GetString("_0117_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Parsing Failed.
        /// </summary>
        internal static string _0117_ErrorTitle {
            get {
                return ResourceManager.GetString("_0117_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try again..
        /// </summary>
        internal static string _0117_Suggestion {
            get {
                return ResourceManager.GetString("_0117_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0118.
        /// </summary>
        internal static string _0118_ErrorMsg {
            get {
                return ResourceManager.GetString("_0118_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version Unmatch.
        /// </summary>
        internal static string _0118_ErrorTitle {
            get {
                return ResourceManager.GetString("_0118_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload a valid update.bin file to device..
        /// </summary>
        internal static string _0118_Suggestion {
            get {
                return ResourceManager.GetString("_0118_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0119.
        /// </summary>
        internal static string _0119_ErrorMsg {
            get {
                return ResourceManager.GetString("_0119_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format Error.
        /// </summary>
        internal static string _0119_ErrorTitle {
            get {
                return ResourceManager.GetString("_0119_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload a valid update.bin file to device..
        /// </summary>
        internal static string _0119_Suggestion {
            get {
                return ResourceManager.GetString("_0119_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E011A.
        /// </summary>
        internal static string _011A_ErrorMsg {
            get {
                return ResourceManager.GetString("_011A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updation Engine Not Found.
        /// </summary>
        internal static string _011A_ErrorTitle {
            get {
                return ResourceManager.GetString("_011A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload a valid update.bin file to device..
        /// </summary>
        internal static string _011A_Suggestion {
            get {
                return ResourceManager.GetString("_011A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E011B.
        /// </summary>
        internal static string _011B_ErrorMsg {
            get {
                return ResourceManager.GetString("_011B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Link Broken.
        /// </summary>
        internal static string _011B_ErrorTitle {
            get {
                return ResourceManager.GetString("_011B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check device is connected..
        /// </summary>
        internal static string _011B_Suggestion {
            get {
                return ResourceManager.GetString("_011B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E011C.
        /// </summary>
        internal static string _011C_ErrorMsg {
            get {
                return ResourceManager.GetString("_011C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Link Broken.
        /// </summary>
        internal static string _011C_ErrorTitle {
            get {
                return ResourceManager.GetString("_011C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check device is connected..
        /// </summary>
        internal static string _011C_Suggestion {
            get {
                return ResourceManager.GetString("_011C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E011D.
        /// </summary>
        internal static string _011D_ErrorMsg {
            get {
                return ResourceManager.GetString("_011D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service Invocation Failed.
        /// </summary>
        internal static string _011D_ErrorTitle {
            get {
                return ResourceManager.GetString("_011D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _011D_Suggestion {
            get {
                return ResourceManager.GetString("_011D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E011E.
        /// </summary>
        internal static string _011E_ErrorMsg {
            get {
                return ResourceManager.GetString("_011E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UI Invocation Failed.
        /// </summary>
        internal static string _011E_ErrorTitle {
            get {
                return ResourceManager.GetString("_011E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _011E_Suggestion {
            get {
                return ResourceManager.GetString("_011E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E011F.
        /// </summary>
        internal static string _011F_ErrorMsg {
            get {
                return ResourceManager.GetString("_011F_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record Not Found.
        /// </summary>
        internal static string _011F_ErrorTitle {
            get {
                return ResourceManager.GetString("_011F_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _011F_Suggestion {
            get {
                return ResourceManager.GetString("_011F_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0120.
        /// </summary>
        internal static string _0120_ErrorMsg {
            get {
                return ResourceManager.GetString("_0120_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Firing Failed.
        /// </summary>
        internal static string _0120_ErrorTitle {
            get {
                return ResourceManager.GetString("_0120_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update ReactLibNt.dll.
        /// </summary>
        internal static string _0120_Suggestion {
            get {
                return ResourceManager.GetString("_0120_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0121.
        /// </summary>
        internal static string _0121_ErrorMsg {
            get {
                return ResourceManager.GetString("_0121_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Parameter.
        /// </summary>
        internal static string _0121_ErrorTitle {
            get {
                return ResourceManager.GetString("_0121_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0121_Suggestion {
            get {
                return ResourceManager.GetString("_0121_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0122.
        /// </summary>
        internal static string _0122_ErrorMsg {
            get {
                return ResourceManager.GetString("_0122_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index Out Of Bound.
        /// </summary>
        internal static string _0122_ErrorTitle {
            get {
                return ResourceManager.GetString("_0122_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _0122_Suggestion {
            get {
                return ResourceManager.GetString("_0122_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0123.
        /// </summary>
        internal static string _0123_ErrorMsg {
            get {
                return ResourceManager.GetString("_0123_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Open/Save Error.
        /// </summary>
        internal static string _0123_ErrorTitle {
            get {
                return ResourceManager.GetString("_0123_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0123_Suggestion {
            get {
                return ResourceManager.GetString("_0123_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0124.
        /// </summary>
        internal static string _0124_ErrorMsg {
            get {
                return ResourceManager.GetString("_0124_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Job File Read Failed.
        /// </summary>
        internal static string _0124_ErrorTitle {
            get {
                return ResourceManager.GetString("_0124_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0124_Suggestion {
            get {
                return ResourceManager.GetString("_0124_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0125.
        /// </summary>
        internal static string _0125_ErrorMsg {
            get {
                return ResourceManager.GetString("_0125_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Comm Error.
        /// </summary>
        internal static string _0125_ErrorTitle {
            get {
                return ResourceManager.GetString("_0125_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check device..
        /// </summary>
        internal static string _0125_Suggestion {
            get {
                return ResourceManager.GetString("_0125_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0126.
        /// </summary>
        internal static string _0126_ErrorMsg {
            get {
                return ResourceManager.GetString("_0126_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Device File.
        /// </summary>
        internal static string _0126_ErrorTitle {
            get {
                return ResourceManager.GetString("_0126_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to update device, update.bin not found.
        /// </summary>
        internal static string _0126_Suggestion {
            get {
                return ResourceManager.GetString("_0126_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0127.
        /// </summary>
        internal static string _0127_ErrorMsg {
            get {
                return ResourceManager.GetString("_0127_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Null Pointer Reference.
        /// </summary>
        internal static string _0127_ErrorTitle {
            get {
                return ResourceManager.GetString("_0127_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0127_Suggestion {
            get {
                return ResourceManager.GetString("_0127_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0201.
        /// </summary>
        internal static string _0201_ErrorMsg {
            get {
                return ResourceManager.GetString("_0201_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel Operation.
        /// </summary>
        internal static string _0201_ErrorTitle {
            get {
                return ResourceManager.GetString("_0201_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unplug the device and try again..
        /// </summary>
        internal static string _0201_Suggestion {
            get {
                return ResourceManager.GetString("_0201_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0202.
        /// </summary>
        internal static string _0202_ErrorMsg {
            get {
                return ResourceManager.GetString("_0202_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close Cesmart.
        /// </summary>
        internal static string _0202_ErrorTitle {
            get {
                return ResourceManager.GetString("_0202_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close Cesmart server and connect again.
        /// </summary>
        internal static string _0202_Suggestion {
            get {
                return ResourceManager.GetString("_0202_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0203.
        /// </summary>
        internal static string _0203_ErrorMsg {
            get {
                return ResourceManager.GetString("_0203_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close pgme.
        /// </summary>
        internal static string _0203_ErrorTitle {
            get {
                return ResourceManager.GetString("_0203_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close pgme and connect again.
        /// </summary>
        internal static string _0203_Suggestion {
            get {
                return ResourceManager.GetString("_0203_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0204.
        /// </summary>
        internal static string _0204_ErrorMsg {
            get {
                return ResourceManager.GetString("_0204_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close react.
        /// </summary>
        internal static string _0204_ErrorTitle {
            get {
                return ResourceManager.GetString("_0204_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close react and connect again.
        /// </summary>
        internal static string _0204_Suggestion {
            get {
                return ResourceManager.GetString("_0204_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0206.
        /// </summary>
        internal static string _0206_ErrorMsg {
            get {
                return ResourceManager.GetString("_0206_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Com Port Waiting.
        /// </summary>
        internal static string _0206_ErrorTitle {
            get {
                return ResourceManager.GetString("_0206_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unplug the device and try again..
        /// </summary>
        internal static string _0206_Suggestion {
            get {
                return ResourceManager.GetString("_0206_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0207.
        /// </summary>
        internal static string _0207_ErrorMsg {
            get {
                return ResourceManager.GetString("_0207_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cross Flow.
        /// </summary>
        internal static string _0207_ErrorTitle {
            get {
                return ResourceManager.GetString("_0207_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unplug the device and try again..
        /// </summary>
        internal static string _0207_Suggestion {
            get {
                return ResourceManager.GetString("_0207_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0208.
        /// </summary>
        internal static string _0208_ErrorMsg {
            get {
                return ResourceManager.GetString("_0208_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Device.
        /// </summary>
        internal static string _0208_ErrorTitle {
            get {
                return ResourceManager.GetString("_0208_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0208_Suggestion {
            get {
                return ResourceManager.GetString("_0208_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0209.
        /// </summary>
        internal static string _0209_ErrorMsg {
            get {
                return ResourceManager.GetString("_0209_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Cancelled Ops.
        /// </summary>
        internal static string _0209_ErrorTitle {
            get {
                return ResourceManager.GetString("_0209_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unplug the device and try again..
        /// </summary>
        internal static string _0209_Suggestion {
            get {
                return ResourceManager.GetString("_0209_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E020A.
        /// </summary>
        internal static string _020A_ErrorMsg {
            get {
                return ResourceManager.GetString("_020A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MTS Drivers are not Installed |Invalid Dll.
        /// </summary>
        internal static string _020A_ErrorTitle {
            get {
                return ResourceManager.GetString("_020A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure that %s and %s  exist in your computer..
        /// </summary>
        internal static string _020A_Suggestion {
            get {
                return ResourceManager.GetString("_020A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E020B.
        /// </summary>
        internal static string _020B_ErrorMsg {
            get {
                return ResourceManager.GetString("_020B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter userid.
        /// </summary>
        internal static string _020B_ErrorTitle {
            get {
                return ResourceManager.GetString("_020B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _020B_Suggestion {
            get {
                return ResourceManager.GetString("_020B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E020C.
        /// </summary>
        internal static string _020C_ErrorMsg {
            get {
                return ResourceManager.GetString("_020C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a valid userid.
        /// </summary>
        internal static string _020C_ErrorTitle {
            get {
                return ResourceManager.GetString("_020C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _020C_Suggestion {
            get {
                return ResourceManager.GetString("_020C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E020D.
        /// </summary>
        internal static string _020D_ErrorMsg {
            get {
                return ResourceManager.GetString("_020D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Not Found.
        /// </summary>
        internal static string _020D_ErrorTitle {
            get {
                return ResourceManager.GetString("_020D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify the user name..
        /// </summary>
        internal static string _020D_Suggestion {
            get {
                return ResourceManager.GetString("_020D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E020E.
        /// </summary>
        internal static string _020E_ErrorMsg {
            get {
                return ResourceManager.GetString("_020E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Argument.
        /// </summary>
        internal static string _020E_ErrorTitle {
            get {
                return ResourceManager.GetString("_020E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input values..
        /// </summary>
        internal static string _020E_Suggestion {
            get {
                return ResourceManager.GetString("_020E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E020F.
        /// </summary>
        internal static string _020F_ErrorMsg {
            get {
                return ResourceManager.GetString("_020F_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration Failed.
        /// </summary>
        internal static string _020F_ErrorTitle {
            get {
                return ResourceManager.GetString("_020F_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the device connected is proper or Configure in Config Tool..
        /// </summary>
        internal static string _020F_Suggestion {
            get {
                return ResourceManager.GetString("_020F_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0210.
        /// </summary>
        internal static string _0210_ErrorMsg {
            get {
                return ResourceManager.GetString("_0210_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Config File Not Found.
        /// </summary>
        internal static string _0210_ErrorTitle {
            get {
                return ResourceManager.GetString("_0210_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make configuration settings..
        /// </summary>
        internal static string _0210_Suggestion {
            get {
                return ResourceManager.GetString("_0210_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0211.
        /// </summary>
        internal static string _0211_ErrorMsg {
            get {
                return ResourceManager.GetString("_0211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Reg Object.
        /// </summary>
        internal static string _0211_ErrorTitle {
            get {
                return ResourceManager.GetString("_0211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the device connected is proper or Configure in Config Tool..
        /// </summary>
        internal static string _0211_Suggestion {
            get {
                return ResourceManager.GetString("_0211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0212.
        /// </summary>
        internal static string _0212_ErrorMsg {
            get {
                return ResourceManager.GetString("_0212_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reg File Not Found.
        /// </summary>
        internal static string _0212_ErrorTitle {
            get {
                return ResourceManager.GetString("_0212_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install Cesmart and make the configuration settings again..
        /// </summary>
        internal static string _0212_Suggestion {
            get {
                return ResourceManager.GetString("_0212_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0213.
        /// </summary>
        internal static string _0213_ErrorMsg {
            get {
                return ResourceManager.GetString("_0213_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Engine Type.
        /// </summary>
        internal static string _0213_ErrorTitle {
            get {
                return ResourceManager.GetString("_0213_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the device ID , SubProgram ID and Engine ID details..
        /// </summary>
        internal static string _0213_Suggestion {
            get {
                return ResourceManager.GetString("_0213_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0214.
        /// </summary>
        internal static string _0214_ErrorMsg {
            get {
                return ResourceManager.GetString("_0214_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Updation Failed.
        /// </summary>
        internal static string _0214_ErrorTitle {
            get {
                return ResourceManager.GetString("_0214_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify the error code in device and take action..
        /// </summary>
        internal static string _0214_Suggestion {
            get {
                return ResourceManager.GetString("_0214_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0215.
        /// </summary>
        internal static string _0215_ErrorMsg {
            get {
                return ResourceManager.GetString("_0215_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Null Pointer Reference.
        /// </summary>
        internal static string _0215_ErrorTitle {
            get {
                return ResourceManager.GetString("_0215_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0215_Suggestion {
            get {
                return ResourceManager.GetString("_0215_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0216.
        /// </summary>
        internal static string _0216_ErrorMsg {
            get {
                return ResourceManager.GetString("_0216_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Register Value Mismatch.
        /// </summary>
        internal static string _0216_ErrorTitle {
            get {
                return ResourceManager.GetString("_0216_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0216_Suggestion {
            get {
                return ResourceManager.GetString("_0216_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0217.
        /// </summary>
        internal static string _0217_ErrorMsg {
            get {
                return ResourceManager.GetString("_0217_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Operation.
        /// </summary>
        internal static string _0217_ErrorTitle {
            get {
                return ResourceManager.GetString("_0217_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0217_Suggestion {
            get {
                return ResourceManager.GetString("_0217_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0218.
        /// </summary>
        internal static string _0218_ErrorMsg {
            get {
                return ResourceManager.GetString("_0218_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Not Found.
        /// </summary>
        internal static string _0218_ErrorTitle {
            get {
                return ResourceManager.GetString("_0218_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a valid user name..
        /// </summary>
        internal static string _0218_Suggestion {
            get {
                return ResourceManager.GetString("_0218_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0219.
        /// </summary>
        internal static string _0219_ErrorMsg {
            get {
                return ResourceManager.GetString("_0219_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Password.
        /// </summary>
        internal static string _0219_ErrorTitle {
            get {
                return ResourceManager.GetString("_0219_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a valid password..
        /// </summary>
        internal static string _0219_Suggestion {
            get {
                return ResourceManager.GetString("_0219_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E021A.
        /// </summary>
        internal static string _021A_ErrorMsg {
            get {
                return ResourceManager.GetString("_021A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Decipher Failed.
        /// </summary>
        internal static string _021A_ErrorTitle {
            get {
                return ResourceManager.GetString("_021A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the passwords set in Config Tool..
        /// </summary>
        internal static string _021A_Suggestion {
            get {
                return ResourceManager.GetString("_021A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E021B.
        /// </summary>
        internal static string _021B_ErrorMsg {
            get {
                return ResourceManager.GetString("_021B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XmlReader Creation Failed.
        /// </summary>
        internal static string _021B_ErrorTitle {
            get {
                return ResourceManager.GetString("_021B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _021B_Suggestion {
            get {
                return ResourceManager.GetString("_021B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E021C.
        /// </summary>
        internal static string _021C_ErrorMsg {
            get {
                return ResourceManager.GetString("_021C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mts Enroll Failed.
        /// </summary>
        internal static string _021C_ErrorTitle {
            get {
                return ResourceManager.GetString("_021C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reinstall mts drivers..
        /// </summary>
        internal static string _021C_Suggestion {
            get {
                return ResourceManager.GetString("_021C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E021D.
        /// </summary>
        internal static string _021D_ErrorMsg {
            get {
                return ResourceManager.GetString("_021D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credentials Decipher Failed.
        /// </summary>
        internal static string _021D_ErrorTitle {
            get {
                return ResourceManager.GetString("_021D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the passwords set in Config Tool..
        /// </summary>
        internal static string _021D_Suggestion {
            get {
                return ResourceManager.GetString("_021D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E021E.
        /// </summary>
        internal static string _021E_ErrorMsg {
            get {
                return ResourceManager.GetString("_021E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration Failed.
        /// </summary>
        internal static string _021E_ErrorTitle {
            get {
                return ResourceManager.GetString("_021E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure the ConfigTool settings correctly..
        /// </summary>
        internal static string _021E_Suggestion {
            get {
                return ResourceManager.GetString("_021E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E021F.
        /// </summary>
        internal static string _021F_ErrorMsg {
            get {
                return ResourceManager.GetString("_021F_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable To Connect.
        /// </summary>
        internal static string _021F_ErrorTitle {
            get {
                return ResourceManager.GetString("_021F_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable To Create Folder.
        /// </summary>
        internal static string _021F_Suggestion {
            get {
                return ResourceManager.GetString("_021F_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0220.
        /// </summary>
        internal static string _0220_ErrorMsg {
            get {
                return ResourceManager.GetString("_0220_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OS COM Port not Found.
        /// </summary>
        internal static string _0220_ErrorTitle {
            get {
                return ResourceManager.GetString("_0220_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure MTS Port..
        /// </summary>
        internal static string _0220_Suggestion {
            get {
                return ResourceManager.GetString("_0220_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0221.
        /// </summary>
        internal static string _0221_ErrorMsg {
            get {
                return ResourceManager.GetString("_0221_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FDTI Drivers not Installed.
        /// </summary>
        internal static string _0221_ErrorTitle {
            get {
                return ResourceManager.GetString("_0221_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0221_Suggestion {
            get {
                return ResourceManager.GetString("_0221_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0222.
        /// </summary>
        internal static string _0222_ErrorMsg {
            get {
                return ResourceManager.GetString("_0222_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Mts Port Configured.
        /// </summary>
        internal static string _0222_ErrorTitle {
            get {
                return ResourceManager.GetString("_0222_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure MTS Port..
        /// </summary>
        internal static string _0222_Suggestion {
            get {
                return ResourceManager.GetString("_0222_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0223.
        /// </summary>
        internal static string _0223_ErrorMsg {
            get {
                return ResourceManager.GetString("_0223_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Psdi Invocation Failed.
        /// </summary>
        internal static string _0223_ErrorTitle {
            get {
                return ResourceManager.GetString("_0223_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _0223_Suggestion {
            get {
                return ResourceManager.GetString("_0223_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0224.
        /// </summary>
        internal static string _0224_ErrorMsg {
            get {
                return ResourceManager.GetString("_0224_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Psdi Invocation Failed.
        /// </summary>
        internal static string _0224_ErrorTitle {
            get {
                return ResourceManager.GetString("_0224_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VDL File Invalid..
        /// </summary>
        internal static string _0224_Suggestion {
            get {
                return ResourceManager.GetString("_0224_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0225.
        /// </summary>
        internal static string _0225_ErrorMsg {
            get {
                return ResourceManager.GetString("_0225_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VehicleReset function failed.
        /// </summary>
        internal static string _0225_ErrorTitle {
            get {
                return ResourceManager.GetString("_0225_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check whether it would allow VehicleReset function..
        /// </summary>
        internal static string _0225_Suggestion {
            get {
                return ResourceManager.GetString("_0225_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0226.
        /// </summary>
        internal static string _0226_ErrorMsg {
            get {
                return ResourceManager.GetString("_0226_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File IO Failded.
        /// </summary>
        internal static string _0226_ErrorTitle {
            get {
                return ResourceManager.GetString("_0226_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0226_Suggestion {
            get {
                return ResourceManager.GetString("_0226_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0227.
        /// </summary>
        internal static string _0227_ErrorMsg {
            get {
                return ResourceManager.GetString("_0227_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pgme Required Version Not Found.
        /// </summary>
        internal static string _0227_ErrorTitle {
            get {
                return ResourceManager.GetString("_0227_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update license file..
        /// </summary>
        internal static string _0227_Suggestion {
            get {
                return ResourceManager.GetString("_0227_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0228.
        /// </summary>
        internal static string _0228_ErrorMsg {
            get {
                return ResourceManager.GetString("_0228_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tune Update Error.
        /// </summary>
        internal static string _0228_ErrorTitle {
            get {
                return ResourceManager.GetString("_0228_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close pgme and connect again.
        /// </summary>
        internal static string _0228_Suggestion {
            get {
                return ResourceManager.GetString("_0228_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0229.
        /// </summary>
        internal static string _0229_ErrorMsg {
            get {
                return ResourceManager.GetString("_0229_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid File.
        /// </summary>
        internal static string _0229_ErrorTitle {
            get {
                return ResourceManager.GetString("_0229_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the flash file consumed is Valid..
        /// </summary>
        internal static string _0229_Suggestion {
            get {
                return ResourceManager.GetString("_0229_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E022A.
        /// </summary>
        internal static string _022A_ErrorMsg {
            get {
                return ResourceManager.GetString("_022A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation Warning.
        /// </summary>
        internal static string _022A_ErrorTitle {
            get {
                return ResourceManager.GetString("_022A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try updating License..
        /// </summary>
        internal static string _022A_Suggestion {
            get {
                return ResourceManager.GetString("_022A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E022B.
        /// </summary>
        internal static string _022B_ErrorMsg {
            get {
                return ResourceManager.GetString("_022B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IO Write Permission Denied.
        /// </summary>
        internal static string _022B_ErrorTitle {
            get {
                return ResourceManager.GetString("_022B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check whether %s has write permission in File system..
        /// </summary>
        internal static string _022B_Suggestion {
            get {
                return ResourceManager.GetString("_022B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E022C.
        /// </summary>
        internal static string _022C_ErrorMsg {
            get {
                return ResourceManager.GetString("_022C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validation Operation Failded.
        /// </summary>
        internal static string _022C_ErrorTitle {
            get {
                return ResourceManager.GetString("_022C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Cesmart User Validation..
        /// </summary>
        internal static string _022C_Suggestion {
            get {
                return ResourceManager.GetString("_022C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E022D.
        /// </summary>
        internal static string _022D_ErrorMsg {
            get {
                return ResourceManager.GetString("_022D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Core Invocation Failed.
        /// </summary>
        internal static string _022D_ErrorTitle {
            get {
                return ResourceManager.GetString("_022D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _022D_Suggestion {
            get {
                return ResourceManager.GetString("_022D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E022E.
        /// </summary>
        internal static string _022E_ErrorMsg {
            get {
                return ResourceManager.GetString("_022E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IO Client not found.
        /// </summary>
        internal static string _022E_ErrorTitle {
            get {
                return ResourceManager.GetString("_022E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check io.dll exists or not..
        /// </summary>
        internal static string _022E_Suggestion {
            get {
                return ResourceManager.GetString("_022E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E022F.
        /// </summary>
        internal static string _022F_ErrorMsg {
            get {
                return ResourceManager.GetString("_022F_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LINQtoXML Parse Failed.
        /// </summary>
        internal static string _022F_ErrorTitle {
            get {
                return ResourceManager.GetString("_022F_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _022F_Suggestion {
            get {
                return ResourceManager.GetString("_022F_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0230.
        /// </summary>
        internal static string _0230_ErrorMsg {
            get {
                return ResourceManager.GetString("_0230_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Containment Type Error.
        /// </summary>
        internal static string _0230_ErrorTitle {
            get {
                return ResourceManager.GetString("_0230_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0230_Suggestion {
            get {
                return ResourceManager.GetString("_0230_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0231.
        /// </summary>
        internal static string _0231_ErrorMsg {
            get {
                return ResourceManager.GetString("_0231_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update proxy.dll in bin folder..
        /// </summary>
        internal static string _0231_ErrorTitle {
            get {
                return ResourceManager.GetString("_0231_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Proxy deinit failed.
        /// </summary>
        internal static string _0231_Suggestion {
            get {
                return ResourceManager.GetString("_0231_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service Error.
        /// </summary>
        internal static string _0232_ErrorTitle {
            get {
                return ResourceManager.GetString("_0232_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0232_Suggestion {
            get {
                return ResourceManager.GetString("_0232_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0233.
        /// </summary>
        internal static string _0233_ErrorMsg {
            get {
                return ResourceManager.GetString("_0233_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Job File Updateation Failed.
        /// </summary>
        internal static string _0233_ErrorTitle {
            get {
                return ResourceManager.GetString("_0233_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure the path set in (&lt;Setting FilePath ="%s"/&gt;) exists on your computer..
        /// </summary>
        internal static string _0233_Suggestion {
            get {
                return ResourceManager.GetString("_0233_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0234.
        /// </summary>
        internal static string _0234_ErrorMsg {
            get {
                return ResourceManager.GetString("_0234_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid input passed.
        /// </summary>
        internal static string _0234_ErrorTitle {
            get {
                return ResourceManager.GetString("_0234_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0234_Suggestion {
            get {
                return ResourceManager.GetString("_0234_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0235.
        /// </summary>
        internal static string _0235_ErrorMsg {
            get {
                return ResourceManager.GetString("_0235_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IO Client Invocation Failed.
        /// </summary>
        internal static string _0235_ErrorTitle {
            get {
                return ResourceManager.GetString("_0235_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input values..
        /// </summary>
        internal static string _0235_Suggestion {
            get {
                return ResourceManager.GetString("_0235_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0236.
        /// </summary>
        internal static string _0236_ErrorMsg {
            get {
                return ResourceManager.GetString("_0236_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resource Consumption Failed.
        /// </summary>
        internal static string _0236_ErrorTitle {
            get {
                return ResourceManager.GetString("_0236_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Cesmart User Validation..
        /// </summary>
        internal static string _0236_Suggestion {
            get {
                return ResourceManager.GetString("_0236_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0237.
        /// </summary>
        internal static string _0237_ErrorMsg {
            get {
                return ResourceManager.GetString("_0237_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License Check Failed.
        /// </summary>
        internal static string _0237_ErrorTitle {
            get {
                return ResourceManager.GetString("_0237_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update license file..
        /// </summary>
        internal static string _0237_Suggestion {
            get {
                return ResourceManager.GetString("_0237_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0238.
        /// </summary>
        internal static string _0238_ErrorMsg {
            get {
                return ResourceManager.GetString("_0238_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value Update Failed.
        /// </summary>
        internal static string _0238_ErrorTitle {
            get {
                return ResourceManager.GetString("_0238_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check whether the device is connected to server..
        /// </summary>
        internal static string _0238_Suggestion {
            get {
                return ResourceManager.GetString("_0238_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0239.
        /// </summary>
        internal static string _0239_ErrorMsg {
            get {
                return ResourceManager.GetString("_0239_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read Value Failed.
        /// </summary>
        internal static string _0239_ErrorTitle {
            get {
                return ResourceManager.GetString("_0239_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check whether the device is connected to server..
        /// </summary>
        internal static string _0239_Suggestion {
            get {
                return ResourceManager.GetString("_0239_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E023A.
        /// </summary>
        internal static string _023A_ErrorMsg {
            get {
                return ResourceManager.GetString("_023A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Mode Error.
        /// </summary>
        internal static string _023A_ErrorTitle {
            get {
                return ResourceManager.GetString("_023A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit the configuration tool and proceed..
        /// </summary>
        internal static string _023A_Suggestion {
            get {
                return ResourceManager.GetString("_023A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E023B.
        /// </summary>
        internal static string _023B_ErrorMsg {
            get {
                return ResourceManager.GetString("_023B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input File Null.
        /// </summary>
        internal static string _023B_ErrorTitle {
            get {
                return ResourceManager.GetString("_023B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _023B_Suggestion {
            get {
                return ResourceManager.GetString("_023B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E023C.
        /// </summary>
        internal static string _023C_ErrorMsg {
            get {
                return ResourceManager.GetString("_023C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _023C_ErrorTitle {
            get {
                return ResourceManager.GetString("_023C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _023C_Suggestion {
            get {
                return ResourceManager.GetString("_023C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E023D.
        /// </summary>
        internal static string _023D_ErrorMsg {
            get {
                return ResourceManager.GetString("_023D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _023D_ErrorTitle {
            get {
                return ResourceManager.GetString("_023D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _023D_Suggestion {
            get {
                return ResourceManager.GetString("_023D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E023E.
        /// </summary>
        internal static string _023E_ErrorMsg {
            get {
                return ResourceManager.GetString("_023E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mail Address Format Error.
        /// </summary>
        internal static string _023E_ErrorTitle {
            get {
                return ResourceManager.GetString("_023E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A..
        /// </summary>
        internal static string _023E_Suggestion {
            get {
                return ResourceManager.GetString("_023E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E023F.
        /// </summary>
        internal static string _023F_ErrorMsg {
            get {
                return ResourceManager.GetString("_023F_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mail Address Format Error.
        /// </summary>
        internal static string _023F_ErrorTitle {
            get {
                return ResourceManager.GetString("_023F_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _023F_Suggestion {
            get {
                return ResourceManager.GetString("_023F_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0240.
        /// </summary>
        internal static string _0240_ErrorMsg {
            get {
                return ResourceManager.GetString("_0240_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Null Pointer Reference.
        /// </summary>
        internal static string _0240_ErrorTitle {
            get {
                return ResourceManager.GetString("_0240_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact tech support team.
        /// </summary>
        internal static string _0240_Suggestion {
            get {
                return ResourceManager.GetString("_0240_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0241.
        /// </summary>
        internal static string _0241_ErrorMsg {
            get {
                return ResourceManager.GetString("_0241_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Job File Read Failed.
        /// </summary>
        internal static string _0241_ErrorTitle {
            get {
                return ResourceManager.GetString("_0241_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Race Condition.
        /// </summary>
        internal static string _0241_Suggestion {
            get {
                return ResourceManager.GetString("_0241_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0242.
        /// </summary>
        internal static string _0242_ErrorMsg {
            get {
                return ResourceManager.GetString("_0242_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Value.
        /// </summary>
        internal static string _0242_ErrorTitle {
            get {
                return ResourceManager.GetString("_0242_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input values..
        /// </summary>
        internal static string _0242_Suggestion {
            get {
                return ResourceManager.GetString("_0242_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0243.
        /// </summary>
        internal static string _0243_ErrorMsg {
            get {
                return ResourceManager.GetString("_0243_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Input Parameter.
        /// </summary>
        internal static string _0243_ErrorTitle {
            get {
                return ResourceManager.GetString("_0243_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check ProgramState is PROGRAMMING and Command is COMMAND_WRITE..
        /// </summary>
        internal static string _0243_Suggestion {
            get {
                return ResourceManager.GetString("_0243_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0244.
        /// </summary>
        internal static string _0244_ErrorMsg {
            get {
                return ResourceManager.GetString("_0244_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Input Parameter.
        /// </summary>
        internal static string _0244_ErrorTitle {
            get {
                return ResourceManager.GetString("_0244_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Key字 in Pdi  file.
        /// </summary>
        internal static string _0244_Suggestion {
            get {
                return ResourceManager.GetString("_0244_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0245.
        /// </summary>
        internal static string _0245_ErrorMsg {
            get {
                return ResourceManager.GetString("_0245_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VDL File Invalid.
        /// </summary>
        internal static string _0245_ErrorTitle {
            get {
                return ResourceManager.GetString("_0245_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check VDL File..
        /// </summary>
        internal static string _0245_Suggestion {
            get {
                return ResourceManager.GetString("_0245_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0246.
        /// </summary>
        internal static string _0246_ErrorMsg {
            get {
                return ResourceManager.GetString("_0246_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Job File required version not found.
        /// </summary>
        internal static string _0246_ErrorTitle {
            get {
                return ResourceManager.GetString("_0246_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update license file..
        /// </summary>
        internal static string _0246_Suggestion {
            get {
                return ResourceManager.GetString("_0246_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0247.
        /// </summary>
        internal static string _0247_ErrorMsg {
            get {
                return ResourceManager.GetString("_0247_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read Device Type Failed.
        /// </summary>
        internal static string _0247_ErrorTitle {
            get {
                return ResourceManager.GetString("_0247_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check whether device is connected to server..
        /// </summary>
        internal static string _0247_Suggestion {
            get {
                return ResourceManager.GetString("_0247_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0248.
        /// </summary>
        internal static string _0248_ErrorMsg {
            get {
                return ResourceManager.GetString("_0248_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Convert Type.
        /// </summary>
        internal static string _0248_ErrorTitle {
            get {
                return ResourceManager.GetString("_0248_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unplug the device connected and connect again..
        /// </summary>
        internal static string _0248_Suggestion {
            get {
                return ResourceManager.GetString("_0248_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0249.
        /// </summary>
        internal static string _0249_ErrorMsg {
            get {
                return ResourceManager.GetString("_0249_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Proxy Invocation Failed.
        /// </summary>
        internal static string _0249_ErrorTitle {
            get {
                return ResourceManager.GetString("_0249_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _0249_Suggestion {
            get {
                return ResourceManager.GetString("_0249_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E024A.
        /// </summary>
        internal static string _024A_ErrorMsg {
            get {
                return ResourceManager.GetString("_024A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Library Post Execution.
        /// </summary>
        internal static string _024A_ErrorTitle {
            get {
                return ResourceManager.GetString("_024A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try with valid input file..
        /// </summary>
        internal static string _024A_Suggestion {
            get {
                return ResourceManager.GetString("_024A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E024B.
        /// </summary>
        internal static string _024B_ErrorMsg {
            get {
                return ResourceManager.GetString("_024B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try updating License settings or Reconnect Updater..
        /// </summary>
        internal static string _024B_ErrorTitle {
            get {
                return ResourceManager.GetString("_024B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _024B_Suggestion {
            get {
                return ResourceManager.GetString("_024B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E024C.
        /// </summary>
        internal static string _024C_ErrorMsg {
            get {
                return ResourceManager.GetString("_024C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try updating License settings or Reconnect Updater..
        /// </summary>
        internal static string _024C_ErrorTitle {
            get {
                return ResourceManager.GetString("_024C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _024C_Suggestion {
            get {
                return ResourceManager.GetString("_024C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E024D.
        /// </summary>
        internal static string _024D_ErrorMsg {
            get {
                return ResourceManager.GetString("_024D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _024D_ErrorTitle {
            get {
                return ResourceManager.GetString("_024D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _024D_Suggestion {
            get {
                return ResourceManager.GetString("_024D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0301.
        /// </summary>
        internal static string _0301_ErrorMsg {
            get {
                return ResourceManager.GetString("_0301_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Disconnect.
        /// </summary>
        internal static string _0301_ErrorTitle {
            get {
                return ResourceManager.GetString("_0301_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect through Cesmart Server..
        /// </summary>
        internal static string _0301_Suggestion {
            get {
                return ResourceManager.GetString("_0301_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0303.
        /// </summary>
        internal static string _0303_ErrorMsg {
            get {
                return ResourceManager.GetString("_0303_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cesmart Link Disjointed.
        /// </summary>
        internal static string _0303_ErrorTitle {
            get {
                return ResourceManager.GetString("_0303_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect React through Cesmart Server..
        /// </summary>
        internal static string _0303_Suggestion {
            get {
                return ResourceManager.GetString("_0303_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0304.
        /// </summary>
        internal static string _0304_ErrorMsg {
            get {
                return ResourceManager.GetString("_0304_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pgme Link Disjointed.
        /// </summary>
        internal static string _0304_ErrorTitle {
            get {
                return ResourceManager.GetString("_0304_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect Pgme through Cesmart Server..
        /// </summary>
        internal static string _0304_Suggestion {
            get {
                return ResourceManager.GetString("_0304_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0305.
        /// </summary>
        internal static string _0305_ErrorMsg {
            get {
                return ResourceManager.GetString("_0305_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DDP Link Disjointed.
        /// </summary>
        internal static string _0305_ErrorTitle {
            get {
                return ResourceManager.GetString("_0305_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect DDP through Cesmart Server..
        /// </summary>
        internal static string _0305_Suggestion {
            get {
                return ResourceManager.GetString("_0305_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E030B.
        /// </summary>
        internal static string _030B_ErrorMsg {
            get {
                return ResourceManager.GetString("_030B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ReactLib.dll Loaded.
        /// </summary>
        internal static string _030B_ErrorTitle {
            get {
                return ResourceManager.GetString("_030B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update ReactLibNt.dll..
        /// </summary>
        internal static string _030B_Suggestion {
            get {
                return ResourceManager.GetString("_030B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E030C.
        /// </summary>
        internal static string _030C_ErrorMsg {
            get {
                return ResourceManager.GetString("_030C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error SDLC Config.
        /// </summary>
        internal static string _030C_ErrorTitle {
            get {
                return ResourceManager.GetString("_030C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact support team..
        /// </summary>
        internal static string _030C_Suggestion {
            get {
                return ResourceManager.GetString("_030C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E030D.
        /// </summary>
        internal static string _030D_ErrorMsg {
            get {
                return ResourceManager.GetString("_030D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Config load failed.
        /// </summary>
        internal static string _030D_ErrorTitle {
            get {
                return ResourceManager.GetString("_030D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact support team..
        /// </summary>
        internal static string _030D_Suggestion {
            get {
                return ResourceManager.GetString("_030D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E030E.
        /// </summary>
        internal static string _030E_ErrorMsg {
            get {
                return ResourceManager.GetString("_030E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User validation failed.
        /// </summary>
        internal static string _030E_ErrorTitle {
            get {
                return ResourceManager.GetString("_030E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter valid user details..
        /// </summary>
        internal static string _030E_Suggestion {
            get {
                return ResourceManager.GetString("_030E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E030F.
        /// </summary>
        internal static string _030F_ErrorMsg {
            get {
                return ResourceManager.GetString("_030F_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DataHub fetch failed.
        /// </summary>
        internal static string _030F_ErrorTitle {
            get {
                return ResourceManager.GetString("_030F_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _030F_Suggestion {
            get {
                return ResourceManager.GetString("_030F_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0310.
        /// </summary>
        internal static string _0310_ErrorMsg {
            get {
                return ResourceManager.GetString("_0310_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bit mask validation  failed.
        /// </summary>
        internal static string _0310_ErrorTitle {
            get {
                return ResourceManager.GetString("_0310_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0310_Suggestion {
            get {
                return ResourceManager.GetString("_0310_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0311.
        /// </summary>
        internal static string _0311_ErrorMsg {
            get {
                return ResourceManager.GetString("_0311_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update failed, Access to server is denied.
        /// </summary>
        internal static string _0311_ErrorTitle {
            get {
                return ResourceManager.GetString("_0311_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0311_Suggestion {
            get {
                return ResourceManager.GetString("_0311_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0312.
        /// </summary>
        internal static string _0312_ErrorMsg {
            get {
                return ResourceManager.GetString("_0312_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File fetch failed, Firmware  files directory is not proper.
        /// </summary>
        internal static string _0312_ErrorTitle {
            get {
                return ResourceManager.GetString("_0312_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0312_Suggestion {
            get {
                return ResourceManager.GetString("_0312_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0313.
        /// </summary>
        internal static string _0313_ErrorMsg {
            get {
                return ResourceManager.GetString("_0313_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Job file or Bit masking file not found.
        /// </summary>
        internal static string _0313_ErrorTitle {
            get {
                return ResourceManager.GetString("_0313_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the device.
        /// </summary>
        internal static string _0313_Suggestion {
            get {
                return ResourceManager.GetString("_0313_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0314.
        /// </summary>
        internal static string _0314_ErrorMsg {
            get {
                return ResourceManager.GetString("_0314_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data hub info mismatch.
        /// </summary>
        internal static string _0314_ErrorTitle {
            get {
                return ResourceManager.GetString("_0314_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0314_Suggestion {
            get {
                return ResourceManager.GetString("_0314_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0315.
        /// </summary>
        internal static string _0315_ErrorMsg {
            get {
                return ResourceManager.GetString("_0315_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data set error.
        /// </summary>
        internal static string _0315_ErrorTitle {
            get {
                return ResourceManager.GetString("_0315_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact Support Team.
        /// </summary>
        internal static string _0315_Suggestion {
            get {
                return ResourceManager.GetString("_0315_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0316.
        /// </summary>
        internal static string _0316_ErrorMsg {
            get {
                return ResourceManager.GetString("_0316_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong file is loaded.
        /// </summary>
        internal static string _0316_ErrorTitle {
            get {
                return ResourceManager.GetString("_0316_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the input file provided for the operation..
        /// </summary>
        internal static string _0316_Suggestion {
            get {
                return ResourceManager.GetString("_0316_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0317.
        /// </summary>
        internal static string _0317_ErrorMsg {
            get {
                return ResourceManager.GetString("_0317_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License expired.
        /// </summary>
        internal static string _0317_ErrorTitle {
            get {
                return ResourceManager.GetString("_0317_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0317_Suggestion {
            get {
                return ResourceManager.GetString("_0317_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0318.
        /// </summary>
        internal static string _0318_ErrorMsg {
            get {
                return ResourceManager.GetString("_0318_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License Unavailable.
        /// </summary>
        internal static string _0318_ErrorTitle {
            get {
                return ResourceManager.GetString("_0318_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0318_Suggestion {
            get {
                return ResourceManager.GetString("_0318_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0319.
        /// </summary>
        internal static string _0319_ErrorMsg {
            get {
                return ResourceManager.GetString("_0319_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Robust Flash failed to load.
        /// </summary>
        internal static string _0319_ErrorTitle {
            get {
                return ResourceManager.GetString("_0319_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0319_Suggestion {
            get {
                return ResourceManager.GetString("_0319_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E031A.
        /// </summary>
        internal static string _031A_ErrorMsg {
            get {
                return ResourceManager.GetString("_031A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File info translation error.
        /// </summary>
        internal static string _031A_ErrorTitle {
            get {
                return ResourceManager.GetString("_031A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact support team..
        /// </summary>
        internal static string _031A_Suggestion {
            get {
                return ResourceManager.GetString("_031A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E031B.
        /// </summary>
        internal static string _031B_ErrorMsg {
            get {
                return ResourceManager.GetString("_031B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download failed.
        /// </summary>
        internal static string _031B_ErrorTitle {
            get {
                return ResourceManager.GetString("_031B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try again from starting..
        /// </summary>
        internal static string _031B_Suggestion {
            get {
                return ResourceManager.GetString("_031B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E031C.
        /// </summary>
        internal static string _031C_ErrorMsg {
            get {
                return ResourceManager.GetString("_031C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File disintegration failed.
        /// </summary>
        internal static string _031C_ErrorTitle {
            get {
                return ResourceManager.GetString("_031C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _031C_Suggestion {
            get {
                return ResourceManager.GetString("_031C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E031D.
        /// </summary>
        internal static string _031D_ErrorMsg {
            get {
                return ResourceManager.GetString("_031D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File save failed.
        /// </summary>
        internal static string _031D_ErrorTitle {
            get {
                return ResourceManager.GetString("_031D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the system has write privilege..
        /// </summary>
        internal static string _031D_Suggestion {
            get {
                return ResourceManager.GetString("_031D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E031E.
        /// </summary>
        internal static string _031E_ErrorMsg {
            get {
                return ResourceManager.GetString("_031E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QNX Debug info pull failed.
        /// </summary>
        internal static string _031E_ErrorTitle {
            get {
                return ResourceManager.GetString("_031E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact support team..
        /// </summary>
        internal static string _031E_Suggestion {
            get {
                return ResourceManager.GetString("_031E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0400.
        /// </summary>
        internal static string _0400_ErrorMsg {
            get {
                return ResourceManager.GetString("_0400_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Socket Not Opened.
        /// </summary>
        internal static string _0400_ErrorTitle {
            get {
                return ResourceManager.GetString("_0400_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to %s.
        /// </summary>
        internal static string _0400_Suggestion {
            get {
                return ResourceManager.GetString("_0400_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0401.
        /// </summary>
        internal static string _0401_ErrorMsg {
            get {
                return ResourceManager.GetString("_0401_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Socket Not Opened.
        /// </summary>
        internal static string _0401_ErrorTitle {
            get {
                return ResourceManager.GetString("_0401_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0401_Suggestion {
            get {
                return ResourceManager.GetString("_0401_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0402.
        /// </summary>
        internal static string _0402_ErrorMsg {
            get {
                return ResourceManager.GetString("_0402_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Device.
        /// </summary>
        internal static string _0402_ErrorTitle {
            get {
                return ResourceManager.GetString("_0402_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update with mts tool or %s.
        /// </summary>
        internal static string _0402_Suggestion {
            get {
                return ResourceManager.GetString("_0402_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0403.
        /// </summary>
        internal static string _0403_ErrorMsg {
            get {
                return ResourceManager.GetString("_0403_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Controller Type.
        /// </summary>
        internal static string _0403_ErrorTitle {
            get {
                return ResourceManager.GetString("_0403_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update EcuUpdateData.xml with proper device info.
        /// </summary>
        internal static string _0403_Suggestion {
            get {
                return ResourceManager.GetString("_0403_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0404.
        /// </summary>
        internal static string _0404_ErrorMsg {
            get {
                return ResourceManager.GetString("_0404_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cableid Check Failed.
        /// </summary>
        internal static string _0404_ErrorTitle {
            get {
                return ResourceManager.GetString("_0404_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update with mts tool or %s.
        /// </summary>
        internal static string _0404_Suggestion {
            get {
                return ResourceManager.GetString("_0404_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0405.
        /// </summary>
        internal static string _0405_ErrorMsg {
            get {
                return ResourceManager.GetString("_0405_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Memmap Error.
        /// </summary>
        internal static string _0405_ErrorTitle {
            get {
                return ResourceManager.GetString("_0405_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0405_Suggestion {
            get {
                return ResourceManager.GetString("_0405_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0406.
        /// </summary>
        internal static string _0406_ErrorMsg {
            get {
                return ResourceManager.GetString("_0406_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Memcpy Size Error.
        /// </summary>
        internal static string _0406_ErrorTitle {
            get {
                return ResourceManager.GetString("_0406_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0406_Suggestion {
            get {
                return ResourceManager.GetString("_0406_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0407.
        /// </summary>
        internal static string _0407_ErrorMsg {
            get {
                return ResourceManager.GetString("_0407_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pdi allocation Error.
        /// </summary>
        internal static string _0407_ErrorTitle {
            get {
                return ResourceManager.GetString("_0407_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0407_Suggestion {
            get {
                return ResourceManager.GetString("_0407_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0408.
        /// </summary>
        internal static string _0408_ErrorMsg {
            get {
                return ResourceManager.GetString("_0408_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTID Error.
        /// </summary>
        internal static string _0408_ErrorTitle {
            get {
                return ResourceManager.GetString("_0408_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0408_Suggestion {
            get {
                return ResourceManager.GetString("_0408_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0409.
        /// </summary>
        internal static string _0409_ErrorMsg {
            get {
                return ResourceManager.GetString("_0409_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pdi Read error.
        /// </summary>
        internal static string _0409_ErrorTitle {
            get {
                return ResourceManager.GetString("_0409_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0409_Suggestion {
            get {
                return ResourceManager.GetString("_0409_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E040a.
        /// </summary>
        internal static string _040A_ErrorMsg {
            get {
                return ResourceManager.GetString("_040A_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reinit failed.
        /// </summary>
        internal static string _040A_ErrorTitle {
            get {
                return ResourceManager.GetString("_040A_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _040A_Suggestion {
            get {
                return ResourceManager.GetString("_040A_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E040B.
        /// </summary>
        internal static string _040B_ErrorMsg {
            get {
                return ResourceManager.GetString("_040B_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pdi Q_len error.
        /// </summary>
        internal static string _040B_ErrorTitle {
            get {
                return ResourceManager.GetString("_040B_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _040B_Suggestion {
            get {
                return ResourceManager.GetString("_040B_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E040C.
        /// </summary>
        internal static string _040C_ErrorMsg {
            get {
                return ResourceManager.GetString("_040C_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalied Segment.
        /// </summary>
        internal static string _040C_ErrorTitle {
            get {
                return ResourceManager.GetString("_040C_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Bin/Hex File and Processor type select in Config tool.
        /// </summary>
        internal static string _040C_Suggestion {
            get {
                return ResourceManager.GetString("_040C_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E040D.
        /// </summary>
        internal static string _040D_ErrorMsg {
            get {
                return ResourceManager.GetString("_040D_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read Timeout.
        /// </summary>
        internal static string _040D_ErrorTitle {
            get {
                return ResourceManager.GetString("_040D_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _040D_Suggestion {
            get {
                return ResourceManager.GetString("_040D_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E040E.
        /// </summary>
        internal static string _040E_ErrorMsg {
            get {
                return ResourceManager.GetString("_040E_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hash Values Mismatch.
        /// </summary>
        internal static string _040E_ErrorTitle {
            get {
                return ResourceManager.GetString("_040E_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _040E_Suggestion {
            get {
                return ResourceManager.GetString("_040E_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E040F.
        /// </summary>
        internal static string _040F_ErrorMsg {
            get {
                return ResourceManager.GetString("_040F_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erase failed.
        /// </summary>
        internal static string _040F_ErrorTitle {
            get {
                return ResourceManager.GetString("_040F_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _040F_Suggestion {
            get {
                return ResourceManager.GetString("_040F_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0410.
        /// </summary>
        internal static string _0410_ErrorMsg {
            get {
                return ResourceManager.GetString("_0410_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FTDLerase failed.
        /// </summary>
        internal static string _0410_ErrorTitle {
            get {
                return ResourceManager.GetString("_0410_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0410_Suggestion {
            get {
                return ResourceManager.GetString("_0410_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0411.
        /// </summary>
        internal static string _0411_ErrorMsg {
            get {
                return ResourceManager.GetString("_0411_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pdi write failed.
        /// </summary>
        internal static string _0411_ErrorTitle {
            get {
                return ResourceManager.GetString("_0411_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0411_Suggestion {
            get {
                return ResourceManager.GetString("_0411_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0412.
        /// </summary>
        internal static string _0412_ErrorMsg {
            get {
                return ResourceManager.GetString("_0412_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pdi Q_len failed.
        /// </summary>
        internal static string _0412_ErrorTitle {
            get {
                return ResourceManager.GetString("_0412_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0412_Suggestion {
            get {
                return ResourceManager.GetString("_0412_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0413.
        /// </summary>
        internal static string _0413_ErrorMsg {
            get {
                return ResourceManager.GetString("_0413_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pdi reset failed.
        /// </summary>
        internal static string _0413_ErrorTitle {
            get {
                return ResourceManager.GetString("_0413_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0413_Suggestion {
            get {
                return ResourceManager.GetString("_0413_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0414.
        /// </summary>
        internal static string _0414_ErrorMsg {
            get {
                return ResourceManager.GetString("_0414_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unproper Upload data.
        /// </summary>
        internal static string _0414_ErrorTitle {
            get {
                return ResourceManager.GetString("_0414_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0414_Suggestion {
            get {
                return ResourceManager.GetString("_0414_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0415.
        /// </summary>
        internal static string _0415_ErrorMsg {
            get {
                return ResourceManager.GetString("_0415_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid File Size.
        /// </summary>
        internal static string _0415_ErrorTitle {
            get {
                return ResourceManager.GetString("_0415_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0415_Suggestion {
            get {
                return ResourceManager.GetString("_0415_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E0416.
        /// </summary>
        internal static string _0416_ErrorMsg {
            get {
                return ResourceManager.GetString("_0416_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Segment failed.
        /// </summary>
        internal static string _0416_ErrorTitle {
            get {
                return ResourceManager.GetString("_0416_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _0416_Suggestion {
            get {
                return ResourceManager.GetString("_0416_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E1211.
        /// </summary>
        internal static string _1211_ErrorMsg {
            get {
                return ResourceManager.GetString("_1211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MTS Port Configured.
        /// </summary>
        internal static string _1211_ErrorTitle {
            get {
                return ResourceManager.GetString("_1211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _1211_Suggestion {
            get {
                return ResourceManager.GetString("_1211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E1239.
        /// </summary>
        internal static string _1239_ErrorMsg {
            get {
                return ResourceManager.GetString("_1239_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License Corrupted.
        /// </summary>
        internal static string _1239_ErrorTitle {
            get {
                return ResourceManager.GetString("_1239_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _1239_Suggestion {
            get {
                return ResourceManager.GetString("_1239_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E2211.
        /// </summary>
        internal static string _2211_ErrorMsg {
            get {
                return ResourceManager.GetString("_2211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activation status false.
        /// </summary>
        internal static string _2211_ErrorTitle {
            get {
                return ResourceManager.GetString("_2211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _2211_Suggestion {
            get {
                return ResourceManager.GetString("_2211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E3211.
        /// </summary>
        internal static string _3211_ErrorMsg {
            get {
                return ResourceManager.GetString("_3211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conversion failed.
        /// </summary>
        internal static string _3211_ErrorTitle {
            get {
                return ResourceManager.GetString("_3211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _3211_Suggestion {
            get {
                return ResourceManager.GetString("_3211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E4211.
        /// </summary>
        internal static string _4211_ErrorMsg {
            get {
                return ResourceManager.GetString("_4211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Merge failed.
        /// </summary>
        internal static string _4211_ErrorTitle {
            get {
                return ResourceManager.GetString("_4211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _4211_Suggestion {
            get {
                return ResourceManager.GetString("_4211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E5211.
        /// </summary>
        internal static string _5211_ErrorMsg {
            get {
                return ResourceManager.GetString("_5211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data translation failed.
        /// </summary>
        internal static string _5211_ErrorTitle {
            get {
                return ResourceManager.GetString("_5211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _5211_Suggestion {
            get {
                return ResourceManager.GetString("_5211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E6211.
        /// </summary>
        internal static string _6211_ErrorMsg {
            get {
                return ResourceManager.GetString("_6211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Segment failed.
        /// </summary>
        internal static string _6211_ErrorTitle {
            get {
                return ResourceManager.GetString("_6211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _6211_Suggestion {
            get {
                return ResourceManager.GetString("_6211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E7211.
        /// </summary>
        internal static string _7211_ErrorMsg {
            get {
                return ResourceManager.GetString("_7211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _7211_ErrorTitle {
            get {
                return ResourceManager.GetString("_7211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _7211_Suggestion {
            get {
                return ResourceManager.GetString("_7211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E8211.
        /// </summary>
        internal static string _8211_ErrorMsg {
            get {
                return ResourceManager.GetString("_8211_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MFESP failed.
        /// </summary>
        internal static string _8211_ErrorTitle {
            get {
                return ResourceManager.GetString("_8211_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string _8211_Suggestion {
            get {
                return ResourceManager.GetString("_8211_Suggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap AnalogSpeedo1 {
            get {
                object obj = ResourceManager.GetObject("AnalogSpeedo1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap inline {
            get {
                object obj = ResourceManager.GetObject("inline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Inline_Speedo {
            get {
                object obj = ResourceManager.GetObject("Inline_Speedo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Inline_Speedo2 {
            get {
                object obj = ResourceManager.GetObject("Inline_Speedo2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap inline1 {
            get {
                object obj = ResourceManager.GetObject("inline1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap InlineSpeedO {
            get {
                object obj = ResourceManager.GetObject("InlineSpeedO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Interceptor {
            get {
                object obj = ResourceManager.GetObject("Interceptor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ME20 {
            get {
                object obj = ResourceManager.GetObject("ME20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap nxcad {
            get {
                object obj = ResourceManager.GetObject("nxcad", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Powerstay {
            get {
                object obj = ResourceManager.GetObject("Powerstay", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PPIV {
            get {
                object obj = ResourceManager.GetObject("PPIV", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon ppiv_iua {
            get {
                object obj = ResourceManager.GetObject("ppiv_iua", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon rc1 {
            get {
                object obj = ResourceManager.GetObject("rc1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap React {
            get {
                object obj = ResourceManager.GetObject("React", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SnLabel {
            get {
                object obj = ResourceManager.GetObject("SnLabel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SnLabel2 {
            get {
                object obj = ResourceManager.GetObject("SnLabel2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Spectrum {
            get {
                object obj = ResourceManager.GetObject("Spectrum", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TPMSBooster {
            get {
                object obj = ResourceManager.GetObject("TPMSBooster", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap warning {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
