/*
 * Talks to ProFile through its client classes to list document types, fetch and fill a document
 * creation template, save a document and open one. ProFile answers with XML strings, which are
 * parsed here with LINQ to XML, using the root element's default namespace to find elements.
 * GetProFileDocumentTypes reports both a parse failure and an empty result as null.
 * CreateProFileTemplate returns null when ProFile sends nothing. Callers must therefore check for
 * null rather than for an empty collection.
 */
using draderex.RemoteClient.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace draderex.RemoteClient.Services
{
    public class ProFileService
    {
        /// <summary>
        /// Holt alle in ProFile existierenden Dokumenttypen
        /// </summary>
        public IList<ProFileDocumentTypes> GetProFileDocumentTypes()
        {
            var docList = new List<ProFileDocumentTypes>();
            
            // Einbinden in einer generischen Liste der Result von der DocumentTypes in ProFile
            #region GetPF Attributess
            string strGetDocumentTypes = string.Empty;
            DalreRel.Tools.ProFile.ProFileBatchClient pfClient = new DalreRel.Tools.ProFile.ProFileBatchClient();
            try
            {
                /// erst in einer Variable Speichern 
                strGetDocumentTypes = pfClient.GetDocumentTypes(false);
            }
            catch (DalreRel.Tools.ProFile.ProFileException eProFile)
            {
                var dmsErrorCode = eProFile.DmsCode;

                // The new exception wraps the ProFile exception's own inner exception, not the
                // ProFile exception itself, so its DmsCode and message are not passed on.
                throw new Exception("Ein Fehler mit der ProFile-Schnittstelle ist aufgetretet", eProFile.InnerException);
            }
            finally
            {
                if (pfClient != null)
                    pfClient = null;
            }
            #endregion

            if (!string.IsNullOrEmpty(strGetDocumentTypes))
            {
                try
                {
                    var doc = System.Xml.Linq.XDocument.Parse(strGetDocumentTypes);

                    if (doc != null)
                    {
                        // Only DocumentType elements in the root's default namespace match; a
                        // document in another namespace yields no entries and so a null result.
                        var dataDescDocDesc = doc.Descendants(doc.Root.GetDefaultNamespace() + "DocumentType");

                        if (dataDescDocDesc.Count() > 0)
                        {
                            var docTypeName = string.Empty;

                            foreach (var dataSet in dataDescDocDesc)
                            {
                                if (dataSet.HasElements && dataSet.Descendants() != null)
                                {
                                    // Descendants come in document order at every depth, and the
                                    // second and third are read as name and id:
                                    // <DocumentType><Key/><Name>Invoice</Name><Id>12</Id></DocumentType>
                                    // gives Name Invoice and ID 12.
                                    var firstLevelDesc = dataSet.Descendants();
                                    if (!string.IsNullOrEmpty(firstLevelDesc.ElementAt(1).ToString()))
                                    {
                                        docTypeName = firstLevelDesc.ElementAt(1).Value.ToString();
                                        int docId;
                                        // A type whose id text is not an integer, such as "A7", is
                                        // left out of the list without an error.
                                        if (int.TryParse(firstLevelDesc.ElementAt(2).Value.ToString(), out docId))
                                        {
                                            docList.Add(new ProFileDocumentTypes
                                            {
                                                IsKnownInDraderex = false,
                                                Name = docTypeName,
                                                ID = docId
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch(Exception)
                {
                    // Any failure while parsing, including a DocumentType with fewer than three
                    // descendants, discards all types gathered so far.
                    return null;
                }
            }
            if (docList.Count() <= 0)
                return null;            

            return docList;
        }


        public string SaveDocument(string fileName, string metadata)
        {
            string docId =string.Empty;
            DalreRel.Tools.ProFile.ProFileClient pfClient = new DalreRel.Tools.ProFile.ProFileClient();
            try
            {
                // Whatever SaveDocumentInteractively returns goes straight back to the caller, and
                // an exception from it passes through, since there is no catch.
                var strResult = pfClient.SaveDocumentInteractively(fileName, metadata, false);

                return strResult;
            }
            finally
            {
                pfClient = null;
            }
        }


        /// <summary>
        /// Erzeuge das Template für die ProFile Eigenschaften.
        /// </summary>
        /// <param name="documentType">Dokumenttyp für ProFile</param>
        /// <param name="customAttributes">Leer oder die existierende Attribute anhand der Regel</param>
        public System.Xml.Linq.XDocument CreateProFileTemplate(string documentType, Dictionary<string, string> customAttributes)
        {
            /// ProFile : Descriptor
            string strGetDescriptor = string.Empty;
            /// Document-Template für ProFile   
            System.Xml.Linq.XDocument docTemplate = null;
            /// Erstelle ein Descriptor für das Document template in ProFile
            string xmlDescriptor = _CreateProFileDescriptorTemplate(documentType);

            /// Anfrage an ProFile
            DalreRel.Tools.ProFile.ProFileBatchClient pfClient = new DalreRel.Tools.ProFile.ProFileBatchClient();
            if (pfClient != null)
            {
                try
                {                    
                    /// erst in einer Variable Speichern 
                    strGetDescriptor = pfClient.GetDocumentCreationTemplate(xmlDescriptor, false);
                    
                }
                finally
                {
                    pfClient = null;
                }
            }

            /// test if string is valid and not null
            if (!string.IsNullOrEmpty(strGetDescriptor))
            {
                /// Create XDocument
                docTemplate = System.Xml.Linq.XDocument.Parse(strGetDescriptor);
            }
                        
            /// Check Dictionary
            if (customAttributes != null && customAttributes.Count > 0)
            {
                // The template is changed in place; a null template is tolerated there, and the
                // check below still decides what is returned.
                _ModifyProFileTemplate(docTemplate, customAttributes);
            }

            if (docTemplate == null || docTemplate.Elements().Count() <= 0)
                return null;

            return docTemplate;
        }

        private string _CreateProFileDescriptorTemplate(string documentType)
        {
            string _descriptor = "<DocumentType><Descriptor><Title>";
            string _descriptorEnd = "</Title></Descriptor></DocumentType>";

            // documentType is placed verbatim between the tags, so "Invoice" yields
            // <DocumentType><Descriptor><Title>Invoice</Title></Descriptor></DocumentType>; a type
            // name containing < or & would have to be escaped beforehand for this to stay valid
            // XML.
            return _descriptor + documentType + _descriptorEnd;
        }

        /// <summary>
        /// Modifiziert das Template mit den vom User angepassten Attribute
        /// </summary>
        private void _ModifyProFileTemplate(System.Xml.Linq.XDocument template, Dictionary<string, string> customAttributes)
        {
            if (template != null)
            {
                var ProFileNS = template.Root.GetDefaultNamespace();
                // Only Field elements that have child elements and sit in the template's namespace
                // are visited; their ID descendants are then matched by local name, in any
                // namespace.
                var templateFields = template.Descendants(ProFileNS+ "Field").Where(x => x.HasElements);
                if(templateFields!= null && templateFields.Count() > 0)
                {
                    foreach(var field in templateFields)
                    {
                        var templateIds = field.Descendants().Where(x => x.Name.LocalName == "ID");
                        foreach(var s in templateIds)
                        {
                            foreach(var attr in customAttributes)
                            {
                                if(attr.Key == s.Value)
                                {
                                    // Each matching key overwrites the field's Value child and
                                    // creates it if absent: a Field with ID "Customer" and the
                                    // pair Customer → "42" ends with <Value>42</Value>. A null
                                    // value would remove the Value element instead.
                                    field.SetElementValue(ProFileNS + "Value", attr.Value);
                                }                                
                            }
                        }
                    }
                }   
            }
        }

        public void OpenDocument(string documentId, string path)
        {
            DalreRel.Tools.ProFile.ProFileBatchClient pfClient = new DalreRel.Tools.ProFile.ProFileBatchClient();

            // The file location returned for documentId and path is handed to Process.Start to be
            // opened.
            string filepath = pfClient.RetrieveDocumentFile(documentId, path);
            System.Diagnostics.Process.Start(filepath);
        }
    }
}
