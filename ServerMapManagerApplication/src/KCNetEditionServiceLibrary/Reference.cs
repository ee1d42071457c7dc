namespace KCNetEditionServiceLibrary {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="token", Namespace="http://schemas.datacontract.org/2004/07/KCNetEditionServiceLibrary")]
    [System.SerializableAttribute()]
    public struct token : System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string computerNameField;
        
        private string setupNameField;
        
        private string tokenIDField;
        
        private string userNameField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string computerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string setupName {
            get {
                return this.setupNameField;
            }
            set {
                this.setupNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string tokenID {
            get {
                return this.tokenIDField;
            }
            set {
                this.tokenIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string userName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://Velneto.KCSNetworkEdition", ConfigurationName="INEClientServiceLite")]
public interface INEClientServiceLite {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEClientServiceLite/NECHealthCheckServer", ReplyAction="http://Velneto.KCSNetworkEdition/INEClientServiceLite/NECHealthCheckServerResponse")]
    int NECHealthCheckServer(string serverIP, bool bIsOutputServer);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEClientServiceLite/NECHealthCheckServerLite", ReplyAction="http://Velneto.KCSNetworkEdition/INEClientServiceLite/NECHealthCheckServerLiteResponse")]
    int NECHealthCheckServerLite(string serverIP);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEClientServiceLite/NECGetLastError", ReplyAction="http://Velneto.KCSNetworkEdition/INEClientServiceLite/NECGetLastErrorResponse")]
    string NECGetLastError();
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class NEServerClient : System.ServiceModel.ClientBase<INEServer>, INEServer {
    
    public NEServerClient() {
    }
    
    public NEServerClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public NEServerClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public NEServerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public NEServerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public string NESGetGroupSetupHttpUploadLoc() {
        return base.Channel.NESGetGroupSetupHttpUploadLoc();
    }
    
    public string NESGetButtonSetupHttpUploadLoc() {
        return base.Channel.NESGetButtonSetupHttpUploadLoc();
    }
    
    public string NESGetScannerSetupHttpUploadLoc() {
        return base.Channel.NESGetScannerSetupHttpUploadLoc();
    }
    
    public string NESGetAutoImportSetupHttpUploadLoc() {
        return base.Channel.NESGetAutoImportSetupHttpUploadLoc();
    }
    
    public string NESGetSetupUpdatesFile() {
        return base.Channel.NESGetSetupUpdatesFile();
    }
    
    public bool NESDeleteSetup(string httpPath) {
        return base.Channel.NESDeleteSetup(httpPath);
    }
    
    public int NESGetNextBatchNumber(string JobName) {
        return base.Channel.NESGetNextBatchNumber(JobName);
    }
    
    public int NESGetCurrentBatchNumber(string JobName) {
        return base.Channel.NESGetCurrentBatchNumber(JobName);
    }
    
    public bool NESResetBatchNumber(string JobName, int value) {
        return base.Channel.NESResetBatchNumber(JobName, value);
    }
    
    public string NESGetBatchCounterError(string JobName) {
        return base.Channel.NESGetBatchCounterError(JobName);
    }
    
    public string NESGetSetupVersion(string httpSetupFile) {
        return base.Channel.NESGetSetupVersion(httpSetupFile);
    }
    
    public bool NESFindSetupFile(string setupFile) {
        return base.Channel.NESFindSetupFile(setupFile);
    }
    
    public string NESLockSetupEditor(string machine_name) {
        return base.Channel.NESLockSetupEditor(machine_name);
    }
    
    public string NESOverrideSetupEditorLock(string machine_name) {
        return base.Channel.NESOverrideSetupEditorLock(machine_name);
    }
    
    public string NESReleaseSetupEditorLock(string machine_name) {
        return base.Channel.NESReleaseSetupEditorLock(machine_name);
    }
    
    public bool NESServerHealthCheck(bool bIsOutputServer) {
        return base.Channel.NESServerHealthCheck(bIsOutputServer);
    }
    
    public bool NESServerHealthCheckLite() {
        return base.Channel.NESServerHealthCheckLite();
    }
    
    public bool NESUpdateBatchState(string bpath) {
        return base.Channel.NESUpdateBatchState(bpath);
    }
    
    public bool NESUploadComplete(string MachineName, string bpath) {
        return base.Channel.NESUploadComplete(MachineName, bpath);
    }
    
    public string NESGetBatchImagesHttpUploadLoc(string MachineName, string JobName, string BatchName, bool reset) {
        return base.Channel.NESGetBatchImagesHttpUploadLoc(MachineName, JobName, BatchName, reset);
    }
    
    public string NESGetBatchJobSetupHttpUploadLoc(string MachineName, string JobName, string BatchName, bool reset) {
        return base.Channel.NESGetBatchJobSetupHttpUploadLoc(MachineName, JobName, BatchName, reset);
    }
    
    public string NESGetBatchTaskHttpUploadLoc() {
        return base.Channel.NESGetBatchTaskHttpUploadLoc();
    }
    
    public bool NESProcessBatchImagesManifest(string MachineName, string JobName, string BatchName, string Manifest) {
        return base.Channel.NESProcessBatchImagesManifest(MachineName, JobName, BatchName, Manifest);
    }
    
    public bool NESProcessBatchJobSetupManifest(string MachineName, string JobName, string BatchName, string manifestFilename) {
        return base.Channel.NESProcessBatchJobSetupManifest(MachineName, JobName, BatchName, manifestFilename);
    }
    
    public string NESGetBatchState(string MachineName, string JobName, string BatchName) {
        return base.Channel.NESGetBatchState(MachineName, JobName, BatchName);
    }
    
    public string NESGetBatchError(string MachineName, string JobName, string BatchName) {
        return base.Channel.NESGetBatchError(MachineName, JobName, BatchName);
    }
    
    public bool NESDeleteBatchSetup(string MachineName, string JobName, string BatchName) {
        return base.Channel.NESDeleteBatchSetup(MachineName, JobName, BatchName);
    }
    
    public bool NESDeleteBatchFolder(string MachineName, string JobName, string BatchName) {
        return base.Channel.NESDeleteBatchFolder(MachineName, JobName, BatchName);
    }
    
    public string NESGetBatchLogSpecialChar(string MachineName, string JobName, string BatchName) {
        return base.Channel.NESGetBatchLogSpecialChar(MachineName, JobName, BatchName);
    }
    
    public void NESDeletetBatchLogSpecialChar(string MachineName, string httpName) {
        base.Channel.NESDeletetBatchLogSpecialChar(MachineName, httpName);
    }
    
    public KCNetEditionServiceLibrary.token NESRequestJobSetup(string computerName, string userName, string setupName) {
        return base.Channel.NESRequestJobSetup(computerName, userName, setupName);
    }
    
    public KCNetEditionServiceLibrary.token NESRequestPageSetup(string computerName, string userName, string setupName) {
        return base.Channel.NESRequestPageSetup(computerName, userName, setupName);
    }
    
    public KCNetEditionServiceLibrary.token NESRequestUserSetup(string computerName, string userName, string setupName) {
        return base.Channel.NESRequestUserSetup(computerName, userName, setupName);
    }
    
    public KCNetEditionServiceLibrary.token NESRequestGroupSetup(string computerName, string userName, string setupName) {
        return base.Channel.NESRequestGroupSetup(computerName, userName, setupName);
    }
    
    public KCNetEditionServiceLibrary.token NESRequestButtonSetup(string computerName, string userName, string setupName) {
        return base.Channel.NESRequestButtonSetup(computerName, userName, setupName);
    }
    
    public KCNetEditionServiceLibrary.token NESRequestScannerSetup(string computerName, string userName, string setupName) {
        return base.Channel.NESRequestScannerSetup(computerName, userName, setupName);
    }
    
    public KCNetEditionServiceLibrary.token NESRequestAutoImportSetup(string computerName, string userName, string setupName) {
        return base.Channel.NESRequestAutoImportSetup(computerName, userName, setupName);
    }
    
    public KCNetEditionServiceLibrary.token NESRequestXFile(string computerName, string userName, string setupName) {
        return base.Channel.NESRequestXFile(computerName, userName, setupName);
    }
    
    public bool NESReleaseJobSetup(KCNetEditionServiceLibrary.token inTok) {
        return base.Channel.NESReleaseJobSetup(inTok);
    }
    
    public bool NESReleasePageSetup(KCNetEditionServiceLibrary.token inTok) {
        return base.Channel.NESReleasePageSetup(inTok);
    }
    
    public bool NESReleaseUserSetup(KCNetEditionServiceLibrary.token inTok) {
        return base.Channel.NESReleaseUserSetup(inTok);
    }
    
    public bool NESReleaseGroupSetup(KCNetEditionServiceLibrary.token inTok) {
        return base.Channel.NESReleaseGroupSetup(inTok);
    }
    
    public bool NESReleaseButtonSetup(KCNetEditionServiceLibrary.token inTok) {
        return base.Channel.NESReleaseButtonSetup(inTok);
    }
    
    public bool NESReleaseScannerSetup(KCNetEditionServiceLibrary.token inTok) {
        return base.Channel.NESReleaseScannerSetup(inTok);
    }
    
    public bool NESReleaseAutoImportSetup(KCNetEditionServiceLibrary.token inTok) {
        return base.Channel.NESReleaseAutoImportSetup(inTok);
    }
    
    public bool NESReleaseXFile(KCNetEditionServiceLibrary.token inTok) {
        return base.Channel.NESReleaseXFile(inTok);
    }
    
    public string NESGetJobSetupHttpUploadLoc() {
        return base.Channel.NESGetJobSetupHttpUploadLoc();
    }
    
    public string NESGetPageSetupHttpUploadLoc() {
        return base.Channel.NESGetPageSetupHttpUploadLoc();
    }
    
    public string NESGetUserSetupHttpUploadLoc() {
        return base.Channel.NESGetUserSetupHttpUploadLoc();
    }
}
