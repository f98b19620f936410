using System.Collections.Generic;
using System.IO;
using System;
using System.Text.RegularExpressions;
using DalreRel.Tools.Word.Generator;
using DalreRel.Tools.Word.Generator.Properties;
using DF = DocumentFormat.OpenXml;
using DFON = DocumentFormat.OpenXml.Wordprocessing;
using DFOP = DocumentFormat.OpenXml.Packaging;
using DFOD = DocumentFormat.OpenXml.Drawing;
using DFODP = DocumentFormat.OpenXml.Drawing.Pictures;
using DFODWP = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using System.Linq;

namespace DalreRel.Tools.Word.Generator
{
    /// <summary>
    /// Provides support for building a Word document.
    /// </summary>
    class WordBuilder
    {
        #region Constants
        private const string SuppressGapsParameter = "SuppressGaps";
        private const string TrueParameterValue = "True";
        private const string FalseParameterValue = "False";
        #endregion

        #region Variables
        /// <summary>
        /// This counter is shared by every AltChunk created by this builder instance.
        /// </summary>
        private int m_nAltChunkId;
        private List<Result> m_lstResults;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets wordprocessingDocument property.
        /// </summary>
        public DFOP.WordprocessingDocument WordDocument { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates a Word document based on a template document.
        /// </summary>
        /// <param name="templateFile">The path to the template docx file on disk.</param>
        /// <param name="destinationFile">The path to write the Word document out to on disk.</param>
        /// <param name="results">Results generated while creating the document are returned in this parameter.</param>
        /// <returns>True if successful. False if an error occurred and the document was not created.</returns>
        public static bool CreateFileFromTemplate(string templateFile, string destinationFile, List<Result> results)
        {
            MemoryStream msTemplate;
            try
            {
                // Attempt to read the template file.
                using (var fsTemplate = System.IO.File.OpenRead(templateFile))
                {
                    // Successfully opened the template file. Copy its contents to the destination location.
                    msTemplate = new MemoryStream((int)fsTemplate.Length);
                    // The template is copied into memory so the package can be opened for writing
                    // and changed without touching the template file.
                    WordBuilder.CopyStream(fsTemplate, msTemplate);
                    // The copy leaves the position at the end, and opening the package needs it
                    // rewound.
                    msTemplate.Position = 0;
                }
            }
            catch (Exception)
            {
                // Error opening the template file.
                results.Add(new Result() { Code = Convert.ToInt32(EResultCodes.ErrorMissingTemplate), Message = Resources.ErrorMissingTemplate, Type = ResultType.Error });
                return false;
            }

            try
            {
                // Make sure the destination directory exists.
                var fiDestination = new FileInfo(destinationFile);
                // Missing folders are created so writing the output does not fail on a new path.
                if (!fiDestination.Directory.Exists)
                {
                    fiDestination.Directory.Create();
                }

                // Convert the template document to an actual document (instead of a template).
                using (var objWordDocument = DFOP.WordprocessingDocument.Open(msTemplate, true))
                {
                    // Change the document type to not be a template.
                    objWordDocument.ChangeDocumentType(DF.WordprocessingDocumentType.Document);
                    var objMainDocumentPart = objWordDocument.MainDocumentPart;
                    // The output records its template as an external relationship.
                    // UriKind.Absolute throws for a relative path, which is reported as an output
                    // error.
                    objMainDocumentPart.DocumentSettingsPart.AddExternalRelationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/attachedTemplate", new Uri(templateFile, UriKind.Absolute));
                    objMainDocumentPart.Document.Save();
                }

                // Create the destination document so the template modifications (document type change) get carried over.
                System.IO.File.WriteAllBytes(destinationFile, msTemplate.ToArray());
            }
            catch (Exception)
            {
                // Error creating the new document.
                results.Add(new Result() { Code = Convert.ToInt32(EResultCodes.ErrorCreateOutput), Message = Resources.ErrorCreateOutput, Type = ResultType.Error });
                return false;
            }
            return true;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Copies an inputted stream to an outputted stream.
        /// </summary>
        /// <param name="objSourceStream">The stream to be copied.</param>
        /// <param name="objDestinationStream">The stream to receive the copied data.</param>
        private static void CopyStream(Stream objSourceStream, Stream objDestinationStream)
        {
            // A null source copies nothing and raises no error.
            if (objSourceStream != null)
            {
                //first try the fast way
                MemoryStream msStream = objSourceStream as MemoryStream;
                if (msStream != null)
                {
                    // WriteTo writes the whole buffer whatever its current Position.
                    msStream.WriteTo(objDestinationStream);
                    return;
                }

                //then copy by small chunks
                byte[] arrData = new byte[2048];
                int nDataLength = arrData.Length;
                int nRead;
                while ((nRead = objSourceStream.Read(arrData, 0, nDataLength)) != 0)
                {
                    objDestinationStream.Write(arrData, 0, nRead);
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WordBuilder()
        {
            m_lstResults = new List<Result>();
            WordDocument = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="objWordDocument">The Word document to work with.</param>
        public WordBuilder(DFOP.WordprocessingDocument objWordDocument)
        {
            // Set initial variable values.
            m_lstResults = new List<Result>();

            // Set references to the input Word document.
            WordDocument = objWordDocument;
        }

        /// <summary>
        /// Replaces tokens in a document with values from a Document object.
        /// </summary>
        /// <param name="documentData">A Document object containing replacements for the tokens.</param>
        /// <param name="results">Results generated while replacing tokens are returned in this parameter.</param>
        public void ReplaceTokens(Document documentData, List<Result> results)
        {
            // Replace tokens in the main document.
            ReplaceTokens(WordDocument.MainDocumentPart, WordDocument.MainDocumentPart.Document.Body.Descendants<DFON.Paragraph>().ToList(), documentData, null, -1);
            // Hyperlinks are collected after replacement, so fields inside inserted text are
            // included.
            SetHyperlinkReferenceToUpdate(WordDocument.MainDocumentPart.Document.Descendants<DFON.Hyperlink>().ToList());

            // Replace tokens in any header parts.
            foreach (var objHeader in WordDocument.MainDocumentPart.HeaderParts.ToList())
            {
                ReplaceTokens(objHeader, objHeader.Header.Descendants<DFON.Paragraph>().ToList(), documentData, null, -1);
                SetHyperlinkReferenceToUpdate(objHeader.Header.Descendants<DFON.Hyperlink>().ToList());
            }

            // Replace tokens in any footer parts.
            foreach (var objFooter in WordDocument.MainDocumentPart.FooterParts)
            {
                ReplaceTokens(objFooter, objFooter.Footer.Descendants<DFON.Paragraph>().ToList(), documentData, null, -1);
                SetHyperlinkReferenceToUpdate(objFooter.Footer.Descendants<DFON.Hyperlink>().ToList());
            }

            // Add any generated results.
            results.AddRange(m_lstResults);
        }

        /// <summary>
        /// Sets flag on hyperlink fields the indicates that the fields should be updated.
        /// </summary>
        /// <param name="hyperlinks">Collection of hyperlinks to update.</param>
        private void SetHyperlinkReferenceToUpdate(List<DFON.Hyperlink> hyperlinks)
        {
            // Find the first separate field char in each given hyperlink.
            foreach (var hyperlink in hyperlinks)
            {
                var fieldChar = hyperlink.Descendants<DFON.FieldChar>()
                    .Where(o => o.FieldCharType == DFON.FieldCharValues.Separate)
                    .FirstOrDefault();
                if (fieldChar != null)
                {
                    // Marking the field result dirty asks Word to recalculate the hyperlink field
                    // when the document is opened.
                    fieldChar.Dirty = DF.OnOffValue.FromBoolean(true);
                }
            }
        }

        /// <summary>
        /// Replaces tokens in a collection of text with data from a Document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the tokens live within.</param>
        /// <param name="paragraphs">Paragraphs containing the tokens to replace.</param>
        /// <param name="documentData">The data to use when replacing the tokens.</param>
        /// <param name="tableId">The ID of the table the tokens are within, if any.</param>
        /// <param name="rowIndex">The zero-based index of the table being replaced fill, if any.</param>
        /// <returns>A collection of tokens that were found during the replacements.</returns>
        private List<Token> ReplaceTokens(DFOP.OpenXmlPart xmlPart, List<DFON.Paragraph> paragraphs, Document documentData, string tableId, int rowIndex)
        {
            var arrFoundTokens = new List<Token>();
            // Replace tokens within each of the given paragraphs.
            foreach (var objParagraph in paragraphs)
            {
                // Replace tokens in the paragraph until no more are found.
                Token objToken = null;
                DFON.Text objPriorEndNode = null;
                // Each found token is replaced before the next search, because the search depends
                // on the node layout that replacement leaves behind.
                while ((objToken = FindToken(xmlPart, objParagraph, objPriorEndNode, documentData, tableId)) != null)
                {
                    // Set the new token as the search point for finding tokens in the next iteration of this loop.
                    objPriorEndNode = objToken.EndNode;

                    // Replace the token.
                    ReplaceToken(xmlPart, objToken, documentData, tableId, rowIndex);

                    // Keep track of the replaced token.
                    arrFoundTokens.Add(objToken);
                }
            }
            return arrFoundTokens;
        }

        /// <summary>
        /// Finds a token within a paragraph.
        /// http://powertoolscode.codeplex.com/SourceControl/changeset/view/1b3a27a20779#OpenXmlLib%2FExtensions%2FDocumentFormat.OpenXml%2FWordprocessing%2FParagraphExtensions.cs
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token (shall) live within.</param>
        /// <param name="p">The paragraph to search in.</param>
        /// <param name="t">The text to start searching in.</param>
        /// <param name="documentData">The data about the document being worked with.</param>
        /// <param name="tableId">The ID of the table the token will be contained in, if any.</param>
        /// <returns>A token object if a token was found. Otherwise returns null.</returns>
        public Token FindToken(DFOP.OpenXmlPart xmlPart, DFON.Paragraph p, DFON.Text t, Document documentData, string tableId)
        {
            // Make sure the paragraph is in the document body.
            if (xmlPart is DFOP.MainDocumentPart)
            {
                // Paragraphs were listed before replacement began. A paragraph removed by an
                // earlier replacement, such as a table token paragraph, no longer has a body
                // ancestor and is skipped here.
                if (p.Ancestors<DFON.Body>().ToList().Count == 0)
                {
                    return null;
                }
            }
            else if (xmlPart is DFOP.HeaderPart)
            {
                if (p.Ancestors<DFON.Header>().ToList().Count == 0)
                {
                    return null;
                }
            }
            else if (xmlPart is DFOP.FooterPart)
            {
                if (p.Ancestors<DFON.Footer>().ToList().Count == 0)
                {
                    return null;
                }
            }
            else
            {
                // Only main document, header and footer parts are supported. Any other part type
                // aborts the whole replacement.
                throw new Exception("Unknown document part.");
            }

            // Make sure a token could exist in the paragraph.
            if (!System.Text.RegularExpressions.Regex.IsMatch(p.InnerText, @"#[a-zA-Z0-9\._|=]+#", RegexOptions.IgnoreCase))
            {
                return null;
            }

            // Search for a token within the paragraph.
            var objToken = new Token();
            foreach (DF.OpenXmlElement o in p.Elements())
            {
                // If the element is not part of the document body text then reset the token.
                if (!(o is DFON.Run ||
                    o is DFON.ParagraphProperties ||
                    o is DFON.ProofError))
                {
                    objToken = new Token();
                    continue;
                }

                // Look at each element in the document to determine if it represents the start of a potential token.
                foreach (var oChild in o.Elements())
                {
                    // If a prior end node was supplied then move past it in the paragraph.
                    if (t != null)
                    {
                        // Scanning resumes after the end node of the previous token. Text that
                        // followed that token in the same node was moved into a new sibling Text
                        // after the end node, so it is still searched. The end node itself is
                        // never removed by text replacement for the same reason.
                        if (t.Equals(oChild))
                        {
                            t = null;
                        }
                        // Every child up to and including the prior end node is skipped, including
                        // non-text children.
                        continue;
                    }

                    // If the element represents something within the text section then set the token's start node if
                    // a valid start is found. Or ignore the element if it's a not a valid part of the text section. Or
                    // reset the token if the element is not acceptable.
                    if (!(oChild is DFON.Text))
                    {
                        // If this part of the paragraph is not valid for finding tokens and the current collected token
                        // data is not valid then reset the token.
                        if (!(oChild is DFON.RunProperties ||
                            oChild is DFON.ParagraphMarkRunProperties))
                        {
                            objToken = new Token();
                        }

                        // Move on to the next element within the paragraph.
                        continue;
                    }

                    // Look within the text element to see if it has any valid parts of the token within it.
                    for (int iLetter = 0; iLetter < ((DFON.Text)oChild).Text.Length; iLetter++)
                    {
                        // If we have the start of a potential token then append letters that fit the ID.
                        if (objToken.StartIndex != -1)
                        {
                            // Once a start "#" is recorded, only ID characters extend the token.
                            // Any other character discards it, and scanning continues with the
                            // next character looking for a fresh "#".
                            if (System.Text.RegularExpressions.Regex.IsMatch(((DFON.Text)oChild).Text[iLetter].ToString(), @"[a-zA-Z0-9\._|=#]", RegexOptions.IgnoreCase))
                            {
                                objToken.Id += ((DFON.Text)oChild).Text[iLetter].ToString().ToLower();
                            }
                            else
                            {
                                objToken = new Token();
                                continue;
                            }
                        }

                        // If a new start is found then log it and keep looking.
                        if (((DFON.Text)oChild).Text[iLetter].ToString() == "#")
                        {
                            if (objToken.StartIndex == -1)
                            {
                                objToken.Paragraph = p;
                                objToken.StartNode = (DFON.Text)oChild;
                                // StartIndex points at the opening "#" within StartNode.
                                objToken.StartIndex = iLetter;
                                objToken.Id = ((DFON.Text)oChild).Text[iLetter].ToString().ToLower();
                            }
                            else
                            {
                                // Else this is the end of the token text (ex: #token#).
                                // Get any parameters for the token.
                                SetTokenParameters(objToken);

                                // End of token found.
                                objToken.EndNode = (DFON.Text)oChild;
                                // EndIndex is exclusive: it is one past the closing "#" in
                                // EndNode, so Substring(EndIndex) is the text after the token.
                                objToken.EndIndex = iLetter + 1;
                                return objToken;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets any parameters found in a token into the token object.
        /// </summary>
        /// <param name="token">The token to check for parameters.</param>
        private void SetTokenParameters(Token token)
        {
            // Look for parameters first.
            int iParameterStartIndex = token.Id.IndexOf("|");
            // Without a "|" the ID stays exactly as collected, lower-cased with both "#" marks.
            // Otherwise it is cut back to "#name#", so lookups and whole-paragraph comparisons
            // never see parameters.
            if (iParameterStartIndex != -1)
            {
                // Loop through each parameter.
                foreach (var sParameterPair in token.Id.Substring(iParameterStartIndex + 1, token.Id.Length - iParameterStartIndex - 2).Split("|". ToCharArray()).Where(s => !string.IsNullOrEmpty(s)))
                {
                    var arrParameterPair = sParameterPair.Split("=".ToCharArray());
                    // A pair with no "=" or with more than one "=" is reported as a syntax warning
                    // and otherwise ignored.
                    if (arrParameterPair.Length == 2)
                    {
                        // Determine what the parameter is for and parse it.
                        if (arrParameterPair[0] == WordBuilder.SuppressGapsParameter.ToLower())
                        {
                            if (arrParameterPair[1] == WordBuilder.TrueParameterValue.ToLower())
                            {
                                token.Parameters.Add(new SuppressGapParameter() { Name = arrParameterPair[0], Value = true });
                            }
                            else if (arrParameterPair[1] == WordBuilder.FalseParameterValue.ToLower())
                            {
                                token.Parameters.Add(new SuppressGapParameter() { Name = arrParameterPair[0], Value = false });
                            }
                            else
                            {
                                // Unknown SuppressGaps value.
                                token.Parameters.Add(new SuppressGapParameter() { Name = arrParameterPair[0], Value = false });
                                m_lstResults.Add(new Result() { 
                                    Code = Convert.ToInt32(EResultCodes.WarningUnknownParameterValue), 
                                    Message = Resources.WarningUnknownParameterValue.Replace("{token}", token.Id).Replace("{value}", arrParameterPair[1]), 
                                    Type = ResultType.Warning
                                });
                            }
                        }
                        else
                        {
                            // Unknown token parameter.
                            m_lstResults.Add(new Result()
                            {
                                Code = Convert.ToInt32(EResultCodes.WarningUnknownParameter),
                                Message = Resources.WarningUnknownParameter.Replace("{token}", token.Id).Replace("{parameter}", arrParameterPair[0]),
                                Type = ResultType.Warning
                            });
                        }
                    }
                    else
                    {
                        // Invalid token parameter format.
                        m_lstResults.Add(new Result()
                        {
                            Code = Convert.ToInt32(EResultCodes.WarningParameterSyntax),
                            Message = Resources.WarningParameterSyntax.Replace("{token}", token.Id).Replace("{parameter}", sParameterPair),
                            Type = ResultType.Warning
                        });
                    }
                }
                // Reset the token ID without any parameter information.
                token.Id = token.Id.Substring(0, iParameterStartIndex) + "#";
            }
        }

        /// <summary>
        /// Replaces a token in a paragraph with data from a CWord document object.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token lives within.</param>
        /// <param name="token">A token object with start and end details.</param>
        /// <param name="documentData">The structured object of data to use when replacing tokens.</param>
        /// <param name="tableId">The ID of the table the token is operating within, if any.</param>
        /// <param name="rowIndex">The zero-based index of the table row currently being replaced fill if any.</param>
        private void ReplaceToken(DFOP.OpenXmlPart xmlPart, Token token, Document documentData, string tableId, int rowIndex)
        {
            // Look for replacement values starting with the most refined data and working up to the least.
            // If a table ID is available, prefer specific row data over default table data.
            Text objTextData = null;
            // Each lookup sets Replaced before its result is known. A later fallback lookup
            // overwrites the value, so Replaced describes the lookup that actually ran last.
            if (!string.IsNullOrEmpty(tableId))
            {
                objTextData = documentData.GetText(tableId, token.Id, rowIndex);
                token.Replaced = Token.EReplaced.ReplacedRowData;
            }
            if (objTextData == null)
            {
                objTextData = documentData.GetText(token.Id);
                token.Replaced = Token.EReplaced.ReplacedData;
            }
            if (objTextData != null)
            {
                // Handle RTF text elements differently than simple text elements.
                if (objTextData.ContentFormat == EContentFormat.rtf)
                {
                    ReplaceRtfTextToken(xmlPart, token, objTextData);
                }
                else
                {
                    ReplaceTextToken(xmlPart, token, objTextData);
                }
                return;
            }

            // If a table ID is available, prefer specific row data over default table data.
            Image objImageData = null;
            if (!string.IsNullOrEmpty(tableId))
            {
                objImageData = documentData.GetImage(tableId, token.Id, rowIndex);
                token.Replaced = Token.EReplaced.ReplacedRowData;
            }
            if (objImageData == null)
            {
                objImageData = documentData.GetImage(token.Id);
                token.Replaced = Token.EReplaced.ReplacedData;
            }
            if (objImageData != null)
            {
                // Images are inline in body text but anchored, with top and bottom wrapping, when
                // they fill a table row.
                ReplaceImageToken(xmlPart, token, objImageData, string.IsNullOrEmpty(tableId));
                return;
            }

            var objTableData = documentData.GetTable(token.Id);
            if (objTableData != null)
            {
                // Table tokens are expanded only outside a table being filled. Inside one they
                // produce a warning and no replacement.
                if (string.IsNullOrEmpty(tableId))
                {
                    ReplaceTableToken(xmlPart, token, documentData, objTableData);
                    token.Replaced = Token.EReplaced.ReplacedData;
                }
                else
                {
                    // Nested tables (tables within other tables) are not supported.
                    m_lstResults.Add(new Result()
                    {
                        Code = Convert.ToInt32(EResultCodes.WarningNestedTable),
                        Message = Resources.WarningNestedTable.Replace("{token}", token.Id),
                        Type = ResultType.Warning
                    });
                    token.Replaced = Token.EReplaced.NoData;
                }
                return;
            }

            var objFileData = documentData.GetFiles(token.Id);
            if (objFileData != null)
            {
                ReplaceFilesToken(xmlPart, token, objFileData);
                token.Replaced = Token.EReplaced.ReplacedData;
                return;
            }

            // If a table ID is available and the token is part of the table that data is being filled for and
            // the row does not have data for the token, then replace it with blank text.
            if (!string.IsNullOrEmpty(tableId) && documentData.IsTableToken(tableId, token.Id, rowIndex))
            {
                ReplaceTextToken(xmlPart, token, "");
                token.Replaced = Token.EReplaced.NoRowData;
            }
            else
            {
                // Else the token was not found in the data.
                m_lstResults.Add(new Result()
                {
                    Code = Convert.ToInt32(EResultCodes.WarningUnknownPlaceholder),
                    Message = Resources.WarningUnknownPlaceholder.Replace("{token}", token.Id),
                    Type = ResultType.Warning
                });
                token.Replaced = Token.EReplaced.NoData;
            }
        }

        /// <summary>
        /// Replaces a token with RTF text in the document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token resides in.</param>
        /// <param name="token">The token to replace.</param>
        /// <param name="textData">The data to use when replacing the token.</param>
        private void ReplaceRtfTextToken(DFOP.OpenXmlPart xmlPart, Token token, Text textData)
        {
            // Create the new AltChunk if available.
            var newAltChunks = new List<DF.OpenXmlElement>();
            var newAltChunk = GetNewRtfAltChunk(xmlPart, textData.Value);
            if (newAltChunk != null)
            {
                // Append the new part.
                newAltChunks.Add(newAltChunk);
            }
            ReplaceAltChunkToken(xmlPart, token, newAltChunks);
        }

        /// <summary>
        /// Replaces a token with text in the document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token resides in.</param>
        /// <param name="token">The token to replace.</param>
        /// <param name="textData">The data to use when replacing the token.</param>
        private void ReplaceTextToken(DFOP.OpenXmlPart xmlPart, Token token, Text textData)
        {
            ReplaceTextToken(xmlPart, token, textData.Value);
        }

        /// <summary>
        /// Replaces a token with an image in the document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token resides in.</param>
        /// <param name="token">The token to replace.</param>
        /// <param name="imageData">The data to use when replacing the token.</param>
        /// <param name="inline">True for images being replaced inline with text, false for images being handled differently.</param>
        private void ReplaceImageToken(DFOP.OpenXmlPart xmlPart, Token token, Image imageData, bool inline)
        {
            ImageInfo objImageInfo = GetNewImagePartInfo(xmlPart, imageData.Value);
            if (objImageInfo != null)
            {
                // The token text is cleared first and the drawing is placed right after the end
                // node, so it appears where the token was.
                ReplaceTextToken(xmlPart, token, "");
                token.EndNode.InsertAfterSelf(GetNewDrawing(objImageInfo, inline));
            }
        }

        /// <summary>
        /// Replace a token with a table in the document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token resides in.</param>
        /// <param name="token">The token to replace.</param>
        /// <param name="documentData">The structured object of data to use when replacing tokens.</param>
        /// <param name="tableData">The data to use when replacing the token.</param>
        private void ReplaceTableToken(DFOP.OpenXmlPart xmlPart, Token token, Document documentData, Table tableData)
        {
            // Get the table to fill in.
            if (!(token.Paragraph.NextSibling() is DFON.Table))
            {
                m_lstResults.Add(new Result()
                {
                    Code = Convert.ToInt32(EResultCodes.WarningMissingTable),
                    Message = Resources.WarningMissingTable.Replace("{token}", token.Id),
                    Type = ResultType.Warning
                });
                return;
            }
            var objTable = token.Paragraph.NextSibling<DFON.Table>();

            // Get the rows in the table.
            List<DFON.TableRow> arrRowTemplates;
            if (tableData.Header == null)
            {
                // Without header data, every existing row, including a header row, is treated as a
                // row template.
                arrRowTemplates = objTable.Elements<DFON.TableRow>().ToList<DFON.TableRow>();
            }
            else
            {
                // Get the header row of the table and clone of the template.
                var objHeaderRow = objTable.Elements<DFON.TableRow>().ToList<DFON.TableRow>()[0];
                // The filled copy is inserted before the original header and the original is then
                // removed, so the header keeps its position as the first row.
                var objHeaderRowTemplate = (DFON.TableRow)objHeaderRow.CloneNode(true);
                objHeaderRow.InsertBeforeSelf(objHeaderRowTemplate);

                // Replace the header row tokens.
                ReplaceTokens(xmlPart, objHeaderRowTemplate.Descendants<DFON.Paragraph>().ToList(), documentData, token.Id, -1);

                // Remove the original header row as its been replaced.
                objHeaderRow.Remove();

                // Get all other rows besides the header, as all other rows are templates to use when building the document.
                arrRowTemplates = objTable.Elements<DFON.TableRow>().ToList<DFON.TableRow>().Skip(1).ToList<DFON.TableRow>();
            }

            // Fill in the table with the given data.
            int iRowIndex = 0;
            foreach (var objRowData in tableData.Rows)
            {
                foreach (var objRowTemplate in arrRowTemplates)
                {
                    var objNewRow = (DFON.TableRow)objRowTemplate.CloneNode(true);
                    // New rows are appended after the templates. The templates are removed below,
                    // after all data rows are built, because they must stay available for cloning
                    // until then.
                    objTable.AppendChild(objNewRow);
                    // Replace row tokens.
                    var arrReplacedTokens = ReplaceTokens(xmlPart, objNewRow.Descendants<DFON.Paragraph>().ToList(), documentData, token.Id, iRowIndex);

                    // Delete the row if it does not contain any replaced tokens with data.
                    if (arrReplacedTokens.Count > 0)
                    {
                        // Loop through the found tokens and make sure there was at least one replaced token.
                        var fSuppressedRow = true;
                        foreach (var objReplacedToken in arrReplacedTokens)
                        {
                            var fSuppressGap = objReplacedToken.Parameters.OfType<SuppressGapParameter>()
                                .FirstOrDefault(o => o.Value) == null ? false : true;
                            // Without SuppressGaps, the row stays when any token got row-specific
                            // or blank row data, or no data, rather than document-wide data. With
                            // SuppressGaps=true, the row stays when that token got any data. So a
                            // row is dropped only when every plain token came from document-wide
                            // data and every SuppressGaps token found nothing.
                            if ((!fSuppressGap && objReplacedToken.Replaced != Token.EReplaced.ReplacedData) ||
                                (fSuppressGap && objReplacedToken.Replaced != Token.EReplaced.NoRowData && objReplacedToken.Replaced != Token.EReplaced.NoData))
                            {
                                fSuppressedRow = false;
                            }
                        }

                        if (fSuppressedRow)
                        {
                            objNewRow.Remove();

                            // Log the suppressed row.
                            m_lstResults.Add(new Result()
                            {
                                Code = Convert.ToInt32(EResultCodes.InfoSuppressedRow),
                                Message = Resources.InfoSuppressedRow.Replace("{table}", token.Id),
                                Type = ResultType.Info
                            });
                        }
                    }
                }
                // The index advances once per data row, not once per template row. Every template
                // row for the same data row is filled from the same index.
                iRowIndex++;
            }
            foreach (var objRowTemplate in arrRowTemplates)
            {
                objRowTemplate.Remove();
            }

            // When the token is alone in a paragraph then remove the paragraph to avoid having document
            // gaps if the tokens value/image/etc is blank.
            if (token.Paragraph.InnerText.ToLower() == token.Id)
            {
                token.Paragraph.Remove();
            }
            else
            {
                ReplaceTextToken(xmlPart, token, "");
            }
        }

        /// <summary>
        /// Replaces a token with a list of files in the document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token resides in.</param>
        /// <param name="token">The token to replace.</param>
        /// <param name="filesData">The data to use when replacing the token.</param>
        private void ReplaceFilesToken(DFOP.OpenXmlPart xmlPart, Token token, Files filesData)
        {
            if (filesData == null)
            {
                return;
            }
            // An empty or missing file list clears the token. If every file fails to load, the
            // token is left in place and only the missing-file warnings remain.
            if (filesData.File == null || filesData.File.Length == 0)
            {
                ReplaceTextToken(xmlPart, token, "");
                return;
            }

            var arrElements = new List<DF.OpenXmlElement>();
            foreach (var objFile in filesData.File)
            {
                if (objFile != null)
                {
                    // Create the word AltChunk if available.
                    var newAltChunk = GetNewWordAltChunk(xmlPart, objFile.Value);
                    if (newAltChunk != null)
                    {
                        // Page breaks are added only around files that loaded, so a failed file
                        // adds no stray page break.
                        if (objFile.Pagebreak == EPagebreak.before)
                        {
                            // Add a page break before the document.
                            var objBreak = new DFON.Paragraph(new DFON.Run(new DFON.Break() { Type = DFON.BreakValues.Page }));
                            arrElements.Add(objBreak);
                        }

                        // Append the new part.
                        arrElements.Add(newAltChunk);

                        if (objFile.Pagebreak == EPagebreak.after)
                        {
                            // Add a page break after the document.
                            var objBreak = new DFON.Paragraph(new DFON.Run(new DFON.Break() { Type = DFON.BreakValues.Page }));
                            arrElements.Add(objBreak);
                        }
                    }
                }
            }

            // Replace the token with the updated elements.
            if (arrElements.Count > 0)
            {
                ReplaceAltChunkToken(xmlPart, token, arrElements);
            }
        }

        /// <summary>
        /// Replaces a token with text in the document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token resides in.</param>
        /// <param name="token">The token to replace.</param>
        /// <param name="newValue">The new value to use when replacing the token.</param>
        private void ReplaceTextToken(DFOP.OpenXmlPart xmlPart, Token token, string newValue)
        {
            // If the start token and end token are within the same text element then replace it directly.
            if (token.IsSameStartAndEndNode())
            {
                ReplaceTextToken(token, newValue);
            }
            else
            {
                // The start and ending token text sections are different so replace direct and then remove other text
                // sections.
                bool fRemove = false;
                foreach (var objText in token.Paragraph.Descendants<DFON.Text>().ToList())
                {
                    if (objText.Equals(token.StartNode))
                    {
                        // Replace the token start.
                        ReplaceTextToken(token, newValue);
                        fRemove = true;
                    }
                    else if (objText.Equals(token.EndNode))
                    {
                        // The text after the token moves into a new node and the end node is
                        // emptied rather than removed. This keeps token.EndNode attached for the
                        // next FindToken call.
                        var newText = new DFON.Text() { Text = objText.Text.Substring(token.EndIndex), Space = DF.SpaceProcessingModeValues.Preserve };
                        token.EndNode.InsertAfterSelf(newText);
                        objText.Text = "";
                        fRemove = false;
                    }
                    else if (fRemove)
                    {
                        // Remove any failed token end text nodes.
                        objText.Remove();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces a token with another object in the document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML part the token is in.</param>
        /// <param name="token">The token to be replaced.</param>
        /// <param name="altChunks">The list of elements to replace the token with.</param>
        private void ReplaceAltChunkToken(DFOP.OpenXmlPart xmlPart, Token token, List<DF.OpenXmlElement> altChunks)
        {
            // When the token is alone in a paragraph then replace the paragraph with the new element to avoid having
            // a pagebreak new empty paragraph.
            if (token.Paragraph.InnerText.ToLower() == token.Id)
            {
                foreach (var o in altChunks)
                {
                    token.Paragraph.InsertBeforeSelf(o);
                }
                token.Paragraph.Remove();
            }
            else if (token.Paragraph.InnerText.ToLower().StartsWith(token.Id))
            {
                // When the token is at the start of the paragraph, insert the new elements before the paragraph
                // and leave the token in the paragraph.
                foreach (var o in altChunks)
                {
                    token.Paragraph.InsertBeforeSelf(o);
                }
                // Remove the token and reset the paragraph text.
                foreach (var objText in token.Paragraph.Descendants<DFON.Text>())
                {
                    if (objText.Equals(token.EndNode))
                    {
                        token.StartNode.Text = "";
                        token.StartNode.Space = DF.SpaceProcessingModeValues.Preserve;
                        var newText = new DFON.Text() { Text = objText.Text.Substring(token.EndIndex), Space = DF.SpaceProcessingModeValues.Preserve };
                        token.EndNode.InsertAfterSelf(newText);
                        break;
                    }
                    // Remove element.
                    objText.Remove();
                }
            }
            else if ((token.Paragraph.InnerText.ToLower().IndexOf(token.Id) + token.Id.Length) == token.Paragraph.InnerText.ToLower().Length)
            {
                // When the token is at the end of a paragraph then insert the new elements after the paragraph.
                DF.OpenXmlElement oAfter = token.Paragraph;
                foreach (var o in altChunks)
                {
                    oAfter = oAfter.InsertAfterSelf(o);
                }
                ReplaceTextToken(xmlPart, token, "");
            }
            else
            {
                // Create a new paragraph to hold any text before the element (the AltChunk/etc will not go within
                // a paragraph).
                var newParagraph = (DFON.Paragraph)token.Paragraph.CloneNode(false);
                bool fFinding = false;
                foreach (var oElement in token.Paragraph.Elements())
                {
                    if (fFinding)
                    {
                        break;
                    }
                    if (oElement.Equals(token.StartNode.Parent))
                    {
                        var newElement = oElement.CloneNode(false);
                        foreach (var oInnerElement in oElement.Elements())
                        {
                            if (oInnerElement.Equals(token.StartNode))
                            {
                                var newStart = (DFON.Text)token.StartNode.CloneNode(true);
                                newStart.Text = token.StartNode.Text.Substring(0, token.StartIndex);
                                newElement.AppendChild(newStart);
                                // Copying stops after the run holding the token start, which keeps
                                // only the text before the "#".
                                fFinding = true;
                                break;
                            }
                            newElement.AppendChild(oInnerElement.CloneNode(true));
                        }
                        newParagraph.AppendChild(newElement);
                    }
                    else
                    {
                        newParagraph.AppendChild(oElement.CloneNode(true));
                    }
                }
                token.Paragraph.InsertBeforeSelf(newParagraph);

                // Append each of the given elements after the new paragraph (so the text will wrap to the paragraph after them).
                foreach (var o in altChunks)
                {
                    token.Paragraph.InsertBeforeSelf(o);
                }

                // Remove the end of the token and anything within the orginal token paragraph after the token and leave
                // the after the new element.
                foreach (var o in token.EndNode.ElementsBefore().ToList())
                {
                    if (!(o is DFON.RunProperties || o is DFON.ParagraphMarkRunProperties))
                    {
                        o.Remove();
                    }
                }
                foreach (var o in token.EndNode.Parent.ElementsBefore().ToList())
                {
                    if (!(o is DFON.ParagraphProperties))
                    {
                        o.Remove();
                    }
                }
                token.EndNode.Text = token.EndNode.Text.Substring(token.EndIndex);
            }
        }

        /// <summary>
        /// Replaces a token with new text in the document.
        /// </summary>
        /// <param name="token">The token to replace.</param>
        /// <param name="newValue">The new value to use o create the replacement text.</param>
        private void ReplaceTextToken(Token token, string newValue)
        {
            // Since Word counts carriage returns in the format "\r\n" parse them out and do a search and replace.
            var arrDataRows = newValue.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            if (arrDataRows.Length == 1)
            {
                // Single row of text.
                if (token.IsSameStartAndEndNode())
                {
                    // The suffix after the token must be copied into its own node before
                    // StartNode.Text is overwritten below.
                    var newText = new DFON.Text() { Text = token.StartNode.Text.Substring(token.EndIndex), Space = DF.SpaceProcessingModeValues.Preserve };
                    token.StartNode.InsertAfterSelf(newText);
                }
                // Perform the replacement.
                token.StartNode.Text = token.StartNode.Text.Substring(0, token.StartIndex) + arrDataRows[0];
                token.StartNode.Space = DF.SpaceProcessingModeValues.Preserve;
            }
            else
            {
                // Multi-row of text, use the carriage returns to determine how to split the text into different text elements.
                var sSuffix = "";
                if (token.IsSameStartAndEndNode())
                {
                    // The suffix is captured before the start text is overwritten and is appended
                    // after the last line.
                    sSuffix = token.StartNode.Text.Substring(token.EndIndex);
                }
                token.StartNode.Text = token.StartNode.Text.Substring(0, token.StartIndex) + arrDataRows[0];
                token.StartNode.Space = DF.SpaceProcessingModeValues.Preserve;
                DF.OpenXmlElement oPreviousNode = token.StartNode;
                oPreviousNode = oPreviousNode.InsertAfterSelf(new DFON.Text() { Text = "", Space = DF.SpaceProcessingModeValues.Preserve });
                for (int iRow = 1; iRow < arrDataRows.Length; iRow++)
                {
                    // Insert carriage returns between each text row.
                    oPreviousNode = oPreviousNode.InsertAfterSelf(new DFON.Break() { Type = DFON.BreakValues.TextWrapping });
                    oPreviousNode = oPreviousNode.InsertAfterSelf(new DFON.Text() { Text = arrDataRows[iRow], Space = DF.SpaceProcessingModeValues.Preserve });
                }
                // If the start and end nodes were the same then insert the suffix text.
                if (token.IsSameStartAndEndNode())
                {
                    oPreviousNode.InsertAfterSelf(new DFON.Text() { Text = sSuffix, Space = DF.SpaceProcessingModeValues.Preserve });
                }
            }
        }

        /// <summary>
        /// Gets a new AltChunk to hold RTF content.
        /// http://stackoverflow.com/questions/14121915/openxml-2-sdk-shows-rtf-content-like-plain-text
        /// </summary>
        /// <param name="xmlPart">The OpenXML document part the AltChunk shall be created in.</param>
        /// <param name="rtfContent">The RTF content to add to the AltChunk.</param>
        /// <returns>An AltChunk to be placed into the document.</returns>
        private DFON.AltChunk GetNewRtfAltChunk(DFOP.OpenXmlPart xmlPart, string rtfContent)
        {
            // Get an ID for a new AltChunk.
            m_nAltChunkId++;
            // One counter serves all parts and both RTF and document chunks, so relationship IDs
            // never repeat within a builder.
            var sAltChunkId = "AltChunkId_" + m_nAltChunkId.ToString();

            // Create a AlernativeFormatImportPart.
            DFOP.AlternativeFormatImportPart objChunkPart;
            if (xmlPart is DFOP.MainDocumentPart)
            {
                objChunkPart = ((DFOP.MainDocumentPart)xmlPart).AddAlternativeFormatImportPart(DFOP.AlternativeFormatImportPartType.Rtf, sAltChunkId);
            }
            else if (xmlPart is DFOP.HeaderPart)
            {
                objChunkPart = ((DFOP.HeaderPart)xmlPart).AddAlternativeFormatImportPart(DFOP.AlternativeFormatImportPartType.Rtf, sAltChunkId);
            }
            else if (xmlPart is DFOP.FooterPart)
            {
                objChunkPart = ((DFOP.FooterPart)xmlPart).AddAlternativeFormatImportPart(DFOP.AlternativeFormatImportPartType.Rtf, sAltChunkId);
            }
            else
            {
                throw new Exception("Unknown document part.");
            }

            // Feed the rt data into the AlernativeFormatImportPart.
            using (var objMemoryStream = new MemoryStream())
            {
                using (var objStreamWriter = new StreamWriter(objMemoryStream))
                {
                    // The content is trimmed before being stored. The writer is flushed and the
                    // stream rewound so FeedData reads from the beginning.
                    objStreamWriter.Write(rtfContent.Trim());
                    objStreamWriter.Flush();
                    objMemoryStream.Position = 0;
                    objChunkPart.FeedData(objMemoryStream);
                }
            }

            // The returned element refers to the new part by the same ID, so the two must stay
            // paired.
            return new DFON.AltChunk() { Id = sAltChunkId }; 
        }

        /// <summary>
        /// Gets a new AltChunk to represent a Word document in the destination Word.
        /// </summary>
        /// <param name="xmlPart">The OpenXML document part the AltChunk shall be created in.</param>
        /// <param name="documentPath">The path to the source OpenXML document.</param>
        /// <returns>An AltChunk to be placed into the document.</returns>
        private DFON.AltChunk GetNewWordAltChunk(DFOP.OpenXmlPart xmlPart, string documentPath)
        {
            // Get an ID for a new AltChunk.
            m_nAltChunkId++;
            var sAltChunkId = "AltChunkId_" + m_nAltChunkId.ToString();

            // Any failure, including a missing file or a part that cannot be added, becomes a
            // missing-file warning and a null result. Callers then skip the file.
            DFON.AltChunk objAltChunk = null;
            try
            {
                // Create a AlernativeFormatImportPart.
                DFOP.AlternativeFormatImportPart objChunkPart;
                if (xmlPart is DFOP.MainDocumentPart)
                {
                    objChunkPart = ((DFOP.MainDocumentPart)xmlPart).AddAlternativeFormatImportPart(DFOP.AlternativeFormatImportPartType.WordprocessingML, sAltChunkId);
                }
                else if (xmlPart is DFOP.HeaderPart)
                {
                    objChunkPart = ((DFOP.HeaderPart)xmlPart).AddAlternativeFormatImportPart(DFOP.AlternativeFormatImportPartType.WordprocessingML, sAltChunkId);
                }
                else if (xmlPart is DFOP.FooterPart)
                {
                    objChunkPart = ((DFOP.FooterPart)xmlPart).AddAlternativeFormatImportPart(DFOP.AlternativeFormatImportPartType.WordprocessingML, sAltChunkId);
                }
                else
                {
                    throw new Exception("Unknown document part.");
                }

                // Feed the data from the document file into the AlernativeFormatImportPart.
                using (var objStream = new FileStream(documentPath, FileMode.Open))
                {
                    objChunkPart.FeedData(objStream);
                }

                objAltChunk = new DFON.AltChunk() { Id = sAltChunkId };
            }
            catch (Exception)
            {
                m_lstResults.Add(new Result() { Code = Convert.ToInt32(EResultCodes.WarningMissingFile), Message = Resources.WarningMissingFile.Replace("{file}", documentPath), Type = ResultType.Warning }); 
                return null;
            }
            return objAltChunk;
        }

        /// <summary>
        /// Gets a new image part element that can be included in a document.
        /// </summary>
        /// <param name="xmlPart">The OpenXML document part the image shall be created in.</param>
        /// <param name="imagePath">The path to the image file on disk.</param>
        /// <returns>An image part object containing the image file and corresponding image properties.</returns>
        private ImageInfo GetNewImagePartInfo(DFOP.OpenXmlPart xmlPart, string imagePath)
        {
            // Determine the image type.
            ImageInfo objImageInfo = null;
            // Extensions not listed below keep the JPEG part type.
            DFOP.ImagePartType type = DFOP.ImagePartType.Jpeg;
            if (imagePath.ToLower().EndsWith(".bmp"))
            {
                type = DFOP.ImagePartType.Bmp;
            }
            else if (imagePath.ToLower().EndsWith(".emf"))
            {
                type = DFOP.ImagePartType.Emf;
            }
            else if (imagePath.ToLower().EndsWith(".gif"))
            {
                type = DFOP.ImagePartType.Gif;
            }
            else if (imagePath.ToLower().EndsWith(".ico"))
            {
                type = DFOP.ImagePartType.Icon;
            }
            else if (imagePath.ToLower().EndsWith(".jpg") || imagePath.ToLower().EndsWith(".jpeg"))
            {
                type = DFOP.ImagePartType.Jpeg;
            }
            else if (imagePath.ToLower().EndsWith(".pcx"))
            {
                type = DFOP.ImagePartType.Pcx;
            }
            else if (imagePath.ToLower().EndsWith(".png"))
            {
                type = DFOP.ImagePartType.Png;
            }
            else if (imagePath.ToLower().EndsWith(".tiff"))
            {
                type = DFOP.ImagePartType.Tiff;
            }
            else if (imagePath.ToLower().EndsWith(".wmf"))
            {
                type = DFOP.ImagePartType.Wmf;
            }

            // Add an image part of the correct type.
            DFOP.ImagePart objImagePart;
            if (xmlPart is DFOP.MainDocumentPart)
            {
                objImagePart = ((DFOP.MainDocumentPart)xmlPart).AddImagePart(type);
            }
            else if (xmlPart is DFOP.HeaderPart)
            {
                objImagePart = ((DFOP.HeaderPart)xmlPart).AddImagePart(type);
            }
            else if (xmlPart is DFOP.FooterPart)
            {
                objImagePart = ((DFOP.FooterPart)xmlPart).AddImagePart(type);
            }
            else
            {
                throw new Exception("Unknown document part.");
            }

            // Feed the image data in to the image part.
            try
            {
                using (var fsImage = new FileStream(imagePath, FileMode.Open))
                {
                    objImagePart.FeedData(fsImage);
                }

                // Get the image height and width.
                using (var img = new System.Drawing.Bitmap(imagePath))
                {
                    // Width and height are in pixels from the bitmap. They are converted to EMUs
                    // when the drawing is built.
                    objImageInfo = new ImageInfo() { ImagePartId = xmlPart.GetIdOfPart(objImagePart), Width = img.Width, Height = img.Height };
                }
            }
            catch (Exception)
            {
                // An unreadable file or a format the bitmap cannot load gives a warning and null.
                // The token is then left unreplaced.
                m_lstResults.Add(new Result() { Code = Convert.ToInt32(EResultCodes.WarningMissingImage), Message = Resources.WarningMissingImage.Replace("{image}", imagePath), Type = ResultType.Warning });
                return null;
            }
            return objImageInfo;
        }

        /// <summary>
        /// Creates a new placeholder image object.
        /// http://www.codeproject.com/Tips/469888/Add-images-next-to-text-in-Word-with-OpenXML
        /// </summary>
        /// <param name="imageInfo">The image information to use.</param>
        /// <param name="inline">True if the image is to be placed inline with the text.</param>
        /// <returns>Drawing element containing the image data.</returns>
        private DF.Wordprocessing.Drawing GetNewDrawing(ImageInfo imageInfo, bool inline)
        {
            // Calculate the image sizes.
            var imageWidthEMU = (int)(imageInfo.Width * 9525);
            // Both sizes convert pixels to EMUs at 9525 EMU per pixel, which is 914400 EMU per
            // inch divided by 96 pixels per inch. For example, a 200 × 150 pixel bitmap becomes
            // 1,905,000 × 1,428,750 EMU.
            var imageHeightEMU = (int)(imageInfo.Height * 9525);
            var docPropsName = "";

            var objDrawing = new DFON.Drawing();
            // The extent and the shape transform must carry the same size, or the picture is
            // scaled.
            var objExtent = new DFODWP.Extent() { Cx = imageWidthEMU, Cy = imageHeightEMU };
            var objDocProperties = new DFODWP.DocProperties() { Id = (DF.UInt32Value)1U, Name = docPropsName };
            var objGraphic = new DFOD.Graphic(
                    new DFOD.GraphicData(
                        new DFODP.Picture(
                            new DFODP.NonVisualPictureProperties(
                                new DFODP.NonVisualDrawingProperties()
                                {
                                    Id = (DF.UInt32Value)2U,
                                    Name = docPropsName
                                },
                                new DFODP.NonVisualPictureDrawingProperties()
                            ),
                            new DFODP.BlipFill(
                                new DFOD.Blip() { Embed = imageInfo.ImagePartId },
                                new DFOD.Stretch(new DFOD.FillRectangle())
                            ),
                            new DFODP.ShapeProperties(
                                new DFOD.Transform2D(
                                    new DFOD.Offset() { X = 0, Y = 0 },
                                    new DFOD.Extents() { Cx = imageWidthEMU, Cy = imageHeightEMU }
                                ),
                                new DFOD.PresetGeometry(new DFOD.AdjustValueList()) { Preset = DFOD.ShapeTypeValues.Rectangle }
                            )
                        )
                    )
                    { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }
                );

            // Create the part to be returned depending on wether the drawing is inline or not.
            if (inline)
            {
                // Inline with the text.
                var objInline = new DF.Drawing.Wordprocessing.Inline(
                        objExtent,
                        objDocProperties,
                        objGraphic
                    )
                { DistanceFromTop = (DF.UInt32Value)0U, DistanceFromBottom = (DF.UInt32Value)0U, DistanceFromLeft = (DF.UInt32Value)0U, DistanceFromRight = (DF.UInt32Value)0U };
                objDrawing.Append(objInline);
            }
            else
            {
                // Placed alone in the document.
                var objAnchor = new DF.Drawing.Wordprocessing.Anchor(
                        new DF.Drawing.Wordprocessing.SimplePosition()
                        {
                            X = 0L,
                            Y = 0L
                        },
                        new DF.Drawing.Wordprocessing.HorizontalPosition(new DF.Drawing.Wordprocessing.PositionOffset("0")) { RelativeFrom = DF.Drawing.Wordprocessing.HorizontalRelativePositionValues.Character },
                        new DF.Drawing.Wordprocessing.VerticalPosition(new DF.Drawing.Wordprocessing.PositionOffset("0")) { RelativeFrom = DF.Drawing.Wordprocessing.VerticalRelativePositionValues.Paragraph },
                        objExtent,
                        new DF.Drawing.Wordprocessing.WrapTopBottom(),
                        objDocProperties,
                        objGraphic
                    )
                { DistanceFromTop = (DF.UInt32Value)0U, DistanceFromBottom = (DF.UInt32Value)0U, DistanceFromLeft = (DF.UInt32Value)0U, DistanceFromRight = (DF.UInt32Value)0U, SimplePos = false, RelativeHeight = (DF.UInt32Value)0U, BehindDoc = false, Locked = false, LayoutInCell = true, AllowOverlap = true };
                objDrawing.Append(objAnchor);
            }
            return objDrawing;
        }
        #endregion
    }
}
