#pragma warning disable 1591

namespace ServerMapManagerApplication {
    
    
    /// <summary>
    ///该类由 svcutil 自动生成。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class NEClientServiceLiteClient : System.ServiceModel.ClientBase<ServerMapManagerApplication.INEClientServiceLite>, ServerMapManagerApplication.INEClientServiceLite {
        
        public NEClientServiceLiteClient() {
        }
        
        public NEClientServiceLiteClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public NEClientServiceLiteClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NEClientServiceLiteClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NEClientServiceLiteClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int NECHealthCheckServer(string serverIP, bool bIsOutputServer) {
            return base.Channel.NECHealthCheckServer(serverIP, bIsOutputServer);
        }
        
        public int NECHealthCheckServerLite(string serverIP) {
            return base.Channel.NECHealthCheckServerLite(serverIP);
        }
        
        public string NECGetLastError() {
            return base.Channel.NECGetLastError();
        }
    }
}
#pragma warning restore 1591
