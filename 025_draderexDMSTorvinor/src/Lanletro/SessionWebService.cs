using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace draderex.DMS.Torvinor.Lanletro
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DocClassType", Namespace = "http://www.lanletro.com/scanview")]
    public enum DocClassType
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Normal = 0,
        [EnumMember] ParentOnlyClass = 1,
        [EnumMember] ParentWithDocuments = 2,
        [EnumMember] ParentWithoutDocuments = 3,
        [EnumMember] Global = 4,
        [EnumMember] NormalWithDocuments = 5,
    }


    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "FieldGroup", Namespace = "http://www.lanletro.com/scanview")]
    public enum FieldGroup
    {
        [EnumMember] NormalField = 0,
        [EnumMember] CustomSystemField = 1,
        [EnumMember] SystemField = 2,
        [EnumMember] AttributeField = 3,
    }
    
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "FieldType", Namespace = "http://www.lanletro.com/scanview")]
    public enum FieldType
    {
        [EnumMember] String = 0,
        [EnumMember] Number = 1,
        [EnumMember] Currency = 2,
        [EnumMember] DateTime = 3,
        [EnumMember] FullText = 4,
        [EnumMember] Counter = 5,
        [EnumMember] User = 6,
        [EnumMember] Category = 7,
    }
}
