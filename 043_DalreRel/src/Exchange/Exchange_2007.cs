using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Exchange {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void CopyFolderCompletedEventHandler(object sender, CopyFolderCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void CopyItemCompletedEventHandler(object sender, CopyItemCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void CreateAttachmentCompletedEventHandler(object sender, CreateAttachmentCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void CreateFolderCompletedEventHandler(object sender, CreateFolderCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void CreateItemCompletedEventHandler(object sender, CreateItemCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void CreateManagedFolderCompletedEventHandler(object sender, CreateManagedFolderCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void DeleteAttachmentCompletedEventHandler(object sender, DeleteAttachmentCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void DeleteFolderCompletedEventHandler(object sender, DeleteFolderCompletedEventArgs e);


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public delegate void DeleteItemCompletedEventHandler(object sender, DeleteItemCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum AffectedTaskOccurrencesType {
        
        /// <remarks/>
        AllOccurrences,
        
        /// <remarks/>
        SpecifiedOccurrenceOnly,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum AggregateType {
        
        /// <remarks/>
        Minimum,
        
        /// <remarks/>
        Maximum,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum BodyTypeResponseType {
        
        /// <remarks/>
        Best,
        
        /// <remarks/>
        HTML,
        
        /// <remarks/>
        Text,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum BodyTypeType {
        
        /// <remarks/>
        HTML,
        
        /// <remarks/>
        Text,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum CalendarItemCreateOrDeleteOperationType {
        
        /// <remarks/>
        SendToNone,
        
        /// <remarks/>
        SendOnlyToAll,
        
        /// <remarks/>
        SendToAllAndSaveCopy,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum CalendarItemTypeType {
        
        /// <remarks/>
        Single,
        
        /// <remarks/>
        Occurrence,
        
        /// <remarks/>
        Exception,
        
        /// <remarks/>
        RecurringMaster,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum CalendarItemUpdateOperationType {
        
        /// <remarks/>
        SendToNone,
        
        /// <remarks/>
        SendOnlyToAll,
        
        /// <remarks/>
        SendOnlyToChanged,
        
        /// <remarks/>
        SendToAllAndSaveCopy,
        
        /// <remarks/>
        SendToChangedAndSaveCopy,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum ConflictResolutionType {
        
        /// <remarks/>
        NeverOverwrite,
        
        /// <remarks/>
        AutoResolve,
        
        /// <remarks/>
        AlwaysOverwrite,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum ContactSourceType {
        
        /// <remarks/>
        ActiveDirectory,
        
        /// <remarks/>
        Store,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum ContainmentComparisonType
    {
        
        /// <remarks/>
        Exact,
        
        /// <remarks/>
        IgnoreCase,
        
        /// <remarks/>
        IgnoreNonSpacingCharacters,
        
        /// <remarks/>
        Loose,
        
        /// <remarks/>
        IgnoreCaseAndNonSpacingCharacters,
        
        /// <remarks/>
        LooseAndIgnoreCase,
        
        /// <remarks/>
        LooseAndIgnoreNonSpace,
        
        /// <remarks/>
        LooseAndIgnoreCaseAndIgnoreNonSpace,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum ContainmentModeType {
        
        /// <remarks/>
        FullString,
        
        /// <remarks/>
        Prefixed,
        
        /// <remarks/>
        Substring,
        
        /// <remarks/>
        PrefixOnWords,
        
        /// <remarks/>
        ExactPhrase,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum DayOfWeekIndexType {
        
        /// <remarks/>
        First,
        
        /// <remarks/>
        Second,
        
        /// <remarks/>
        Third,
        
        /// <remarks/>
        Fourth,
        
        /// <remarks/>
        Last,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum DayOfWeekType {
        
        /// <remarks/>
        Sunday,
        
        /// <remarks/>
        Monday,
        
        /// <remarks/>
        Tuesday,
        
        /// <remarks/>
        Wednesday,
        
        /// <remarks/>
        Thursday,
        
        /// <remarks/>
        Friday,
        
        /// <remarks/>
        Saturday,
        
        /// <remarks/>
        Day,
        
        /// <remarks/>
        Weekday,
        
        /// <remarks/>
        WeekendDay,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    public enum DefaultShapeNamesType {
        
        /// <remarks/>
        IdOnly,
        
        /// <remarks/>
        Default,
        
        /// <remarks/>
        AllProperties,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="ExchangeServiceBinding", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class ExchangeServiceBinding : SoapHttpClientProtocol {
        
        public language MailboxCulture;
        
        /// <remarks/>
        [SoapHeaderAttribute("MailboxCulture")]
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/exchange/services/2006/messages/CreateItem", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElementAttribute("CreateItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
        public CreateItemResponseType CreateItem([XmlElementAttribute("CreateItem", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")] CreateItemType CreateItem1) {
            object[] results = this.Invoke("CreateItem", new object[] {
                        CreateItem1});
            return ((CreateItemResponseType)(results[0]));
        }
        
        /// <remarks/>
        [SoapHeaderAttribute("MailboxCulture")]
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/exchange/services/2006/messages/CreateAttachment", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElementAttribute("CreateAttachmentResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
        public CreateAttachmentResponseType CreateAttachment([XmlElementAttribute("CreateAttachment", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")] CreateAttachmentType CreateAttachment1) {
            object[] results = this.Invoke("CreateAttachment", new object[] {
                        CreateAttachment1});
            return ((CreateAttachmentResponseType)(results[0]));
        }
        
        /// <remarks/>
        [SoapHeaderAttribute("MailboxCulture")]
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/exchange/services/2006/messages/SendItem", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElementAttribute("SendItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
        public SendItemResponseType SendItem([XmlElementAttribute("SendItem", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")] SendItemType SendItem1) {
            object[] results = this.Invoke("SendItem", new object[] {
                        SendItem1});
            return ((SendItemResponseType)(results[0]));
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://www.w3.org/XML/1998/namespace")]
    [XmlRootAttribute("MailboxCulture", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public partial class language : SoapHeader {
        
        [XmlTextAttribute()]
        public string[] Text;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class CreateItemType {
        
        public TargetFolderIdType SavedItemFolderId;
        
        public NonEmptyArrayOfAllItemsType Items;
        
        [XmlAttributeAttribute()]
        public MessageDispositionType MessageDisposition;
        
        [XmlIgnoreAttribute()]
        public bool MessageDispositionSpecified;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum MessageDispositionType {
        
        /// <remarks/>
        SaveOnly,
        
        /// <remarks/>
        SendOnly,
        
        /// <remarks/>
        SendAndSaveCopy,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class TargetFolderIdType {
        
        [XmlElementAttribute("DistinguishedFolderId", typeof(DistinguishedFolderIdType))]
        public BaseFolderIdType Item;
    }

    /// <remarks/>
    [XmlIncludeAttribute(typeof(DistinguishedFolderIdType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BaseFolderIdType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class DistinguishedFolderIdType : BaseFolderIdType {
        
        public EmailAddressType Mailbox;
        
        [XmlAttributeAttribute()]
        public DistinguishedFolderIdNameType Id;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum DistinguishedFolderIdNameType {
        
        /// <remarks/>
        drafts,
        
        /// <remarks/>
        sentitems,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class EmailAddressType {
        
        public string Name;
        
        public string EmailAddress;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class NonEmptyArrayOfAllItemsType {
        
        [XmlElementAttribute("Item", typeof(ItemType))]
        [XmlElementAttribute("Message", typeof(MessageType))]
        public ItemType[] Items;
    }

    /// <remarks/>
    [XmlIncludeAttribute(typeof(MessageType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ItemType {
        
        public ItemIdType ItemId;
        
        public string Subject;
        
        public BodyType Body;
        
        public string Culture;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class MessageType : ItemType {
        
        public SingleRecipientType Sender;
        
        [XmlArrayItemAttribute("Mailbox", IsNullable=false)]
        public EmailAddressType[] ToRecipients;
        
        [XmlArrayItemAttribute("Mailbox", IsNullable=false)]
        public EmailAddressType[] CcRecipients;
        
        [XmlArrayItemAttribute("Mailbox", IsNullable=false)]
        public EmailAddressType[] BccRecipients;
        
        [XmlArrayItemAttribute("Mailbox", IsNullable=false)]
        public EmailAddressType[] ReplyTo;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class SingleRecipientType {
        
        [XmlElementAttribute("Mailbox")]
        public EmailAddressType Item;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class BodyType {
        
        [XmlAttributeAttribute("BodyType")]
        public BodyTypeType BodyType1;
        
        [XmlTextAttribute()]
        public string Value;
    }

    /// <remarks/>
    [XmlIncludeAttribute(typeof(ItemIdType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BaseItemIdType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ItemIdType : BaseItemIdType {
        
        [XmlAttributeAttribute()]
        public string Id;
        
        [XmlAttributeAttribute()]
        public string ChangeKey;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class CreateAttachmentType {
        
        public ItemIdType ParentItemId;
        
        [XmlArrayItemAttribute("FileAttachment", typeof(FileAttachmentType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public AttachmentType[] Attachments;
    }

    /// <remarks/>
    [XmlIncludeAttribute(typeof(FileAttachmentType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class AttachmentType {
        
        public AttachmentIdType AttachmentId;
        
        public string Name;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class FileAttachmentType : AttachmentType {
        
        [XmlElementAttribute(DataType="base64Binary")]
        public byte[] Content;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class AttachmentIdType {
        
        [XmlAttributeAttribute()]
        public string RootItemId;
        
        [XmlAttributeAttribute()]
        public string RootItemChangeKey;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class SendItemType {
        
        [XmlArrayItemAttribute("ItemId", typeof(ItemIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public BaseItemIdType[] ItemIds;
        
        public TargetFolderIdType SavedItemFolderId;
        
        [XmlAttributeAttribute()]
        public bool SaveItemToFolder;
    }

    /// <remarks/>
    [XmlIncludeAttribute(typeof(CreateItemResponseType))]
    [XmlIncludeAttribute(typeof(CreateAttachmentResponseType))]
    [XmlIncludeAttribute(typeof(SendItemResponseType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class BaseResponseMessageType {
        
        public ArrayOfResponseMessagesType ResponseMessages;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class CreateItemResponseType : BaseResponseMessageType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class CreateAttachmentResponseType : BaseResponseMessageType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class SendItemResponseType : BaseResponseMessageType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class ArrayOfResponseMessagesType {
        
        [XmlElementAttribute("CreateAttachmentResponseMessage", typeof(AttachmentInfoResponseMessageType))]
        [XmlElementAttribute("CreateItemResponseMessage", typeof(ItemInfoResponseMessageType))]
        [XmlElementAttribute("SendItemResponseMessage", typeof(ResponseMessageType))]
        public ResponseMessageType[] Items;
    }

    /// <remarks/>
    [XmlIncludeAttribute(typeof(ItemInfoResponseMessageType))]
    [XmlIncludeAttribute(typeof(AttachmentInfoResponseMessageType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class ResponseMessageType {
        
        public string MessageText;
        
        [XmlAttributeAttribute()]
        public ResponseClassType ResponseClass;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum ResponseClassType {
        
        /// <remarks/>
        Success,
        
        /// <remarks/>
        Warning,
        
        /// <remarks/>
        Error,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class ItemInfoResponseMessageType : ResponseMessageType {
        
        public ArrayOfRealItemsType Items;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ArrayOfRealItemsType {
        
        [XmlElementAttribute("Item", typeof(ItemType))]
        [XmlElementAttribute("Message", typeof(MessageType))]
        public ItemType[] Items;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1378")]
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class AttachmentInfoResponseMessageType : ResponseMessageType {
        
        [XmlArrayItemAttribute("FileAttachment", typeof(FileAttachmentType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public AttachmentType[] Attachments;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class CopyFolderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CopyFolderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class CopyItemCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CopyItemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class CreateAttachmentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateAttachmentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class CreateFolderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateFolderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class CreateItemCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateItemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class CreateManagedFolderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateManagedFolderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class DeleteAttachmentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DeleteAttachmentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class DeleteFolderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DeleteFolderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1378")]
    public partial class DeleteItemCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DeleteItemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }
}
