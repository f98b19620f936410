using System;
using System.Drawing;
using System.Collections.Generic;

namespace DalreRel.Tools.PDF
{
    /// <summary>
    /// Class that provides COM interface to VB6 for adding 2 Pdf files into one.
    /// </summary>
    public class ConcatVO
    {
        #region implementation COM interface
        /// <summary>
        /// Create a concat object
        /// </summary>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>Handle of the concat# object</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"-1" - no free resource</description></item>
        /// </list>
        /// </returns>
        public string[] Create()
        {
            // Slot 0 carries the handle or "-1", slot 1 the exception text or an empty string;
            // every COM method here uses this two-slot shape.
            string[] aReturnValue = new string[2];
            try
            {
                // The handle is incremented before Add, so if Add throws, that number is skipped.
                // Handles start at 0 and are never reused after Destroy.
                dictConcatObjs.Add(++nHandle, new Concat());
            }
            catch (Exception ex)
            {
                // Failure is reported as "-1" here, unlike the "0" used by the other methods of
                // this class.
                aReturnValue[0] = "-1";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            // nHandle is static and shared by all ConcatVO instances, so the handle stays valid
            // across instances.
            aReturnValue[0] = nHandle.ToString();
            aReturnValue[1] = "";
            return aReturnValue;
        } // Create()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Detroy a concat object
        /// </summary>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" the object was deleted</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the object handle was wrong OR problem with deleting data</description></item>
        /// </list>
        /// </returns>
        public string[] Destroy(int in_hConcat)
        {
            string[] aReturnValue = new string[2];
            try
            {
                // The indexer throws KeyNotFoundException for a handle that is not in the
                // dictionary. An unknown handle therefore lands in the catch below with "0" and
                // the exception text, not in this branch.
                if (dictConcatObjs[in_hConcat] == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // This only drops the dictionary entry. Nothing here calls Close on the Concat
                // object.
                dictConcatObjs.Remove(in_hConcat);
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            // "1" is returned only when the entry existed and was removed.
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // Destroy()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Open the destination (storage for concat pdf) pdf file
        /// </summary>
        /// <param name="in_hConcat">Convertor object handle</param>
        /// <param name="in_strFileDest">name of the image file</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the concat object handle was wrong OR the dest file is not writable</description></item>
        /// </list>
        /// </returns>
        public string[] Open(int in_hConcat, string in_strFileDest)
        {
            string[] aReturnValue = new string[2];
            try
            {
                // An unknown handle throws KeyNotFoundException here and is reported as "0" by the
                // catch. Every method below looks up its handle the same way.
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // All file work happens in Concat.Open. Any exception from it, such as an
                // unwritable destination, is returned as "0" plus the exception text.
                objConcat.Open(in_strFileDest);
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // Open()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Sets a viewer preferences
        /// </summary>
        /// <param name="in_hConcat">Concat object handle</param>
        /// <param name="in_nViewerPreferences">viewer preferences</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the concat object handle was wrong</description></item>
        /// </list>
        /// </returns>
        public string[] SetViewerPreferences(int in_hConcat, int in_nViewerPreferences)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // The integer is passed through unchanged. No range is checked at this layer.
                objConcat.SetViewerPreferences(in_nViewerPreferences);
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // SetViewerPreferences()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Add attachment into the dest pdf file
        /// </summary>
        /// <param name="in_hConcat">Convertor object handle</param>
        /// <param name="in_strFilename">Attachment file name.</param>
        /// <param name="in_strDescription">Description of attachment file.</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the concat object handle was wrong OR problem with attaching attachments</description></item>
        /// </list>
        /// </returns>
        public string[] AddFileAttachment(int in_hConcat, string in_strFilename, string in_strDescription)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // The overload without a display name is used here. AddFileAttachmentEx below
                // passes a third argument.
                objConcat.AddFileAttachment(in_strFilename, in_strDescription);
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // AddFileAttachment()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Add attachment into the dest pdf file
        /// </summary>
        /// <param name="in_hConcat">Convertor object handle</param>
        /// <param name="in_strFilename">Attachment file name.</param>
        /// <param name="in_strDescription">Description of attachment file.</param>
        /// <param name="in_strFileDisplay">Pdf file name</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the concat object handle was wrong OR problem with attaching attachments</description></item>
        /// </list>
        /// </returns>
        public string[] AddFileAttachmentEx(int in_hConcat, string in_strFilename, string in_strDescription, string in_strFileDisplay)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // The display name is the only difference from AddFileAttachment.
                objConcat.AddFileAttachment(in_strFilename, in_strDescription, in_strFileDisplay);
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // AddFileAttachmentEx()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Close the PDF convertor
        /// </summary>
        /// <param name="in_hConcat">Convertor object handle</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the concat object handle was wrong</description></item>
        /// </list>
        /// </returns>
        public string[] Close(int in_hConcat)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // Close is called only for a known handle. The entry stays in the dictionary until
                // Destroy is called.
                objConcat.Close();
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // Close()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Add new page(s) into the dest PDF file
        /// </summary>
        /// <param name="in_hConcat">concat object handle</param>
        /// <param name="in_strFilesSrc">Files separated by semicolon</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the convertor object handle was wrong not known file type (unsupported csv) OR the file does not exist OR wrongly defined page area</description></item>
        /// </list>
        /// </returns>
        public string[] AddFiles(int in_hConcat, string in_strFilesSrc)
        {
            string[] aReturnValue = new string[2];
            // This runs outside the try. Split keeps empty entries, so "a.pdf;;b.pdf" or a
            // trailing ';' passes empty strings to Concat.AddFiles.
            string[] aFilesSrc = in_strFilesSrc.Split(';');
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // The whole list is handed over in one call. A failure in any file fails the call
                // as a whole.
                objConcat.AddFiles(aFilesSrc);
            }
            catch (NullReferenceException)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = "The PDF might be corrupt, pls save the PDF in Acrobat Reader and try again.";
                return aReturnValue;
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // AddFiles()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Begin of bookmark's section. 
        /// </summary>
        /// <param name="in_hConcat">concat object handle</param>
        /// <param name="in_strSection">secton name</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the convertor object handle was wrong OR the file does not exist</description></item>
        /// </list>
        /// </returns>
        public string[] BeginSection(int in_hConcat, string in_strSection)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // Sections nest. Each BeginSection should be matched by an EndSection so later
                // bookmarks attach at the intended level.
                objConcat.BeginSection(in_strSection);
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // BeginSection()
        #endregion

        #region implementation COM interface
        /// <summary>
        /// End of bookmark's section. 
        /// </summary>
        /// <param name="in_hConcat">concat object handle</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the convertor object handle was wrong OR the file does not exist</description></item>
        /// </list>
        /// </returns>
        public string[] EndSection(int in_hConcat)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // Ending a section at the top level leaves the nesting unchanged (see
                // BookMarks.EndSection).
                objConcat.EndSection();
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // EndSection()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Action for current bookmark
        /// </summary>
        /// <param name="in_strAction">the XML strings, like:  &lt;Title Action="URI" NewWindow="1" File="filename" URI="URI-filename" Page="2"&gt;Title text&lt;/Title&gt;</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" the convertor object handle was wrong OR the file does not exist</description></item>
        /// </list>
        /// </returns>
        public string[] AddBookmarkAction(int in_hConcat, string in_strAction)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // The string must be a single XML element named Title. Malformed XML throws and is
                // returned as "0".
                objConcat.AddBookmarkAction(in_strAction);
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        } // AddBookmarkAction()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Add text stamp to concated document. Text stamp will be repeated over all pages.
        /// </summary>
        /// <param name="in_hConcat">Concat object handle</param>
        /// <param name="in_strId">Id for this page number updation. It's used in removeTextStamp() for delete this updation.</param>
        /// <param name="in_strText">Text to display.</param>
        /// <param name="in_strFont">Font name (Arial, Courier, Times New Roman).</param>
        /// <param name="in_nSize">Font size.</param>
        /// <param name="in_strStyle">Font style. One or more of NORMAL, BOLD, ITALIC, UNDERLINE or STRIKETHRU (combine by | = OR).</param>
        /// <param name="in_strAlign">Align value. One or more of LEFT, CENTER or RIGHT (combine by | = OR).</param>
        /// <param name="in_strColor">Text color, HTML format</param>
        /// <param name="in_nLeading"></param>
        /// <param name="in_nX">Horizontal available space to display text in page.</param>
        /// <param name="in_nY">Vertical available space to display text in page.</param>
        /// <param name="in_nWidth">Relative width for display text.</param>
        /// <param name="in_nHeight">Relative height for display text.</param>
        /// <param name="in_strOrigin">Coordinates origin .One of TOPLEFT, TOPRIGHT, BOTTOMRIGHT, BOTTOMLEFT.</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"Updation id" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"-1" error</description></item>
        /// </list>
        /// </returns>
        public string[] AddTextStamp(int in_hConcat, string in_strId, string in_strText, string in_strFont, float in_nSize, string in_strStyle, string in_strAlign, string in_strColor, float in_nLeading, float in_nX, float in_nY, float in_nWidth, float in_nHeight, string in_strOrigin)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    // An unknown handle that reaches this branch returns "0", but exceptions
                    // return "-1". Callers should treat any non-positive value as failure only
                    // after checking the message slot.
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // String options (style, align, colour, origin) are parsed leniently by TextStamp.
                // Unrecognised values fall back to defaults instead of failing.
                int nRet = objConcat.AddTextStamp(in_strId,
                                                  in_strText,
                                                  in_strFont,
                                                  in_nSize,
                                                  in_strStyle,
                                                  in_strAlign,
                                                  in_strColor,
                                                  in_nLeading,
                                                  in_nX,
                                                  in_nY,
                                                  in_nWidth,
                                                  in_nHeight,
                                                  in_strOrigin);
                // On success, slot 0 holds the integer returned by Concat.AddTextStamp, not "1".
                aReturnValue[0] = nRet.ToString();
                aReturnValue[1] = "";
                return aReturnValue;
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "-1";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
        } // AddTextStamp()
        #endregion

        #region implementation COM interface
        /// <summary>
        /// Add text stamp to concated document. Text stamp will be repeated over all pages.
        /// </summary>
        /// <param name="in_hConcat">Concat object handle</param>
        /// <param name="in_strId">Id for this page number updation. It's used in removeTextStamp() for delete this updation.</param>
        /// <param name="in_strText">Text to display.</param>
        /// <param name="in_strFont">Font name (Arial, Courier, Times New Roman).</param>
        /// <param name="in_nSize">Font size.</param>
        /// <param name="in_strStyle">Font style. One or more of NORMAL, BOLD, ITALIC, UNDERLINE or STRIKETHRU (combine by | = OR).</param>
        /// <param name="in_strAlign">Align value. One or more of LEFT, CENTER or RIGHT (combine by | = OR).</param>
        /// <param name="in_strColor">Text color, HTML format</param>
        /// <param name="in_nLeading"></param>
        /// <param name="in_nX">Horizontal available space to display text in page.</param>
        /// <param name="in_nY">Vertical available space to display text in page.</param>
        /// <param name="in_nWidth">Relative width for display text.</param>
        /// <param name="in_nHeight">Relative height for display text.</param>
        /// <param name="in_strOrigin">Coordinates origin .One of TOPLEFT, TOPRIGHT, BOTTOMRIGHT, BOTTOMLEFT.</param>
        /// <param name="in_strRotation">Rotation angle .One of PORTRAIT, SEASCAPE, INVERTEDPORTRAIT, LANDSCAPE.</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"Updation id" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"-1" error</description></item>
        /// </list>
        /// </returns>
        public string[] AddTextStampWithRotation(int in_hConcat, string in_strId, string in_strText, string in_strFont, float in_nSize, string in_strStyle, string in_strAlign, string in_strColor, float in_nLeading, float in_nX, float in_nY, float in_nWidth, float in_nHeight, string in_strOrigin, string in_strRotation)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // This is the same as AddTextStamp plus a rotation name. An unrecognised rotation
                // falls back to PORTRAIT.
                int nRet = objConcat.AddTextStampWithRotation(in_strId,
                                                  in_strText,
                                                  in_strFont,
                                                  in_nSize,
                                                  in_strStyle,
                                                  in_strAlign,
                                                  in_strColor,
                                                  in_nLeading,
                                                  in_nX,
                                                  in_nY,
                                                  in_nWidth,
                                                  in_nHeight,
                                                  in_strOrigin,
                                                  in_strRotation);
                aReturnValue[0] = nRet.ToString();
                aReturnValue[1] = "";
                return aReturnValue;
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "-1";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
        } // AddTextStampWithRotation()
        #endregion

        #region implementation COM interface
        /// <summary>
        /// Remove text stamp from concated document. 
        /// </summary>
        /// <param name="in_hConcat">Concat object handle</param>
        /// <param name="in_strId">Id for this text stamp updation.</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"1" on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"0" error</description></item>
        /// </list>
        /// </returns>
        public string[] RemoveTextStamp(int in_hConcat, string in_strId)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }
                // "1" is returned whenever Concat.RemoveTextStamp does not throw, whether or not a
                // stamp with that id existed.
                objConcat.RemoveTextStamp(in_strId);
                aReturnValue[0] = "1";
                aReturnValue[1] = "";
                return aReturnValue;
            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
        } // RemoveTextStamp()
        #endregion

        #region implementation COM interface
        /// <summary>
        /// Print Pdf-file
        /// </summary>
        /// <param name="in_hConcat">Conversion object handle.</param>
        /// <param name="printer">Printer name.</param>
        /// <param name="docPath">Pdf-file path</param>
        /// <param name="pages">Pdf-file page range.</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"value 1","message"</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"value 0","error message"</description></item>
        /// </list>
        /// </returns>
        public string[] Print(int in_hConcat, string printer, string docPath, string pages)
        {
            string[] aReturnValue = new string[2];
            try
            {
                Concat objConcat = dictConcatObjs[in_hConcat];
                if (objConcat == null)
                {
                    aReturnValue[0] = "0";
                    aReturnValue[1] = "Unknown handle " + in_hConcat.ToString();
                    return aReturnValue;
                }

                // This prints the file at docPath, not necessarily the document this handle is
                // building. The handle must still be known.
                objConcat.Print(printer, docPath, pages);

            }
            catch (Exception ex)
            {
                aReturnValue[0] = "0";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
            aReturnValue[0] = "1";
            aReturnValue[1] = "";
            return aReturnValue;
        }// Print()
        #endregion
        /// <summary>
        /// Static int to store the handle to the ConcatObjs
        /// </summary>
        protected static int nHandle = -1;
        /// <summary>
        /// Dictionary to store the ConcatObjs
        /// </summary>
        protected static Dictionary<int, Concat> dictConcatObjs = new Dictionary<int, Concat>();
    }
}
