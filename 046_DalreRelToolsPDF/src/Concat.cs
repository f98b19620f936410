using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;

namespace DalreRel.Tools.PDF
{
    /// This class combines various PDF or image files or files with a pdf header into a single PDF.
    /// It mainly uses the PDF-XChange library to accomplish this.
    /// 
    /// Steps to combine the files are as follows:
    /// 
    /// 1) Open the destination file
    /// 2) Add textual data
    /// 2) Call AddFiles to add files that need to be combined
    /// 3) Call Close to finish the output file.
    public class Concat
    {
        // The destination document
        private SX.NET.PDF.IDocument document;

        // the total number of pages added already
        private Int32 nPage;

        // the destination file name
        private String strFileDest;

        // Stores the list of TextStamps added
        private List<TextStamp> TextStamps;

        // Stores the list of bookmarks added
        private BookMarks bookMarks;

        public SX.NET.IApplication application;

        public SX.NET.IAppFactory appFactory;

        //*******************************************************************************************/
        //
        // purpose: Initialize the "Application" and "Application Factory" of the PDF-X-Change lib
        //
        /// Initializes the variables to interface with the PDF-X-Change library
        public void Init()
        {
            // The library is loaded and authorized only once; later calls reuse the same
            // application and factory.
            if (appFactory == null || application == null)
            {
                application = SX.NET.PDFXpansionSDK.EntryPointEx(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\draderex.Solution AG\\XPansion\\pdf-xpansion-windesktop-x86.dll");
                application.Authorize("<license-key>", "");
                appFactory = application.Factory;
            }
        }//Method: Init
        //-------------------------------------------------------------------------------------------//




        //*******************************************************************************************/
        //
        // purpose: Open the file for writing
        //
        /// Opens the destination file for writing.
        /// 
        /// Note : After opening a file has to be explicitly closed after it is written.
        /// 
        /// The destination file
        public void Open(String in_strFileDest)
        {
            // Init runs first because the factory creates the destination document.
            Init();
            strFileDest = in_strFileDest;
            document = appFactory.CreatePDFDocument();
            // Bookmarks and text stamps are reset on every Open so nothing carries over from a
            // previous output file.
            bookMarks = new BookMarks();
            TextStamps = new List<TextStamp>();
        }//Method: Open
        //-------------------------------------------------------------------------------------------//

        ///purpose prints an file from filesystem
        /// 
        /// printer: name of the printer as shown in the system
        /// docPath: the local path of the file that is going to be printed
        /// pages: which pages are going to be printed ex "1,2,3" to print only this pages or "2" or "3-4"
        public void Print(string printer, string docPath, string pages)
        {
            Init();
            SX.NET.PDF.IDocument doc = appFactory.CreatePDFDocument();
            // Nothing is printed when the printer name or document path is null or empty.
            if (!String.IsNullOrEmpty(printer) && !string.IsNullOrEmpty(docPath))
            {
                doc.OpenFile(docPath, 100000);
                SX.NET.IPrintProvider printProvider = doc.GetPrintProvider(Path.GetFileName(docPath), printer);
                // Without a page range the print provider's default page set is used.
                if (!String.IsNullOrEmpty(pages))
                {
                    printProvider.PageSet = SX.NET.print_page_set.SX_PRINT_PAGESET_PAGERANGE;
                    printProvider.PageRange = pages;
                }
                printProvider.StartPrint();
            }
        }
        /// <summary>
        /// Returns whole millimetres, e.g. 72 pixels at 72 dpi gives 25.
        /// </summary>
        public int pixelToMilimeter(double pixel, double dpi)
        {
            pixel = pixel * 10;
            return (int)(pixel / dpi * 2.54);
        }

        /// <summary>
        /// Input is in millimetres and the result is in PDF points of 1/72 inch, cut
        /// down to a whole number.
        /// </summary>
        private int millimeterToPixel(double millimeter)
        {
            millimeter = millimeter / 10;
            return (int)((millimeter * 72) / 2.54);
        }

        /// <summary>
        /// Rotation is expected as exactly 0, 90, 180 or 270; any other value leaves x and y
        /// unchanged.
        /// </summary>
        private void CalculateRightXandY(ref int x, ref int y, int rotation)
        {
            int xAux = x;
            int yAux = y;

            if (rotation == 90)
            {
                x = yAux * -1;
                y = xAux;
            }
            if (rotation == 180)
            {
                x = xAux * -1;
                y = yAux * -1;
            }
            if (rotation == 270)
            {
                x = yAux;
                y = xAux * -1;
            }
        }

        private TextStamp.Origin GetRightOrigin(TextStamp.Origin origin, int rotation)
        {
            TextStamp.Origin returnOrigin = origin;
            // Origin value 0 is treated as the top-left corner; every origin and rotation pair not
            // listed keeps its origin, so a rotation of 0 leaves it unchanged.
            if ((int)origin == 0 && rotation % 360 == 90)
            {
                returnOrigin = TextStamp.Origin.BOTTOMLEFT;
            }
            else if ((int)origin == 0 && rotation % 360 == 180)
            {
                returnOrigin = TextStamp.Origin.BOTTOMRIGHT;
            }
            else if ((int)origin == 0 && rotation % 360 == 270)
            {
                returnOrigin = TextStamp.Origin.TOPRIGHT;
            }
            else if (origin == TextStamp.Origin.BOTTOMLEFT && rotation % 360 == 90)
            {
                returnOrigin = TextStamp.Origin.BOTTOMRIGHT;
            }
            else if (origin == TextStamp.Origin.BOTTOMLEFT && rotation % 360 == 180)
            {
                returnOrigin = TextStamp.Origin.TOPRIGHT;
            }
            else if (origin == TextStamp.Origin.BOTTOMLEFT && rotation % 360 == 270)
            {
                returnOrigin = TextStamp.Origin.TOPLEFT;
            }
            else if (origin == TextStamp.Origin.BOTTOMRIGHT && rotation % 360 == 90)
            {
                returnOrigin = TextStamp.Origin.TOPRIGHT;
            }
            else if (origin == TextStamp.Origin.BOTTOMRIGHT && rotation % 360 == 180)
            {
                returnOrigin = TextStamp.Origin.TOPLEFT;
            }
            else if (origin == TextStamp.Origin.BOTTOMRIGHT && rotation % 360 == 270)
            {
                returnOrigin = TextStamp.Origin.BOTTOMLEFT;
            }
            else if (origin == TextStamp.Origin.TOPRIGHT && rotation % 360 == 90)
            {
                returnOrigin = TextStamp.Origin.TOPLEFT;
            }
            else if (origin == TextStamp.Origin.TOPRIGHT && rotation % 360 == 180)
            {
                returnOrigin = TextStamp.Origin.BOTTOMLEFT;
            }
            else if (origin == TextStamp.Origin.TOPRIGHT && rotation % 360 == 270)
            {
                returnOrigin = TextStamp.Origin.BOTTOMRIGHT;
            }
            return returnOrigin;
        }
        //*******************************************************************************************/
        //
        // purpose: closes the saved document
        //
        /// Finishes writing to the destination document
        public void Close()
        {
            // Outlines are written before saving so bookmarks gathered during AddFiles and
            // BeginSection reach the output file.
            bookMarks.ToOutlines(document);

            // Stamps are drawn only here, after every file has been combined, so each page is
            // stamped once and gets its final page number.
            for (int i = 1; i <= document.Pages.Count; i++)
            {
                SX.NET.PDF.IPage pdfPage = document.Pages.Item((uint)i - 1);

                for (int j = 0; j < TextStamps.Count; j++)
                {
                    TextStamp ts = TextStamps[j];
                    string strText = ts.strText;
                    // A stamp applies from its start page up to, but not including, its end page;
                    // an end page of 0 means it is still active and runs to the last page.
                    if (!String.IsNullOrEmpty(strText) &&
                        i >= ts.nStartPage &&
                        (ts.nEndPage == 0 || i < ts.nEndPage))
                    {
                        //*** Preparing text
                        strText = strText.Replace("%PDF.PAGENO%", i.ToString());
                        // The page count is read when the document is closed, so %PDF.PAGES% is
                        // the final total even for stamps added before later files.
                        strText = strText.Replace("%PDF.PAGES%", document.Pages.Count.ToString());

                        //*** Setting parameter
                        int width = millimeterToPixel(ts.nWidth);
                        int height = millimeterToPixel(ts.nHeight);
                        // Stamp size and offsets are taken in millimetres and converted to PDF
                        // points at 72 per inch, e.g. 25.4 mm is 72 points.
                        int x = millimeterToPixel(ts.nX);
                        int y = millimeterToPixel(ts.nY);
                        // The stamp's own rotation is added to the page rotation so the text keeps
                        // its intended direction on rotated pages, e.g. a stamp of 90 on a page of
                        // 270 gives 0.
                        double rotation = ((int)ts.rotation + (int)pdfPage.Rotation) % 360;
                        // The x and y offsets are turned with the page rotation so they still
                        // measure from the visible edges of a rotated page; only 90, 180 and 270
                        // change them.
                        CalculateRightXandY(ref x, ref y, (int)pdfPage.Rotation);

                        SX.NET.XHTML.ITextBox textBox = appFactory.CreateTextBox();
                        SX.NET.XHTML.IRichText richtText = textBox.Content;
                        SX.NET.XHTML.IRichTextStyle style = richtText.GetDefaultStyle();

                        style.Color = new SX.NET.sx_color_i_rgba(ts.color.R, ts.color.G, ts.color.B, ts.color.A);
                        style.FontFamily = ts.strFont;
                        style.Italic = (ts.style).HasFlag(TextStamp.Style.ITALIC);

                        if (ts.style.HasFlag(TextStamp.Style.BOLD))
                        {
                            style.Weight = 700;
                        }
                        style.Strikeout = (ts.style).HasFlag(TextStamp.Style.STRIKETHRU);
                        style.Underline = (ts.style).HasFlag(TextStamp.Style.UNDERLINE);
                        style.FontSize = ts.nSize;

                        switch (ts.align)
                        {
                            case TextStamp.Align.CENTER:
                                style.Alignment = SX.NET.XHTML.text_alignment.SX_XHTML_TA_CENTER;
                                break;
                            case TextStamp.Align.RIGHT:
                                style.Alignment = SX.NET.XHTML.text_alignment.SX_XHTML_TA_RIGHT;
                                break;
                            case TextStamp.Align.LEFT:
                                style.Alignment = SX.NET.XHTML.text_alignment.SX_XHTML_TA_LEFT;
                                break;
                            case TextStamp.Align.UNDEFINED:
                                style.Alignment = SX.NET.XHTML.text_alignment.SX_XHTML_TA_LEFT;
                                break;
                        }
                        richtText.InsertChars(0, strText, style);
                        //fiting text to textbox
                        SX.NET.PDF.ICompositeImage compositeImage = document.Resources.AddTextBox(textBox, width, height, true);

                        SX.NET.sx_matrix matrix = new SX.NET.sx_matrix();
                        pdfPage.CalcMatrix(ref matrix, 1, 0);


                        SX.NET.Graphics.IMatrix mat =appFactory.Matrix();
                        appFactory.Matrix().Identity(ref matrix);
                        mat.Rotate(ref matrix, rotation, true);

                        // After a quarter turn the box's width and height trade places, so the
                        // centering and edge offsets below must use the swapped values.
                        if (rotation == 90 || rotation == 270)
                        {
                            int aux = width;
                            width = height;
                            height = aux;
                        }
                        //center the text
                        matrix.dx = width / 2 - pdfPage.Width / 2;
                        matrix.dy = pdfPage.Height / 2 - height / 2;

                        //https://www.tracker-software.com/knowledge-base/pdf-studio/pdf-annotator/how-do-i-change-the-default-origin-for-the-steps-and-textbox-stamps
                        switch (GetRightOrigin(ts.originText, (int)pdfPage.Rotation))
                        {
                            case TextStamp.Origin.BOTTOMRIGHT:
                                matrix.dx = matrix.dx + pdfPage.Width - width - x;
                                matrix.dy = matrix.dy - pdfPage.Height + height + y;
                                break;
                            case TextStamp.Origin.TOPRIGHT:
                                matrix.dx = matrix.dx + pdfPage.Width - width - x;
                                matrix.dy = matrix.dy - y;
                                break;
                            case TextStamp.Origin.BOTTOMLEFT:
                                matrix.dx = matrix.dx + x;
                                matrix.dy = matrix.dy - pdfPage.Height + height + y;
                                break;
                            case TextStamp.Origin.TOPLEFT:
                                matrix.dx = matrix.dx + x;
                                matrix.dy = matrix.dy - y;
                                break;
                        }
                        pdfPage.InsertImage(compositeImage, matrix, false);
                    }
                }
            }

            // close the document
            document.SaveAsFile(strFileDest);
            document.Clear();
            document = null;
            // Clearing the page counter lets a later Open start bookmark and stamp page numbers
            // from the beginning again.
            nPage = 0;
        }//Method: Close
        //-------------------------------------------------------------------------------------------//




        //*******************************************************************************************/
        //
        // purpose: adds images or pdf documents to the output file
        //
        /// Adds the supplied files to the output file which was supplied earlier
        /// 
        /// Note : Files that are not PDFs are treated as images and added as pages of the output PDF.
        ///
        /// list of input files
        public void AddFiles(string[] in_astrFilesSrc)
        {
            Init();
            for (int i = 0; i < in_astrFilesSrc.Length; i++)
            {
                String strFileSrc = null;
                int anPos = -1;
                String strFileExtention = "";
                // This check is always true inside the loop.
                if (i < in_astrFilesSrc.Length)
                {
                    strFileSrc = in_astrFilesSrc[i];
                    anPos = strFileSrc.LastIndexOf('.');
                    // A dot at the very end, or no dot at all, leaves the extension empty, so the
                    // file is handled as an image.
                    if ((anPos >= 0) && (anPos + 1 < strFileSrc.Length))
                    {
                        strFileExtention = strFileSrc.Substring(anPos + 1).ToLower();
                    }
                }

                //*** make sure the file exist
                if (String.IsNullOrEmpty(strFileSrc) || !File.Exists(strFileSrc))
                {
                    continue;
                }

                //*** if this file is not a pdf, asume it is an image
                if ((strFileSrc != null && strFileExtention != "pdf"))
                {
                    using (SX.NET.IImageDocument doc = appFactory.CreateImageDocument())
                    {
                        try
                        {
                            SX.NET.Graphics.IBitmapData image = appFactory.CreateBitmapFromStream(appFactory.CreateReadStream(strFileSrc));
                            // An image with no DPI information is placed at 72 dpi, so one pixel
                            // becomes one PDF point.
                            doc.SetImage(image, (image.DPI == 0) ? 72 : (uint)image.DPI);
                            document.StartCombine(doc, (uint)(SX.NET.pdf_doc_flag.SX_PDF_AF_ALIGN | SX.NET.pdf_doc_flag.SX_PDF_AF_AUTO_BUILD_RESOURCES | SX.NET.pdf_doc_flag.SX_PDF_AF_AUTO_TRANSFER_ACTIONS | SX.NET.pdf_doc_flag.SX_PDF_AF_AUTO_CONVERT_INLINES | SX.NET.pdf_doc_flag.SX_PDF_AF_AUTO_BUILD_STRUCTURE_TAGS | SX.NET.pdf_doc_flag.SX_PDF_AF_AUTO_BUILD_ANNOTS));
                            // Pages are appended after the current last page, so files keep the
                            // order they are given in.
                            document.CombineAllPages((uint)document.Pages.Count, 1);
                            document.EndCombine();
                            // nPage follows the page count so later bookmark sections and actions
                            // point at the next page to be added.
                            nPage = (int)document.Pages.Count;
                        }
                        catch (SX.NET.Exception)
                        {
                        }
                    }//using result
                }//if not pdf
                //*** else try to open it as a pdf
                else if ((strFileSrc != null && strFileExtention == "pdf"))
                {
                    using (SX.NET.PDF.IDocument doc = appFactory.CreatePDFDocument())
                    {
                        // Taken before combining so the source's outlines can be moved by the
                        // number of pages already in the output.
                        int nFirstPageNumber = (int)document.Pages.Count;
                        doc.OpenFile(strFileSrc, 100000);

                        // Password-protected PDFs are skipped, including their attachments, pages
                        // and outlines.
                        if (doc.Properties.Security.Security != SX.NET.PDF.doc_security.pdsForcePasswordProtected)
                        {
                            //*** Append the attaached files into the destination file
                            for (int f = 0; f < doc.Files.Count; f++)
                            {
                                String namedAttachment = doc.Files.GetID((uint)f);
                                SX.NET.PDF.IFileRef fileRefSrc = doc.Files.Get(namedAttachment);
                                SX.NET.PDF.IFileRef fileRefDst = document.Files.Add(namedAttachment);
                                fileRefDst.Description = fileRefSrc.Description;
                                fileRefDst.FullName = fileRefSrc.FullName;
                                // Each attachment is copied through a memory stream so its data is
                                // carried into the output along with its description, name and
                                // MIME type.
                                SX.NET.ISequentialStream DestFileStream = appFactory.CreateSequentialStream();
                                fileRefSrc.GetData(DestFileStream);
                                fileRefDst.SetData(DestFileStream);
                                fileRefDst.MIMEType = fileRefSrc.MIMEType;
                            }

                            //*** Start combining the new file
                            document.StartCombine(doc, 61u);
                            document.CombineAllPages((uint)document.Pages.Count, 0x0FFFFFFF);
                            document.EndCombine();
                            nPage = (int)document.Pages.Count;

                            // extract ToC & remove temp. PDF
                            bookMarks.AddOutlinesToBookmark(doc.Outline, nFirstPageNumber);
                        }

                        // A .tmp file with the same name as the source is deleted once the source
                        // has been added.
                        strFileSrc = Path.ChangeExtension(strFileSrc, ".tmp");
                        if ((strFileSrc != null && File.Exists(strFileSrc)))
                        {
                            File.Delete(strFileSrc);
                        }
                    }//using result
                }//if pdf
            }//for each src doc
        }//Method: AddFiles
        //-------------------------------------------------------------------------------------------//




        //*******************************************************************************************/
        //
        // purpose: adds additional features on the pdf viewer
        //
        /// Sets the viewer preferences
        /// 
        /// Bit Mask of viewer preference flags
        public void SetViewerPreferences(Int32 in_nViewerPreferences)
        {
            //*** Set viewer preferences
            ViewerPreferencesComplete ccViewerPref = new ViewerPreferencesComplete(in_nViewerPreferences);
            ccViewerPref.SetDocumentOptions(document);
        }//Method: SetViewerPreferences


        public void AddFileAttachment(String in_strFilename, String in_strDescription)
        {
            AddFileAttachment(in_strFilename, in_strDescription, null);
        }//Method: AddFileAttachment


        public void AddFileAttachment(String in_strFilename, String in_strDescription, String in_strFileDisplay)
        {
            if (!String.IsNullOrEmpty(in_strFilename) && File.Exists(in_strFilename))
            {
               bool fileAlreadyAdded = false;
               // A file is attached only once; the check compares the full given path with the IDs
               // of existing attachments.
               for (int i = 0; i < document.Files.Count; i++)
               {
                    if (document.Files.GetID((uint)i) == in_strFilename) 
                    {
                        fileAlreadyAdded = true;
                        break;
                    }
               }
               
               if (!fileAlreadyAdded)
               {
                   SX.NET.PDF.IFileRef fileRef = null;
                   fileRef = document.Files.Add(in_strFilename);
                   // An empty description or display name falls back to the file name without its
                   // folder.
                   fileRef.Description = String.IsNullOrWhiteSpace(in_strDescription) ? Path.GetFileName(in_strFilename) : in_strDescription;
                   fileRef.FullName = String.IsNullOrWhiteSpace(in_strFileDisplay) ? Path.GetFileName(in_strFilename) : in_strFileDisplay;
                   fileRef.SetData(appFactory.CreateReadStream(in_strFilename));
                   fileRef.MIMEType = "application/x-microsoft.net.object.bytearray.base64";
                }
                   
            }
        }//Method: AddFileAttachment
        //-------------------------------------------------------------------------------------------//

        

        //*******************************************************************************************/
        //
        // purpose: add bookmarks to PDF document on selected pages
        //
        /// Starts a new group of bookmarks.
        /// 
        /// The tag which is used to group the multiple bookmarks
        public void BeginSection(String in_strSection)
        {
            // Sections start at the next page to be added, so call BeginSection before AddFiles
            // for the pages it should cover.
            bookMarks.BeginSection(in_strSection, nPage + 1);
        }//Method: BeginSection




        /// Marks the end of a group of book marks. All bookmarks appearing
        /// between a begin section and an end section are considered to be part of a single group.
        public void EndSection()
        {
            bookMarks.EndSection();
        }//Method: EndSection




        /// Adds a bookmark action given as XML starting with &lt;Title.
        /// 
        /// The action to be displayed
        public void AddBookmarkAction(String in_strAction)
        {
            // Actions not starting with "<Title" are ignored without an error.
            if (in_strAction.StartsWith("<Title"))
            {
                bookMarks.AddActionFromXML(in_strAction, nPage + 1);
            }

        }//Method: AddBookmarkAction




        //-------------------------------------------------------------------------------------------//




        //*******************************************************************************************/
        //
        // purpose: add text to PDF document
        //
        /// Adds text on top of all pages that are added to the output document from now on.
        public int AddTextStamp(string in_strId, string in_strText, string in_strFont, float in_nSize, string in_strStyle, string in_strAlign, string in_strColor,
                                 float in_nLeading, float in_nX, float in_nY, float in_nWidth, float in_nHeight, string in_strOrigin)
        {
            TextStamp ts = new TextStamp(in_strId, in_strText, in_strFont, in_nSize, in_strStyle, in_strAlign, in_strColor,
                                 in_nLeading, in_nX, in_nY, in_nWidth, in_nHeight, in_strOrigin,"PORTRAIT");
            // A stamp covers only pages added after this call; pages already in the document are
            // left without it.
            ts.nStartPage = (int)document.Pages.Count + 1;
            TextStamps.Add(ts);
            // The returned value is the stamp's index in the list; stamps are never deleted from
            // it, so the index remains valid.
            return TextStamps.Count - 1;
        }

        public int AddTextStampWithRotation(string in_strId, string in_strText, string in_strFont, float in_nSize, string in_strStyle, string in_strAlign, string in_strColor,
                                 float in_nLeading, float in_nX, float in_nY, float in_nWidth, float in_nHeight, string in_strOrigin,string in_strRotation)
        {
            TextStamp ts = new TextStamp(in_strId, in_strText, in_strFont, in_nSize, in_strStyle, in_strAlign, in_strColor,
                                 in_nLeading, in_nX, in_nY, in_nWidth, in_nHeight, in_strOrigin, in_strRotation);
            ts.nStartPage = (int)document.Pages.Count + 1;
            TextStamps.Add(ts);
            return TextStamps.Count - 1;
        }
        //*******************************************************************************************/
        //
        // purpose: removes text stamp
        //
        /// Removes a text stamp.
        /// 
        /// id of the text stamp
        public void RemoveTextStamp(string in_strId)
        {
            // Only the most recently added stamp with this id that is still active is ended.
            int nPos = GetTextStampById(in_strId, 0);
            if (nPos >= 0)
            {
                // Removal only sets the end page; the stamp stays in the list and still applies to
                // pages added before this call.
                TextStamps[nPos].nEndPage = (int)document.Pages.Count + 1;
            }
        }//Method: RemoveTextStamp
        //-------------------------------------------------------------------------------------------//




        //*******************************************************************************************/
        //
        // purpose: get text stamp
        //
        /// Gets a text stamp based on its id and status.
        /// 
        /// status can have 3 possibilities 0 - for active text stamps, 1 - for removed text stamps,
        /// 2 - for any text stamp
        /// 
        ///  id of the text stamp
        /// 
        /// returns the position of the text stamp, returns -1 if there is no TextStamp for this ID found
        public int GetTextStampById(string in_strId, int status)
        {
            int nFoundTextStampPos = -1;
            // The search runs from the newest stamp back, so the newest match is returned when ids
            // repeat.
            for (int i = TextStamps.Count - 1; i >= 0; i--)
            {
                TextStamp ts = TextStamps[i];
                if ((ts.strId == in_strId))
                {
                    // A stamp counts as active while its end page is 0 and as removed once it has
                    // been set.
                    if (((status == 0) && (ts.nEndPage == 0)) || ((status == 1) && (ts.nEndPage != 0)) || (status == 2))
                    {
                        nFoundTextStampPos = i;
                        break;
                    }
                }
            }
            return nFoundTextStampPos;
        }//Method: GetTextStampById
    }
    //-------------------------------------------------------------------------------------------//
}
