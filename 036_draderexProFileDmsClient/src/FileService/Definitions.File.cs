namespace draderex.ProFileDmsClient.FileService
{
    using System.Xml.Serialization;
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.procad.de/2008/05")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    public enum AuthenticationFaultCode {
        
        InvalidUserPassword,
        
        InvalidLanguage,
        
        InvalidApplicationType,
        
        InvalidClientIdentifier,
        
        InvalidTicket,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.procad.de/2008/05")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    public enum CheckInMode {
        
        NewVersion,
        
        Override,
    }
}
