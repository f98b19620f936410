/*
 * Answers file questions for a COM caller: the page count, and the page size in millimetres with
 * the name of the matching paper format. The file type is taken from the lowercased text after the
 * last dot. TIFF pages are counted through System.Drawing, other raster images count as one page,
 * and PDFs are opened through a freshly initialised Concat object's appFactory. Results come back
 * as string arrays with a status or count first and any exception text second. GetPaperformat maps
 * a width and height to a format name by comparing them within a tolerance.
 */
using System;
using SX.NET.PDF;
using SX.NET.Graphics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;

namespace DalreRel.Tools.PDF
{
    /// <summary>
    /// Class that provides COM interface to VB6 for get information about Pdf, Image and other file types.
    /// </summary>
    public class InfoVO
    {
        #region implementation COM interface
        /// <summary>
        /// Return number of page of the PDF file
        /// </summary>
        /// <param name="in_strFile">path to the PDF file</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>Page count</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"-1" unsupported file type OR could not open the file</description></item>
        /// </list>
        /// </returns>
        public string[] GetNumberOfPages(string in_strFile)
        {
            // Init runs before the try block, so an exception from it reaches the caller instead
            // of becoming a "-1" result.
            Concat objConcat = new Concat();
            objConcat.Init();
            string[] aReturnValue = new string[2];
            try
            {
                int nPageCount = 0;
                string _strFile = "";
                // Extension rule: "Scan.TIF" gives "tif". "file." or a name without a dot gives ""
                // and ends in the default case. A dot in a folder name can produce a nonsense
                // extension: "C:\a.v2\file" gives "v2\file".
                int nLastDot = in_strFile.LastIndexOf('.');
                if (nLastDot >= 0 && nLastDot + 1 < in_strFile.Length)
                {
                    _strFile = in_strFile.Substring(nLastDot + 1).ToLower();
                }

                switch (_strFile)
                {
                    case "tif":
                    case "tiff":
                        // The using block disposes the bitmap and releases the file. Counting
                        // frames of the Page dimension gives the number of TIFF pages.
                        using (System.Drawing.Bitmap tIFF = new System.Drawing.Bitmap(in_strFile))
                        {
                            System.Drawing.Imaging.FrameDimension m_FrameDimension = System.Drawing.Imaging.FrameDimension.Page;
                            nPageCount = tIFF.GetFrameCount(m_FrameDimension);
                        }
                        break;

                    case "gif":
                    case "png":
                    case "bmp":
                    case "jpg":
                    case "jpeg":
                        // Image file 
                        nPageCount = 1;
                        break;

                    case "pdf":
                        using (IDocument objPdfDocument = objConcat.appFactory.CreatePDFDocument())
                        {
                            objPdfDocument.OpenFile(in_strFile, 100000);
                            // The library's page count is cast to int for the string result.
                            nPageCount = (int)objPdfDocument.Pages.Count;
                        }
                        break;
                    default:
                        // Unsupported extensions are routed through an exception whose message is
                        // the path. The catch below turns it into "-1" plus the exception text.
                        throw new NullReferenceException(in_strFile);
                }
                aReturnValue[0] = nPageCount.ToString();
                aReturnValue[1] = "";
                return aReturnValue;
            }
            catch (Exception ex)
            {
                // "-1" marks any failure, whether an unsupported type, an unreadable file or a
                // library error.
                aReturnValue[0] = "-1";
                aReturnValue[1] = ex.ToString();
                return aReturnValue;
            }
        } // GetNumberOfPages()
        #endregion


        #region implementation COM interface
        /// <summary>
        /// Get the page size
        /// </summary>
        /// <param name="in_strFile">Path to the PDF file OR image</param>
        /// <param name="in_nPage">The page number to get size (PDF only, page is count from 1)</param>
        /// <returns>the returned value is:
        /// <list type="bullet">
        /// <item><description>"value 1","message", width, height, rotation, paper format - on success</description></item>
        /// </list>
        /// OR <paramref name="Error"/>:
        /// <list type="bullet">
        /// <item><description>"value 0","error message"</description></item>
        /// </list>
        /// </returns>
        public string[] GetPageSize(string in_strFile, int in_nPage)
        {
            // As in GetNumberOfPages, Init runs outside the try block, so its exceptions are not
            // converted into a "0" result.
            Concat objConcat = new Concat();
            objConcat.Init();
            try
            {
                double dWidth = 0;
                double dHeight = 0;
                string letterName = "";
                int nRotationAngle = 0;

                string _strFile = "";
                int nLastDot = in_strFile.LastIndexOf('.');
                if (nLastDot >= 0 && nLastDot + 1 < in_strFile.Length)
                {
                    _strFile = in_strFile.Substring(nLastDot + 1).ToLower();
                }
                // Raster images are sized from their pixel dimensions and their own DPI. The page
                // number is ignored for them, and rotation stays 0.
                switch (_strFile)
                {
                    case "tif":
                    case "gif":
                    case "png":
                    case "bmp":
                    case "jpg":
                    case "tiff":
                    case "jpeg":
                        // Image file 
                        using (IBitmapData iBitmapData = objConcat.appFactory.CreateBitmapFromStream(objConcat.appFactory.CreateReadStream(in_strFile)))
                        {
                            dWidth = objConcat.pixelToMilimeter(iBitmapData.Width, iBitmapData.DPI);
                            dHeight = objConcat.pixelToMilimeter(iBitmapData.Height, iBitmapData.DPI);
                        }
                        break;

                    case "pdf":
                        using (IDocument objPdfDocument = objConcat.appFactory.CreatePDFDocument())
                        {
                            objPdfDocument.OpenFile(in_strFile, 100000);
                            int pageCount = (int)objPdfDocument.Pages.Count;
                            // A page number outside 1..pageCount is not an error. Width, height
                            // and rotation stay 0, the status is still "1", and the format becomes
                            // "Unknown".
                            if (in_nPage >= 1 && in_nPage <= pageCount)
                            {
                                // Pages are indexed from 0 here, so page 1 is Item(0).
                                IPage iPage = objPdfDocument.Pages.Item((uint)(in_nPage - 1));
                                dWidth = objConcat.pixelToMilimeter(iPage.Width, 72);// 72 = default DPI on PDF
                                dHeight = objConcat.pixelToMilimeter(iPage.Height, 72);

                                // The page's rotation is reported as a plain integer.
                                nRotationAngle = (int)iPage.Rotation;
                            }
                        }
                        break;
                    default:
                        throw new NullReferenceException(in_strFile);
                }

                PrinterSettings ps = new PrinterSettings();
                PaperSize[] sizes = new PaperSize[0];
                //And now we can find the paper that best matches our Bounds.
                letterName = GetPaperformat(dWidth, dHeight, 5.0);
                // Six elements on success: status "1", an empty message, width, height, rotation
                // and format name. Invariant culture keeps '.' as the decimal separator whatever
                // the machine locale.
                return new string[] {
                    "1",
                    "", 
                    dWidth.ToString(CultureInfo.InvariantCulture),
                    dHeight.ToString(CultureInfo.InvariantCulture),
                    nRotationAngle.ToString(),
                    letterName};
            }
            catch (Exception ex)
            {
                // Failure returns only two elements, so callers must check the status before
                // reading the size fields.
                return new string[] {"0", ex.ToString()};
            }
        } // GetPageSize()
        #endregion

         /// <summary>
        /// Method for get paperformat name
        /// </summary>
        /// <param name="width">Documnet width</param>
        /// <param name="height">Documnet height</param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public string GetPaperformat(double width, double height, double tolerance)
        {
            // Tests the pairs in a fixed order and returns the first whose width and height both
            // differ by less than tolerance. The Q names, plus Ledger, are the width-swapped
            // entries. Overlaps are settled by this order. With tolerance 5, 215x277 returns
            // Letter because |215-216| = 1 and |277-280| = 3. 215x275 misses Letter since
            // |275-280| = 5 is not below 5, and falls through to Quarto. A tolerance of 0 or less
            // always yields "Unknown".
            if (Math.Abs(width - 841) < tolerance && Math.Abs(height - 1189) < tolerance)
                return "A0";
            else if (Math.Abs(width - 1189) < tolerance && Math.Abs(height - 841) < tolerance)
                return "A0Q";
            else if (Math.Abs(width - 594) < tolerance && Math.Abs(height - 841) < tolerance)
                return "A1";
            else if (Math.Abs(width - 841) < tolerance && Math.Abs(height - 594) < tolerance)
                return "A1Q";
            else if (Math.Abs(width - 420) < tolerance && Math.Abs(height - 594) < tolerance)
                return "A2";
            else if (Math.Abs(width - 594) < tolerance && Math.Abs(height - 420) < tolerance)
                return "A2Q";
            else if (Math.Abs(width - 297) < tolerance && Math.Abs(height - 420) < tolerance)
                return "A3";
            else if (Math.Abs(width - 420) < tolerance && Math.Abs(height - 297) < tolerance)
                return "A3Q";
            else if (Math.Abs(width - 210) < tolerance && Math.Abs(height - 297) < tolerance)
                return "A4";
            else if (Math.Abs(width - 297) < tolerance && Math.Abs(height - 210) < tolerance)
                return "A4Q";
            else if (Math.Abs(width - 148) < tolerance && Math.Abs(height - 210) < tolerance)
                return "A5";
            else if (Math.Abs(width - 210) < tolerance && Math.Abs(height - 148) < tolerance)
                return "A5Q";
            else if (Math.Abs(width - 105) < tolerance && Math.Abs(height - 148) < tolerance)
                return "A6";
            else if (Math.Abs(width - 148) < tolerance && Math.Abs(height - 105) < tolerance)
                return "A6Q";
            else if (Math.Abs(width - 74) < tolerance && Math.Abs(height - 105) < tolerance)
                return "A7";
            else if (Math.Abs(width - 105) < tolerance && Math.Abs(height - 74) < tolerance)
                return "A7Q";
            else if (Math.Abs(width - 52) < tolerance && Math.Abs(height - 74) < tolerance)
                return "A8";
            else if (Math.Abs(width - 74) < tolerance && Math.Abs(height - 52) < tolerance)
                return "A8Q";
            else if (Math.Abs(width - 257) < tolerance && Math.Abs(height - 364) < tolerance)
                return "B4";
            else if (Math.Abs(width - 364) < tolerance && Math.Abs(height - 257) < tolerance)
                return "B4Q";
            else if (Math.Abs(width - 182) < tolerance && Math.Abs(height - 257) < tolerance)
                return "B5";
            else if (Math.Abs(width - 257) < tolerance && Math.Abs(height - 182) < tolerance)
                return "B5Q";
            else if (Math.Abs(width - 216) < tolerance && Math.Abs(height - 280) < tolerance)
                return "Letter";
            else if (Math.Abs(width - 280) < tolerance && Math.Abs(height - 216) < tolerance)
                return "LetterQ";
            else if (Math.Abs(width - 216) < tolerance && Math.Abs(height - 356) < tolerance)
                return "Legal";
            else if (Math.Abs(width - 356) < tolerance && Math.Abs(height - 216) < tolerance)
                return "LegalQ";
            else if (Math.Abs(width - 279) < tolerance && Math.Abs(height - 432) < tolerance)
                return "Tabloid";
            else if (Math.Abs(width - 432) < tolerance && Math.Abs(height - 279) < tolerance)
                return "Ledger";
            else if (Math.Abs(width - 140) < tolerance && Math.Abs(height - 216) < tolerance)
                return "Statement";
            else if (Math.Abs(width - 216) < tolerance && Math.Abs(height - 140) < tolerance)
                return "StatementQ";
            else if (Math.Abs(width - 191) < tolerance && Math.Abs(height - 254) < tolerance)
                return "Executive";
            else if (Math.Abs(width - 254) < tolerance && Math.Abs(height - 191) < tolerance)
                return "ExecutiveQ";
            else if (Math.Abs(width - 216) < tolerance && Math.Abs(height - 330) < tolerance)
                return "Folio";
            else if (Math.Abs(width - 330) < tolerance && Math.Abs(height - 216) < tolerance)
                return "FolioQ";
            else if (Math.Abs(width - 215) < tolerance && Math.Abs(height - 275) < tolerance)
                return "Quarto";
            else if (Math.Abs(width - 275) < tolerance && Math.Abs(height - 215) < tolerance)
                return "QuartoQ";
            else if (Math.Abs(width - 254) < tolerance && Math.Abs(height - 356) < tolerance)
                return "Size10x14";
            else if (Math.Abs(width - 356) < tolerance && Math.Abs(height - 254) < tolerance)
                return "Size10x14Q";
            else
                return "Unknown";
        }
    }
}
