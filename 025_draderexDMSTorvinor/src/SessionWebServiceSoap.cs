using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://www.lanletro.com/Webclient/SessionWebService/Token", ConfigurationName = "SessionWebServiceSoap")]
public interface SessionWebServiceSoap
{
    [OperationContract(Action = "http://www.lanletro.com/Webclient/SessionWebService/Token/CheckSession", ReplyAction = "*")]
    bool CheckSession();

    [OperationContract(Action = "http://www.lanletro.com/Webclient/SessionWebService/Token/CheckSession", ReplyAction = "*")]
    Task<bool> CheckSessionAsync();

    [OperationContract(Action = "http://www.lanletro.com/Webclient/SessionWebService/Token/ResetSessionTimer", ReplyAction = "*")]
    bool ResetSessionTimer();

    [OperationContract(Action = "http://www.lanletro.com/Webclient/SessionWebService/Token/ResetSessionTimer", ReplyAction = "*")]
    Task<bool> ResetSessionTimerAsync();

    [OperationContract(Action = "http://www.lanletro.com/Webclient/SessionWebService/Token/GetToken", ReplyAction = "*")]
    GetTokenResponse GetToken(GetTokenRequest request);

    [OperationContract(Action = "http://www.lanletro.com/Webclient/SessionWebService/Token/GetToken", ReplyAction = "*")]
    Task<GetTokenResponse> GetTokenAsync(GetTokenRequest request);
}
