#pragma warning disable 1591

namespace ELRITRA.DRADETIAService {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Data;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="DRADETIAService.JBLRServiceSoap")]
    internal interface JBLRServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CheckKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool CheckKey(string activationkeyId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SoftwareVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SoftwareVersion(string activationkeyId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateSoftwareVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateSoftwareVersion(string activationkeyId, string softwareVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet GetAllInfo(string activationkeyId);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal partial class JBLRServiceSoapClient : System.ServiceModel.ClientBase<JBLRServiceSoap>, JBLRServiceSoap {
        
        public JBLRServiceSoapClient() {
        }
        
        public JBLRServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public JBLRServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public JBLRServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public JBLRServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool CheckKey(string activationkeyId) {
            return base.Channel.CheckKey(activationkeyId);
        }
        
        public string SoftwareVersion(string activationkeyId) {
            return base.Channel.SoftwareVersion(activationkeyId);
        }
        
        public string UpdateSoftwareVersion(string activationkeyId, string softwareVersion) {
            return base.Channel.UpdateSoftwareVersion(activationkeyId, softwareVersion);
        }
        
        public System.Data.DataSet GetAllInfo(string activationkeyId) {
            return base.Channel.GetAllInfo(activationkeyId);
        }
    }
}
