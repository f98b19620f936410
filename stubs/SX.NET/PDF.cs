// Stand-in for SX.NET.PDF, the document part of the PDF-XPansion SDK's .NET binding, which cannot be
// had here. It holds only the members DalreRel.Tools.PDF calls and does the work on PDFsharp 6.2.4.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace SX.NET.PDF
{
    public enum doc_security
    {
        pdsForcePasswordProtected = 2
    }

    public enum pdf_action
    {
        actionGoTo = 1,
        actionGoToURI = 6
    }

    public interface IDocument : IDisposable
    {
        void OpenFile(string fileName, uint flags);
        IPages Pages { get; }
        IOutlineItem Outline { get; }
        IFiles Files { get; }
        IDocumentProperties Properties { get; }
        IResources Resources { get; }
        void StartCombine(object source, uint flags);
        void CombineAllPages(uint insertAt, uint flags);
        void EndCombine();
        void SaveAsFile(string fileName);
        void Clear();
        IPrintProvider GetPrintProvider(string title, string printer);
    }

    public interface IPages
    {
        uint Count { get; }
        IPage Item(uint index);
    }

    public interface IPage
    {
        double Width { get; }
        double Height { get; }
        int Rotation { get; }
        string Label { get; }
        void CalcMatrix(ref sx_matrix m, double scale, double rotation);
        void InsertImage(ICompositeImage image, sx_matrix m, bool behind);
    }

    public interface IOutlineItem
    {
        string Title { get; set; }
        IDest Dest { get; }
        IOutlineItem InsertChild(string title, IOutlineItem before);
        IActions GetActions();
        IOutlineItem FirstChild();
        IOutlineItem NextChild(IOutlineItem child);
    }

    public interface IActions
    {
        uint Count { get; }
        IAction Item(uint index);
        IAction Insert(pdf_action type, IAction before);
    }

    public interface IAction { }

    public interface IActionGoTo : IAction
    {
        IDest Dest { get; }
        IDest ResetDest();
    }

    public interface IActionGoToURI : IAction
    {
        string URI { get; set; }
    }

    public interface IDest
    {
        IPage Page { get; set; }
    }

    public interface IFiles
    {
        uint Count { get; }
        string GetID(uint index);
        IFileRef Get(string id);
        IFileRef Add(string id);
    }

    public interface IFileRef
    {
        string Description { get; set; }
        string FullName { get; set; }
        string MIMEType { get; set; }
        void GetData(ISequentialStream stream);
        void SetData(ISequentialStream stream);
    }

    public interface IDocumentProperties
    {
        IDocumentSecurity Security { get; }
    }

    public interface IDocumentSecurity
    {
        doc_security Security { get; }
    }

    public interface IResources
    {
        ICompositeImage AddTextBox(XHTML.ITextBox textBox, int width, int height, bool fit);
    }

    public interface ICompositeImage { }

    class Document : IDocument, IPages, IDocumentProperties, IDocumentSecurity, IResources
    {
        PdfDocument pdf = new PdfDocument();
        string fileName;
        OutlineItem outline = new OutlineItem();
        Files files = new Files();
        PdfDocument combineSource;

        public doc_security Security { get; private set; }
        public IDocumentProperties Properties { get { return this; } }
        IDocumentSecurity IDocumentProperties.Security { get { return this; } }
        public IResources Resources { get { return this; } }
        public IPages Pages { get { return this; } }
        public IOutlineItem Outline { get { return outline; } }
        public IFiles Files { get { return files; } }
        public uint Count { get { return (uint)pdf.PageCount; } }
        public IPage Item(uint index) { return new Page(this, pdf.Pages[(int)index]); }

        /// A document that asks for a password opens empty and shows as password protected.
        public void OpenFile(string fileName, uint flags)
        {
            bool passwordAsked = false;
            try
            {
                pdf = PdfReader.Open(fileName, PdfDocumentOpenMode.Import, args => { passwordAsked = true; args.Abort = true; });
            }
            catch (System.Exception ex)
            {
                if (!passwordAsked)
                    throw new Exception("Cannot open " + fileName + ": " + ex.Message, ex);
            }
            if (passwordAsked)
            {
                pdf = new PdfDocument();
                Security = doc_security.pdsForcePasswordProtected;
            }
            this.fileName = fileName;
            PdfDictionary root = pdf.Internals.Catalog.Elements.GetDictionary("/Outlines");
            if (root != null)
                outline.Read(this, root);
            files.Read(pdf);
        }

        public void StartCombine(object source, uint flags)
        {
            combineSource = source is Document ? ((Document)source).pdf : ((ImageDocument)source).Pdf;
        }

        public void CombineAllPages(uint insertAt, uint flags)
        {
            for (int i = 0; i < combineSource.PageCount; i++)
                pdf.Pages.Insert((int)insertAt + i, combineSource.Pages[i]);
        }

        public void EndCombine() { combineSource = null; }

        public ICompositeImage AddTextBox(XHTML.ITextBox textBox, int width, int height, bool fit)
        {
            return new CompositeImage { Box = (XHTML.TextBox)textBox, Width = width, Height = height, Fit = fit };
        }

        public void SaveAsFile(string fileName)
        {
            outline.Write(this, pdf.Outlines);
            files.Write(pdf);
            // Evaluation mode: the stand-in holds no licence, so each page it writes is marked.
            foreach (PdfPage page in pdf.Pages)
                using (XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
                    gfx.DrawString("Evaluation copy - unlicensed PDF SDK", new XFont("Arial", 7), XBrushes.Gray, 4, 10);
            pdf.Save(fileName);
        }

        public void Clear()
        {
            pdf = new PdfDocument();
            outline = new OutlineItem();
            files = new Files();
        }

        public void Dispose() { pdf.Dispose(); }

        public IPrintProvider GetPrintProvider(string title, string printer)
        {
            return new PrintProvider { File = fileName, Title = title, Printer = printer };
        }

        internal PdfPage PdfPage(IPage page) { return ((Page)page).pdfPage; }

        internal Page PageOf(PdfItem dest)
        {
            // A destination is an array whose first entry is the page (named destinations are not resolved).
            PdfArray array = (dest is PdfReference ? ((PdfReference)dest).Value : dest) as PdfArray;
            PdfReference pageRef = array != null && array.Elements.Count > 0 ? array.Elements[0] as PdfReference : null;
            PdfPage page = pageRef == null ? null : pdf.Pages.Cast<PdfPage>().FirstOrDefault(p => p.Reference != null && p.Reference.ObjectID == pageRef.ObjectID);
            return page == null ? null : new Page(this, page);
        }

        /// The page label from the document's /PageLabels number tree; without one, the page number.
        internal string Label(PdfPage page)
        {
            int index = Array.IndexOf(pdf.Pages.Cast<PdfPage>().ToArray(), page);
            PdfDictionary labels = pdf.Internals.Catalog.Elements.GetDictionary("/PageLabels");
            PdfArray nums = labels == null ? null : labels.Elements.GetArray("/Nums");
            int start = -1;
            PdfDictionary range = null;
            for (int i = 0; nums != null && i + 1 < nums.Elements.Count; i += 2)
            {
                int key = nums.Elements.GetInteger(i);
                if (key <= index && key > start)
                {
                    start = key;
                    range = nums.Elements.GetDictionary(i + 1);
                }
            }
            if (range == null)
                return (index + 1).ToString();
            int n = index - start + (range.Elements.ContainsKey("/St") ? range.Elements.GetInteger("/St") : 1);
            string style = range.Elements.GetName("/S"), text = "";
            if (style == "/D")
                text = n.ToString();
            else if (style == "/R" || style == "/r")
            {
                string[] r = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
                int[] v = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
                for (int i = 0; i < v.Length; i++)
                    for (; n >= v[i]; n -= v[i])
                        text += r[i];
                if (style == "/r") text = text.ToLowerInvariant();
            }
            else if (style == "/A" || style == "/a")
                text = new string((char)((style == "/A" ? 'A' : 'a') + (n - 1) % 26), (n - 1) / 26 + 1);
            return range.Elements.GetString("/P") + text;
        }
    }

    class Page : IPage
    {
        Document doc;
        internal PdfPage pdfPage;

        internal Page(Document doc, PdfPage pdfPage) { this.doc = doc; this.pdfPage = pdfPage; }

        public double Width { get { return pdfPage.MediaBox.Width; } }
        public double Height { get { return pdfPage.MediaBox.Height; } }
        public int Rotation { get { return (pdfPage.Rotate % 360 + 360) % 360; } }
        public string Label { get { return doc.Label(pdfPage); } }

        /// The page's matrix for the given scale and rotation, before any placement.
        public void CalcMatrix(ref sx_matrix m, double scale, double rotation)
        {
            m = new sx_matrix { a = scale, d = scale };
            new Graphics.Matrix().Rotate(ref m, rotation, true);
        }

        /// Draws the image with its centre at the page centre moved by (dx, dy), turned and scaled by the
        /// matrix's a, b, c, d (PDF user space, y upwards).
        public void InsertImage(ICompositeImage image, sx_matrix m, bool behind)
        {
            CompositeImage img = (CompositeImage)image;
            double w = img.Width, h = img.Height;
            using (XGraphics gfx = XGraphics.FromPdfPage(pdfPage, behind ? XGraphicsPdfPageOptions.Prepend : XGraphicsPdfPageOptions.Append))
            {
                // XGraphics measures y downwards from the top edge.
                gfx.MultiplyTransform(new XMatrix(m.a, -m.b, -m.c, m.d,
                    Width / 2 + m.dx - m.a * w / 2 + m.c * h / 2,
                    Height / 2 - m.dy + m.b * w / 2 - m.d * h / 2));
                img.Box.Draw(gfx, w, h, img.Fit);
            }
        }
    }

    class CompositeImage : ICompositeImage
    {
        internal XHTML.TextBox Box;
        internal double Width, Height;
        internal bool Fit;
    }

    class OutlineItem : IOutlineItem
    {
        List<OutlineItem> children = new List<OutlineItem>();
        ActionList actions = new ActionList();

        public string Title { get; set; }
        public IDest Dest { get; private set; }
        public IActions GetActions() { return actions; }
        public IOutlineItem FirstChild() { return children.FirstOrDefault(); }

        public IOutlineItem NextChild(IOutlineItem child)
        {
            int i = children.IndexOf((OutlineItem)child);
            return i + 1 < children.Count ? children[i + 1] : null;
        }

        /// Inserts before the given child, or at the end when it is null.
        public IOutlineItem InsertChild(string title, IOutlineItem before)
        {
            OutlineItem item = new OutlineItem { Title = title };
            int i = children.IndexOf(before as OutlineItem);
            children.Insert(i < 0 ? children.Count : i, item);
            return item;
        }

        /// Reads the items below an outline dictionary; a /Dest counts as a GoTo action as well.
        internal void Read(Document doc, PdfDictionary parent)
        {
            for (PdfDictionary d = parent.Elements.GetDictionary("/First"); d != null; d = d.Elements.GetDictionary("/Next"))
            {
                OutlineItem item = new OutlineItem { Title = d.Elements.GetString("/Title") };
                Page page = doc.PageOf(d.Elements["/Dest"]);
                if (page != null)
                {
                    item.Dest = new Dest { Page = page };
                    item.actions.Add(new ActionGoTo { Dest = item.Dest });
                }
                PdfDictionary a = d.Elements.GetDictionary("/A");
                if (a != null && a.Elements.GetName("/S") == "/GoTo")
                    item.actions.Add(new ActionGoTo { Dest = new Dest { Page = doc.PageOf(a.Elements["/D"]) } });
                if (a != null && a.Elements.GetName("/S") == "/URI")
                    item.actions.Add(new ActionGoToURI { URI = a.Elements.GetString("/URI") });
                children.Add(item);
                item.Read(doc, d);
            }
        }

        internal void Write(Document doc, PdfOutlineCollection outlines)
        {
            foreach (OutlineItem item in children)
            {
                PdfOutline o = new PdfOutline { Title = item.Title, Opened = true };
                foreach (IAction action in item.actions)
                {
                    if (action is ActionGoTo && ((ActionGoTo)action).Dest.Page != null)
                        o.DestinationPage = doc.PdfPage(((ActionGoTo)action).Dest.Page);
                    if (action is ActionGoToURI)
                    {
                        PdfDictionary uri = new PdfDictionary();
                        uri.Elements.SetName("/S", "/URI");
                        uri.Elements.SetString("/URI", ((ActionGoToURI)action).URI);
                        o.Elements["/A"] = uri;
                    }
                }
                outlines.Add(o);
                item.Write(doc, o.Outlines);
            }
        }
    }

    class ActionList : List<IAction>, IActions
    {
        public new uint Count { get { return (uint)base.Count; } }
        public IAction Item(uint index) { return this[(int)index]; }

        public IAction Insert(pdf_action type, IAction before)
        {
            IAction action = type == pdf_action.actionGoTo ? (IAction)new ActionGoTo { Dest = new Dest() } : new ActionGoToURI();
            int i = IndexOf(before);
            Insert(i < 0 ? base.Count : i, action);
            return action;
        }
    }

    class ActionGoTo : IActionGoTo
    {
        public IDest Dest { get; internal set; }
        public IDest ResetDest() { return Dest = new Dest(); }
    }

    class ActionGoToURI : IActionGoToURI
    {
        public string URI { get; set; }
    }

    class Dest : IDest
    {
        public IPage Page { get; set; }
    }

    class FileRef : IFileRef
    {
        internal string ID;
        internal byte[] Data = new byte[0];
        public string Description { get; set; }
        public string FullName { get; set; }
        public string MIMEType { get; set; }
        public void GetData(ISequentialStream stream) { ((MemStream)stream).Data = Data; }
        public void SetData(ISequentialStream stream) { Data = ((MemStream)stream).Data; }
    }

    /// Embedded files, kept in the catalog's /Names /EmbeddedFiles name tree.
    class Files : IFiles
    {
        List<FileRef> list = new List<FileRef>();

        public uint Count { get { return (uint)list.Count; } }
        public string GetID(uint index) { return list[(int)index].ID; }
        public IFileRef Get(string id) { return list.FirstOrDefault(f => f.ID == id); }

        public IFileRef Add(string id)
        {
            FileRef file = list.FirstOrDefault(f => f.ID == id);
            if (file == null)
                list.Add(file = new FileRef { ID = id });
            return file;
        }

        internal void Read(PdfDocument pdf)
        {
            PdfDictionary names = pdf.Internals.Catalog.Elements.GetDictionary("/Names");
            if (names != null && names.Elements.GetDictionary("/EmbeddedFiles") != null)
                Read(names.Elements.GetDictionary("/EmbeddedFiles"));
        }

        void Read(PdfDictionary node)
        {
            PdfArray kids = node.Elements.GetArray("/Kids");
            for (int i = 0; kids != null && i < kids.Elements.Count; i++)
                Read(kids.Elements.GetDictionary(i));
            PdfArray pairs = node.Elements.GetArray("/Names");
            for (int i = 0; pairs != null && i + 1 < pairs.Elements.Count; i += 2)
            {
                PdfDictionary spec = pairs.Elements.GetDictionary(i + 1);
                PdfDictionary ef = spec.Elements.GetDictionary("/EF");
                PdfDictionary stream = ef == null ? null : ef.Elements.GetDictionary("/F");
                FileRef file = (FileRef)Add(pairs.Elements.GetString(i));
                file.Description = spec.Elements.GetString("/Desc");
                file.FullName = spec.Elements.ContainsKey("/UF") ? spec.Elements.GetString("/UF") : spec.Elements.GetString("/F");
                string mime = stream == null ? "" : stream.Elements.GetName("/Subtype");
                file.MIMEType = mime.Length > 0 ? mime.Substring(1) : "";
                if (stream != null && stream.Stream != null)
                    file.Data = stream.Stream.UnfilteredValue;
            }
        }

        internal void Write(PdfDocument pdf)
        {
            if (list.Count == 0)
                return;
            PdfArray pairs = new PdfArray(pdf);
            foreach (FileRef file in list.OrderBy(f => f.ID, StringComparer.Ordinal))
            {
                PdfDictionary stream = new PdfDictionary(pdf);
                stream.Elements.SetName("/Type", "/EmbeddedFile");
                if (!string.IsNullOrEmpty(file.MIMEType))
                    stream.Elements.SetName("/Subtype", "/" + file.MIMEType);
                stream.CreateStream(file.Data);
                pdf.Internals.AddObject(stream);
                PdfDictionary ef = new PdfDictionary(pdf);
                ef.Elements.SetReference("/F", stream);
                PdfDictionary spec = new PdfDictionary(pdf);
                spec.Elements.SetName("/Type", "/Filespec");
                spec.Elements.SetString("/F", file.FullName ?? file.ID);
                spec.Elements.SetString("/UF", file.FullName ?? file.ID);
                spec.Elements.SetString("/Desc", file.Description ?? "");
                spec.Elements["/EF"] = ef;
                pdf.Internals.AddObject(spec);
                pairs.Elements.Add(new PdfString(file.ID));
                pairs.Elements.Add(spec.Reference);
            }
            PdfDictionary tree = new PdfDictionary(pdf);
            tree.Elements["/Names"] = pairs;
            PdfDictionary names = pdf.Internals.Catalog.Elements.GetDictionary("/Names");
            if (names == null)
                pdf.Internals.Catalog.Elements["/Names"] = names = new PdfDictionary(pdf);
            names.Elements["/EmbeddedFiles"] = tree;
        }
    }
}
