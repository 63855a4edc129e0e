namespace Belrilin.HealthCoach.ServiceRef.UpdateCheckService {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Update Check Enum. Should Not be used anywhere outside Update Check Service
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="Enumeration.UpdateCheckStatus", Namespace="http://schemas.datacontract.org/2004/07/Belrilin.Update.Core.Enums")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum EnumerationUpdateCheckStatus : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failure = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoUpdate = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 3,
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
}
