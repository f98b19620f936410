[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class SessionWebServiceSoapClient : System.ServiceModel.ClientBase<SessionWebServiceSoap>, SessionWebServiceSoap {
    
    public SessionWebServiceSoapClient() {
    }
    
    public SessionWebServiceSoapClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public SessionWebServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public SessionWebServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public SessionWebServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public bool CheckSession() {
        return base.Channel.CheckSession();
    }
    
    public System.Threading.Tasks.Task<bool> CheckSessionAsync() {
        return base.Channel.CheckSessionAsync();
    }
    
    public bool ResetSessionTimer() {
        return base.Channel.ResetSessionTimer();
    }
    
    public System.Threading.Tasks.Task<bool> ResetSessionTimerAsync() {
        return base.Channel.ResetSessionTimerAsync();
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetTokenResponse SessionWebServiceSoap.GetToken(GetTokenRequest request) {
        return base.Channel.GetToken(request);
    }
    
    public string GetToken(string username, string password) {
        GetTokenRequest inValue = new GetTokenRequest();
        inValue.Body = new GetTokenRequestBody();
        inValue.Body.username = username;
        inValue.Body.password = password;
        GetTokenResponse retVal = ((SessionWebServiceSoap)(this)).GetToken(inValue);
        return retVal.Body.GetTokenResult;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetTokenResponse> SessionWebServiceSoap.GetTokenAsync(GetTokenRequest request) {
        return base.Channel.GetTokenAsync(request);
    }
    
    public System.Threading.Tasks.Task<GetTokenResponse> GetTokenAsync(string username, string password) {
        GetTokenRequest inValue = new GetTokenRequest();
        inValue.Body = new GetTokenRequestBody();
        inValue.Body.username = username;
        inValue.Body.password = password;
        return ((SessionWebServiceSoap)(this)).GetTokenAsync(inValue);
    }
}
