//------------------------------------------------------------------------------
// Service reference to the Across SearchTerms service (WCF, wsHttpBinding).
// Only the operation this part calls.
//------------------------------------------------------------------------------

namespace DalreRel.Tools.Misc.Across {
    
    /// <summary>
    /// ConfigurationName is the contract name an endpoint in the application configuration would
    /// refer to; the client below takes its binding and address directly from the caller instead.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Across.ISearchTermsService")]
    public interface ISearchTermsService {
        
        /// <summary>
        /// WCF sends the Action as the SOAP action of the request and checks the reply against
        /// ReplyAction, so both must match what the service declares; the string result is passed
        /// on unparsed.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISearchTermsService/GetTerms", ReplyAction="http://tempuri.org/ISearchTermsService/GetTermsResponse")]
        string GetTerms(string term, int lcidSource, int lcidDest);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SearchTermsServiceClient : System.ServiceModel.ClientBase<ISearchTermsService>, ISearchTermsService {
        
        /// <summary>
        /// Binding and endpoint come from the caller, so transport, security and timeouts are
        /// decided outside this class.
        /// </summary>
        public SearchTermsServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Forwards to the channel that ClientBase opens; service faults and communication errors
        /// surface here as exceptions.
        /// </summary>
        public string GetTerms(string term, int lcidSource, int lcidDest) {
            return base.Channel.GetTerms(term, lcidSource, lcidDest);
        }
    }
}
