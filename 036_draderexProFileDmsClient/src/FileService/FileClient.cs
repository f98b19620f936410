/*
 * Client and message contracts for the file service. Each public method takes plain arguments,
 * builds a request contract and sends it through the matching explicit IFile member, which hands
 * it to Call; Call opens a fresh channel, runs the call and closes that channel. Responses are
 * unwrapped into plain values, with a null byte array or preview list turned into an empty one.
 * Requests and responses are wrapped message contracts whose body members carry explicit Order
 * values, which fix the element sequence inside the wrapper.
 */
namespace draderex.ProFileDmsClient.FileService
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    // The file travels as a byte array in the message body (not as a Stream part with the other values as headers):
    // the XmlSerializer formatter of Mono's WCF reads neither Stream parts nor message headers. Each call takes a channel
    // of its own: Mono's streamed net.tcp channel loses the body of every request after the first on a connection.
    public class FileClient : ClientBase<IFile>, IFile
    {
        
        public FileClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        /// <summary>
        /// The explicit members take whole request contracts; the public methods below reach them
        /// through an IFile cast, which is the only path to Call.
        /// </summary>
        CheckInResponse IFile.CheckInDocument(CheckInRequest request) { return Call(c => c.CheckInDocument(request)); }
        
        CheckOutDocumentResponse IFile.CheckOutDocument(CheckOutDocumentRequest request) { return Call(c => c.CheckOutDocument(request)); }
        
        GetMetaDataResponse IFile.GetMetaData(GetMetaDataRequest request) { return Call(c => c.GetMetaData(request)); }
        
        RetrieveDocumentResponse IFile.RetrieveDocument(RetrieveDocumentRequest request) { return Call(c => c.RetrieveDocument(request)); }
        
        GetDocumentPreviewResponse IFile.GetDocumentPreview(GetDocumentPreviewRequest request) { return Call(c => c.GetDocumentPreview(request)); }
        
        PingResponse IFile.Ping(PingRequest request) { return Call(c => c.Ping(request)); }
        
        /// <summary>
        /// Runs one service call on a channel of its own and closes it in finally, whether the call
        /// returns or throws. If Close itself throws, its exception replaces any exception the call
        /// raised.
        /// </summary>
        private T Call<T>(System.Func<IFile, T> call)
        {
            // Taken from ChannelFactory rather than base.Channel, which would hand every call the
            // same cached channel.
            var channel = base.ChannelFactory.CreateChannel();
            try {
                return call(channel);
            } finally {
                ((IClientChannel)channel).Close();
            }
        }
        
        /// <summary>
        /// DocumentID goes in as given and comes back replaced by the ID in the response; the
        /// caller's Stream is neither rewound nor closed here.
        /// </summary>
        public void CheckInDocument(CheckInMode CheckInMode, ref string DocumentID, string FileName, string Ticket, Stream Stream)
        {
            var data = new MemoryStream();
            // Copies from the stream's current position to its end, so the whole remaining file is
            // held in memory before the request is built.
            Stream.CopyTo(data);
            // Example: a stream with 3 bytes left gives Data of length 3; an empty stream gives an
            // empty array, not null.
            DocumentID = ((IFile)this).CheckInDocument(new CheckInRequest { CheckInMode = CheckInMode, DocumentID = DocumentID, FileName = FileName, Ticket = Ticket, Data = data.ToArray() }).DocumentID;
        }
        
        public Stream CheckOutDocument(string Ticket, string DocumentID)
        {
            // A response without data gives an empty stream rather than null; the returned stream
            // starts at position 0.
            return new MemoryStream(((IFile)this).CheckOutDocument(new CheckOutDocumentRequest { Ticket = Ticket, DocumentID = DocumentID }).Data ?? new byte[0]);
        }
        
        public FileMetaData GetMetaData(string Ticket, string DocumentID)
        {
            // Unlike the data calls, a null FileMetaData is returned as is, with no substitute.
            return ((IFile)this).GetMetaData(new GetMetaDataRequest { Ticket = Ticket, DocumentID = DocumentID }).FileMetaData;
        }
        
        public Stream RetrieveDocument(string Ticket, string DocumentID)
        {
            // Same shape as CheckOutDocument: the bytes are wrapped in a MemoryStream, and null
            // becomes an empty stream.
            return new MemoryStream(((IFile)this).RetrieveDocument(new RetrieveDocumentRequest { Ticket = Ticket, DocumentID = DocumentID }).Data ?? new byte[0]);
        }
        
        public DocumentPreview[] GetDocumentPreview(string Ticket, string[] DocumentIDs)
        {
            // Only a null list is replaced; a preview whose Data is null stays in the array as it
            // is.
            return ((IFile)this).GetDocumentPreview(new GetDocumentPreviewRequest { Ticket = Ticket, DocumentIDs = DocumentIDs }).DocumentPreviews ?? new DocumentPreview[0];
        }
        
        public string Ping()
        {
            // PingRequest has no members, so the request is just the empty wrapper element.
            return ((IFile)this).Ping(new PingRequest()).PingResult;
        }
    }
    
    /// <summary>
    /// Each body is one wrapper element named by WrapperName in the given namespace, holding the
    /// members in ascending Order; changing an Order value changes the element sequence the service
    /// receives.
    /// </summary>
    [MessageContract(WrapperName="CheckInRequest", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class CheckInRequest
    {
        [MessageBodyMember(Order=0)] public CheckInMode CheckInMode;
        [MessageBodyMember(Order=1)] public string DocumentID;
        [MessageBodyMember(Order=2)] public string FileName;
        [MessageBodyMember(Order=3)] public string Ticket;
        /// <summary>
        /// The file content comes last in the body, after the four plain values.
        /// </summary>
        [MessageBodyMember(Order=4)] public byte[] Data;
    }
    
    [MessageContract(WrapperName="CheckInResponse", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class CheckInResponse
    {
        [MessageBodyMember(Order=0)] public string DocumentID;
    }
    
    [MessageContract(WrapperName="CheckOutDocumentRequest", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class CheckOutDocumentRequest
    {
        [MessageBodyMember(Order=0)] public string Ticket;
        [MessageBodyMember(Order=1)] public string DocumentID;
    }
    
    [MessageContract(WrapperName="CheckOutDocumentResponse", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class CheckOutDocumentResponse
    {
        /// <summary>
        /// The whole file as one byte array; CheckOutDocument and RetrieveDocument turn a null here
        /// into an empty stream.
        /// </summary>
        [MessageBodyMember(Order=0)] public byte[] Data;
    }
    
    [MessageContract(WrapperName="GetMetaDataRequest", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class GetMetaDataRequest
    {
        [MessageBodyMember(Order=0)] public string Ticket;
        [MessageBodyMember(Order=1)] public string DocumentID;
    }
    
    [MessageContract(WrapperName="GetMetaDataResponse", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class GetMetaDataResponse
    {
        [MessageBodyMember(Order=0)] public FileMetaData FileMetaData;
    }
    
    [MessageContract(WrapperName="RetrieveDocumentRequest", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class RetrieveDocumentRequest
    {
        [MessageBodyMember(Order=0)] public string Ticket;
        [MessageBodyMember(Order=1)] public string DocumentID;
    }
    
    [MessageContract(WrapperName="RetrieveDocumentResponse", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class RetrieveDocumentResponse
    {
        [MessageBodyMember(Order=0)] public byte[] Data;
    }
    
    [MessageContract(WrapperName="GetDocumentPreviewRequest", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class GetDocumentPreviewRequest
    {
        [MessageBodyMember(Order=0)] public string Ticket;
        [MessageBodyMember(Order=1)] public string[] DocumentIDs;
    }
    
    [MessageContract(WrapperName="GetDocumentPreviewResponse", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class GetDocumentPreviewResponse
    {
        [MessageBodyMember(Order=0)] public DocumentPreview[] DocumentPreviews;
    }
    
    [MessageContract(WrapperName="PingRequest", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class PingRequest
    {
    }
    
    [MessageContract(WrapperName="PingResponse", WrapperNamespace="http://www.procad.de/2008/05", IsWrapped=true)]
    public class PingResponse
    {
        [MessageBodyMember(Order=0)] public string PingResult;
    }
    
    /// <summary>
    /// Unlike the other services' fault copies, these also carry XmlType with the same namespace,
    /// so they map under the XmlSerializer as well as the data contract serializer.
    /// </summary>
    [XmlType(Namespace="http://www.procad.de/2008/05")]
    [DataContract(Name="AuthenticationFault", Namespace="http://www.procad.de/2008/05")]
    public class AuthenticationFault
    {
        [DataMember] public AuthenticationFaultCode Code { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string Message { get; set; }
    }
    
    [XmlType(Namespace="http://www.procad.de/2008/05")]
    [DataContract(Name="OperationFault", Namespace="http://www.procad.de/2008/05")]
    public class OperationFault
    {
        [DataMember] public OperationFaultCode Code { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string Message { get; set; }
    }
    
    /// <summary>
    /// Mapped by the XmlSerializer through its public read/write properties; the parent namespace's
    /// FileMetaData copies them into read-only properties and casts FileType between the enums.
    /// </summary>
    [XmlType(Namespace="http://www.procad.de/2008/05")]
    public class FileMetaData
    {
        public string DocumentID { get; set; }
        public string OriginalFileName { get; set; }
        public FileType FileType { get; set; }
        public long Size { get; set; }
        public string HashAlgorithm { get; set; }
        /// <summary>
        /// The parent namespace's FileMetaData leaves HashAlgorithm out of both Equals and
        /// GetHashCode, and compares Hash only as a string.
        /// </summary>
        public string Hash { get; set; }
    }
    
    [XmlType(Namespace="http://www.procad.de/2008/05")]
    public class DocumentPreview
    {
        public string DocumentID { get; set; }
        public byte[] Data { get; set; }
    }
}
