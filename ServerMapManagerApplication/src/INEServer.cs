[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://Velneto.KCSNetworkEdition", ConfigurationName="INEServer")]
public interface INEServer {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetGroupSetupHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetGroupSetupHttpUploadLocResponse")]
    string NESGetGroupSetupHttpUploadLoc();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetButtonSetupHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetButtonSetupHttpUploadLocResponse")]
    string NESGetButtonSetupHttpUploadLoc();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetScannerSetupHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetScannerSetupHttpUploadLocResponse")]
    string NESGetScannerSetupHttpUploadLoc();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetAutoImportSetupHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetAutoImportSetupHttpUploadLocRespons" +
        "e")]
    string NESGetAutoImportSetupHttpUploadLoc();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetSetupUpdatesFile", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetSetupUpdatesFileResponse")]
    string NESGetSetupUpdatesFile();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESDeleteSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESDeleteSetupResponse")]
    bool NESDeleteSetup(string httpPath);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetNextBatchNumber", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetNextBatchNumberResponse")]
    int NESGetNextBatchNumber(string JobName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetCurrentBatchNumber", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetCurrentBatchNumberResponse")]
    int NESGetCurrentBatchNumber(string JobName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESResetBatchNumber", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESResetBatchNumberResponse")]
    bool NESResetBatchNumber(string JobName, int value);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchCounterError", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchCounterErrorResponse")]
    string NESGetBatchCounterError(string JobName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetSetupVersion", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetSetupVersionResponse")]
    string NESGetSetupVersion(string httpSetupFile);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESFindSetupFile", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESFindSetupFileResponse")]
    bool NESFindSetupFile(string setupFile);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESLockSetupEditor", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESLockSetupEditorResponse")]
    string NESLockSetupEditor(string machine_name);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESOverrideSetupEditorLock", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESOverrideSetupEditorLockResponse")]
    string NESOverrideSetupEditorLock(string machine_name);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseSetupEditorLock", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseSetupEditorLockResponse")]
    string NESReleaseSetupEditorLock(string machine_name);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESServerHealthCheck", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESServerHealthCheckResponse")]
    bool NESServerHealthCheck(bool bIsOutputServer);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESServerHealthCheckLite", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESServerHealthCheckLiteResponse")]
    bool NESServerHealthCheckLite();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESUpdateBatchState", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESUpdateBatchStateResponse")]
    bool NESUpdateBatchState(string bpath);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESUploadComplete", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESUploadCompleteResponse")]
    bool NESUploadComplete(string MachineName, string bpath);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchImagesHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchImagesHttpUploadLocResponse")]
    string NESGetBatchImagesHttpUploadLoc(string MachineName, string JobName, string BatchName, bool reset);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchJobSetupHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchJobSetupHttpUploadLocResponse")]
    string NESGetBatchJobSetupHttpUploadLoc(string MachineName, string JobName, string BatchName, bool reset);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchTaskHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchTaskHttpUploadLocResponse")]
    string NESGetBatchTaskHttpUploadLoc();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESProcessBatchImagesManifest", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESProcessBatchImagesManifestResponse")]
    bool NESProcessBatchImagesManifest(string MachineName, string JobName, string BatchName, string Manifest);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESProcessBatchJobSetupManifest", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESProcessBatchJobSetupManifestResponse")]
    bool NESProcessBatchJobSetupManifest(string MachineName, string JobName, string BatchName, string manifestFilename);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchState", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchStateResponse")]
    string NESGetBatchState(string MachineName, string JobName, string BatchName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchError", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchErrorResponse")]
    string NESGetBatchError(string MachineName, string JobName, string BatchName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESDeleteBatchSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESDeleteBatchSetupResponse")]
    bool NESDeleteBatchSetup(string MachineName, string JobName, string BatchName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESDeleteBatchFolder", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESDeleteBatchFolderResponse")]
    bool NESDeleteBatchFolder(string MachineName, string JobName, string BatchName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchLogSpecialChar", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetBatchLogSpecialCharResponse")]
    string NESGetBatchLogSpecialChar(string MachineName, string JobName, string BatchName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESDeletetBatchLogSpecialChar", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESDeletetBatchLogSpecialCharResponse")]
    void NESDeletetBatchLogSpecialChar(string MachineName, string httpName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESRequestJobSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESRequestJobSetupResponse")]
    KCNetEditionServiceLibrary.token NESRequestJobSetup(string computerName, string userName, string setupName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESRequestPageSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESRequestPageSetupResponse")]
    KCNetEditionServiceLibrary.token NESRequestPageSetup(string computerName, string userName, string setupName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESRequestUserSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESRequestUserSetupResponse")]
    KCNetEditionServiceLibrary.token NESRequestUserSetup(string computerName, string userName, string setupName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESRequestGroupSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESRequestGroupSetupResponse")]
    KCNetEditionServiceLibrary.token NESRequestGroupSetup(string computerName, string userName, string setupName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESRequestButtonSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESRequestButtonSetupResponse")]
    KCNetEditionServiceLibrary.token NESRequestButtonSetup(string computerName, string userName, string setupName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESRequestScannerSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESRequestScannerSetupResponse")]
    KCNetEditionServiceLibrary.token NESRequestScannerSetup(string computerName, string userName, string setupName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESRequestAutoImportSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESRequestAutoImportSetupResponse")]
    KCNetEditionServiceLibrary.token NESRequestAutoImportSetup(string computerName, string userName, string setupName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESRequestXFile", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESRequestXFileResponse")]
    KCNetEditionServiceLibrary.token NESRequestXFile(string computerName, string userName, string setupName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseJobSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseJobSetupResponse")]
    bool NESReleaseJobSetup(KCNetEditionServiceLibrary.token inTok);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleasePageSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleasePageSetupResponse")]
    bool NESReleasePageSetup(KCNetEditionServiceLibrary.token inTok);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseUserSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseUserSetupResponse")]
    bool NESReleaseUserSetup(KCNetEditionServiceLibrary.token inTok);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseGroupSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseGroupSetupResponse")]
    bool NESReleaseGroupSetup(KCNetEditionServiceLibrary.token inTok);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseButtonSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseButtonSetupResponse")]
    bool NESReleaseButtonSetup(KCNetEditionServiceLibrary.token inTok);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseScannerSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseScannerSetupResponse")]
    bool NESReleaseScannerSetup(KCNetEditionServiceLibrary.token inTok);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseAutoImportSetup", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseAutoImportSetupResponse")]
    bool NESReleaseAutoImportSetup(KCNetEditionServiceLibrary.token inTok);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseXFile", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESReleaseXFileResponse")]
    bool NESReleaseXFile(KCNetEditionServiceLibrary.token inTok);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetJobSetupHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetJobSetupHttpUploadLocResponse")]
    string NESGetJobSetupHttpUploadLoc();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetPageSetupHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetPageSetupHttpUploadLocResponse")]
    string NESGetPageSetupHttpUploadLoc();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://Velneto.KCSNetworkEdition/INEServer/NESGetUserSetupHttpUploadLoc", ReplyAction="http://Velneto.KCSNetworkEdition/INEServer/NESGetUserSetupHttpUploadLocResponse")]
    string NESGetUserSetupHttpUploadLoc();
}
