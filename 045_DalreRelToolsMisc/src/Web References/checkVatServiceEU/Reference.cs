//------------------------------------------------------------------------------
// Web reference to the VIES checkVatService (document/literal, wrapped).
// Only the operations and types this part calls.
//------------------------------------------------------------------------------

namespace DalreRel.Tools.Misc.checkVatServiceEU {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="checkVatBinding", Namespace="urn:ec.europa.eu:taxud:vies:services:checkVat")]
    public partial class checkVatService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// This sets the default endpoint; callers can set Url to another address before invoking.
        /// </summary>
        public checkVatService() {
            this.Url = "http://ec.europa.eu/taxation_customs/vies/services/checkVatService";
        }
        
        /// <summary>
        /// In wrapped document/literal style, the parameters become child elements of one wrapper
        /// element in RequestNamespace. The result element requestDate uses the xsd date type, so
        /// only the date part is carried.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:ec.europa.eu:taxud:vies:services:checkVat:types", ResponseNamespace="urn:ec.europa.eu:taxud:vies:services:checkVat:types", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("requestDate", DataType="date")]
        public System.DateTime checkVat(ref string countryCode, ref string vatNumber, out bool valid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string name, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string address) {
            // Invoke sends only countryCode and vatNumber. The results array holds the return
            // value at 0, then the ref and out values in parameter order: 1 countryCode, 2
            // vatNumber, 3 valid, 4 name, 5 address.
            object[] results = this.Invoke("checkVat", new object[] {
                        countryCode,
                        vatNumber});
            // The ref strings are overwritten with the values the service echoes, so the caller's
            // variables change after the call.
            countryCode = ((string)(results[1]));
            vatNumber = ((string)(results[2]));
            valid = ((bool)(results[3]));
            // name and address are nullable elements, so a nil reply leaves them null.
            name = ((string)(results[4]));
            address = ((string)(results[5]));
            return ((System.DateTime)(results[0]));
        }
        
        /// <summary>
        /// The seven ref strings are sent and read back, the two requester values are only sent,
        /// and each match code comes paired with a Specified flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:ec.europa.eu:taxud:vies:services:checkVat:types", ResponseNamespace="urn:ec.europa.eu:taxud:vies:services:checkVat:types", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("requestDate", DataType="date")]
        public System.DateTime checkVatApprox(ref string countryCode, ref string vatNumber, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] ref string traderName, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] ref string traderCompanyType, ref string traderStreet, ref string traderPostcode, ref string traderCity, string requesterCountryCode, string requesterVatNumber, out bool valid, out string traderAddress, out matchCode traderNameMatch, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool traderNameMatchSpecified, out matchCode traderCompanyTypeMatch, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool traderCompanyTypeMatchSpecified, out matchCode traderStreetMatch, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool traderStreetMatchSpecified, out matchCode traderPostcodeMatch, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool traderPostcodeMatchSpecified, out matchCode traderCityMatch, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool traderCityMatchSpecified, out string requestIdentifier) {
            // The nine sent values follow the order of the non-out parameters; out values are
            // never sent.
            object[] results = this.Invoke("checkVatApprox", new object[] {
                        countryCode,
                        vatNumber,
                        traderName,
                        traderCompanyType,
                        traderStreet,
                        traderPostcode,
                        traderCity,
                        requesterCountryCode,
                        requesterVatNumber});
            // The results array is laid out as follows: 0 requestDate, 1 to 7 the ref strings, 8
            // valid, 9 traderAddress, 10 to 19 five pairs of match code and Specified flag, and 20
            // requestIdentifier. For example, traderStreetMatch is at 14 and its flag at 15.
            countryCode = ((string)(results[1]));
            vatNumber = ((string)(results[2]));
            traderName = ((string)(results[3]));
            traderCompanyType = ((string)(results[4]));
            traderStreet = ((string)(results[5]));
            traderPostcode = ((string)(results[6]));
            traderCity = ((string)(results[7]));
            valid = ((bool)(results[8]));
            traderAddress = ((string)(results[9]));
            // A match code means something only when its Specified flag is true; if the element is
            // missing, the flag is false and the code keeps its default, Item1.
            traderNameMatch = ((matchCode)(results[10]));
            traderNameMatchSpecified = ((bool)(results[11]));
            traderCompanyTypeMatch = ((matchCode)(results[12]));
            traderCompanyTypeMatchSpecified = ((bool)(results[13]));
            traderStreetMatch = ((matchCode)(results[14]));
            traderStreetMatchSpecified = ((bool)(results[15]));
            traderPostcodeMatch = ((matchCode)(results[16]));
            traderPostcodeMatchSpecified = ((bool)(results[17]));
            traderCityMatch = ((matchCode)(results[18]));
            traderCityMatchSpecified = ((bool)(results[19]));
            requestIdentifier = ((string)(results[20]));
            return ((System.DateTime)(results[0]));
        }
    }
    
    /// <summary>
    /// XmlEnum maps the wire text "1", "2" and "3" to Item1, Item2 and Item3; any other text in a
    /// reply makes deserialization fail.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ec.europa.eu:taxud:vies:services:checkVat:types")]
    public enum matchCode {
        
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
    }
}
