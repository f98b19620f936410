using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace DalreRel.Tools.Word.Generator
{
    /// <summary>Generates word documents</summary>
    public class Generator : IGenerator
    {
        #region properties
        /// <summary>Gets or sets the document template</summary>
        public string TemplateFile { get; set; }

        /// <summary>Gets or sets the document data</summary>
        public string DataFile { get; set; }

        /// <summary>Gets or sets the document destination</summary>
        public string DestinationFile { get; set; }

        /// <summary>Gets the results</summary>
        private List<Result> m_lstResults;

        /// <summary>Gets the results.</summary>
        public Result[] Results
        {
            // Returns a copy, so callers cannot add to or clear the list kept by this instance.
            get { return m_lstResults.ToArray(); }
        }
        #endregion

        /// <summary>Initializes a new instance of the Generator class.</summary>
        public Generator()
        {
            // Every path starts with empty file names and an empty result list.
            Initialize();
        }

        /// <summary>Initializes this instance.</summary>
        private void Initialize()
        {
            TemplateFile = "";
            DataFile = "";
            DestinationFile = "";

            // Generate and ReadData only ever append, so results from earlier calls stay in this
            // list.
            m_lstResults = new List<Result>();
        }

        /// <summary>Generates the document.</summary>
        /// <returns> True on success, false on error.</returns>
        public bool Generate()
        {
            // Reading the data comes first, so a bad data file returns false before any
            // destination file is created.
            Document objTokens = null;

            //Get tokens from data file
            if ((objTokens = ReadData()) == null) return false;

            //Create the new document
            if (WordBuilder.CreateFileFromTemplate(TemplateFile, DestinationFile, m_lstResults) == false) return false;

            //Create the document with the token tree.
            try
            {
                // The destination is opened for editing because CreateFileFromTemplate has already
                // written the template copy there.
                using (WordprocessingDocument objDocument = WordprocessingDocument.Open(DestinationFile, true))
                {
                    WordBuilder objWordBuilder = new WordBuilder(objDocument);

                    //Replace all tokens
                    objWordBuilder.ReplaceTokens(objTokens, m_lstResults);

                    //Save result here. If you call the
                    //Close() or Dispose() method of WordprocessingDocument, Save() is automatically called inside them.
                    objDocument.MainDocumentPart.Document.Save();
                }
            }
            catch (Exception)
            {
                // Any failure while replacing tokens removes the half-filled destination, so no
                // partial document is left behind.
                try
                {
                    // A failure while deleting is swallowed so that the processing error below is
                    // still recorded.
                    if (System.IO.File.Exists(DestinationFile)) System.IO.File.Delete(DestinationFile);
                }
                catch (Exception)
                {
                }
                // Only one generic processing error is recorded; the caught exception's details
                // are not kept.
                m_lstResults.Add(new Result()
                {
                    Code = Convert.ToInt32(EResultCodes.ErrorProcessing),
                    Message = Properties.Resources.ErrorProcessing,
                    Type = ResultType.Error
                });
                return false;
            }

            return true;
        }

        /// <summary>Reads and parses the Xml file</summary>
        /// <returns>The model</returns>
        private Document ReadData()
        {
            Document objResult = null;
            XmlSerializer objSerializer = null;
            try
            {
                objSerializer = new XmlSerializer(typeof(Document));

                using (XmlReader objReader = XmlReader.Create(DataFile))
                {
                    // An inner failure means the file was opened but its content did not
                    // deserialize; this is reported as a data error, not a missing file.
                    try
                    {
                        objResult = (Document)objSerializer.Deserialize(objReader);
                    }
                    catch (Exception)
                    {
                        objResult = null;
                    }

                    // Both a thrown exception and a null result end up as the same data error.
                    if (objResult == null)
                        m_lstResults.Add(new Result()
                        {
                            Code = Convert.ToInt32(EResultCodes.ErrorData),
                            Message = Properties.Resources.ErrorData,
                            Type = ResultType.Error
                        });
                }
            }
            catch (Exception)
            {
                // Reached when the serializer cannot be built or the data file cannot be opened.
                m_lstResults.Add(new Result()
                {
                    Code = Convert.ToInt32(EResultCodes.ErrorMissingData),
                    Message = Properties.Resources.ErrorMissingData,
                    Type = ResultType.Error
                });
                return null;
            }

            return objResult;
        }

    }

}
