namespace Belrilin.HealthCoach.ServiceRef.UpdateCheckService {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Update Check Enum. Should Not be used anywhere outside Update Check Service
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="Enumeration.UpdateCheckStatus", Namespace="http://schemas.datacontract.org/2004/07/Belrilin.Update.Core.Enums")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum EnumerationUpdateCheckStatus : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerError = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlreadyOnCurrentUpdate = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdatedVersionAvailable = 3,
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateCheckResult", Namespace="http://schemas.datacontract.org/2004/07/Belrilin.Update.Core")]
    [System.SerializableAttribute()]
    public partial class UpdateCheckResult : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DownloadUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ErrorStringField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Belrilin.HealthCoach.ServiceRef.UpdateCheckService.EnumerationUpdateCheckStatus UpdateResultField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DownloadUrl {
            get {
                return this.DownloadUrlField;
            }
            set {
                this.DownloadUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorString {
            get {
                return this.ErrorStringField;
            }
            set {
                this.ErrorStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Belrilin.HealthCoach.ServiceRef.UpdateCheckService.EnumerationUpdateCheckStatus UpdateResult {
            get {
                return this.UpdateResultField;
            }
            set {
                this.UpdateResultField = value;
            }
        }
    }
}

namespace Belrilin.HealthCoach.ServiceRef.UpdateCheckService {
    
    
    /// <summary>
    /// The interface of UpdateCheckWCF service. Should Not be used anywhere outside Update Check Service
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UpdateCheckService.IUpdateCheck")]
    public interface IUpdateCheck {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateCheck/CheckUpdate", ReplyAction="http://tempuri.org/IUpdateCheck/CheckUpdateResponse")]
        UpdateCheckResult CheckUpdate(string CurrentApplicationVersion);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class UpdateCheckClient : System.ServiceModel.ClientBase<Belrilin.HealthCoach.ServiceRef.UpdateCheckService.IUpdateCheck>, Belrilin.HealthCoach.ServiceRef.UpdateCheckService.IUpdateCheck {
        
        public UpdateCheckClient() {
        }
        
        public Belrilin.HealthCoach.ServiceRef.UpdateCheckService.UpdateCheckResult CheckUpdate(string CurrentApplicationVersion) {
            return base.Channel.CheckUpdate(CurrentApplicationVersion);
        }
    }
}
