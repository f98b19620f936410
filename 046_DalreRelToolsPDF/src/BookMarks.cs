/*
 * Builds an in-memory tree of bookmarks and writes it into a PDF document as its outline. Nodes
 * come from three places: the outlines of an added PDF, copied with a page offset; sections opened
 * and closed with BeginSection and EndSection; and XML Title elements. The shared field current
 * marks the open section. New nodes become its children, or top-level entries in bookMarks when it
 * is null. ToOutlines then inserts the top-level nodes into the document, and each node inserts
 * its own children recursively, so it should run once the tree is complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SX.NET.PDF;
using System.Xml.Linq;

namespace DalreRel.Tools.PDF
{
    /// <summary>
    /// One node of the tree, holding its parent, its children and the data that ToPdfOutline turns
    /// into an outline item and action.
    /// </summary>
    class BookMark
    {
        public BookMark Parent { get; set; }
        public List<BookMark> Childs;
        public string Title { get; set; }
        /// <summary>
        /// ToPdfOutline acts only on "GoTo" and "URI". Any other value, or null, gives an outline
        /// entry with no action.
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// Page number counted from 1. It stays null when no parseable page was found.
        /// </summary>
        public int? Page { get; set; }
        public bool Opened { get; set; }
        public string Uri { get; set; }
        public string File { get; set; }
        public bool? NewWindow { get; set; }

        /// <summary>
        /// A non-null parent gets this node appended to its Childs, so children keep the order in
        /// which they were constructed.
        /// </summary>
        public BookMark(BookMark parent)
        {
            Parent = parent;
            Childs = new List<BookMark>();
            Opened = true;
            if (parent != null) parent.Childs.Add(this);
        }

        /// <summary>
        /// Inserts this node before beforeOutline, under the document root when firstlayer is true
        /// or else under currentOutline. It attaches the action and then recurses into the
        /// children. It returns the new item so the caller can find the next sibling position.
        /// </summary>
        public IOutlineItem ToPdfOutline(IDocument document, IOutlineItem currentOutline, IOutlineItem beforeOutline, bool firstlayer)
        {
            IOutlineItem outline = null;

            // Fills in a missing title on the node itself, so the change persists in the tree.
            if (string.IsNullOrEmpty(Title))
                Title = "(title not found)";

            if (firstlayer)
                outline = document.Outline.InsertChild(Title, beforeOutline);
            else
                outline = currentOutline.InsertChild(Title, beforeOutline);

            if (Action == "GoTo")
            {
                // A GoTo action is added only for a positive Page. The destination page is set
                // only when the document has that many pages: Page 3 on a 5-page document uses
                // Item(2), while Page 7 leaves the destination without a page.
                if (Page != null && Page > 0)
                {
                    IDest dest = ((IActionGoTo)outline.GetActions().Insert(pdf_action.actionGoTo, null)).ResetDest();

                    if ((long)document.Pages.Count >= (long?)Page)
                        dest.Page = document.Pages.Item((uint)(Page.Value - 1));
                }
            }

            if (Action == "URI")
            {
                // A URI action is written only when Uri is set. Otherwise the entry has no action.
                if (Uri != null)
                    ((IActionGoToURI)outline.GetActions().Insert(pdf_action.actionGoToURI, null)).URI = Uri;
            }

            // The first child is passed the new item's current first child. Each later child is
            // passed the item after the previous child's item, which keeps the children in list
            // order.
            IOutlineItem before = null;
            foreach (BookMark bm in Childs)
            {
                if (before == null)
                    before = bm.ToPdfOutline(document, outline, outline.FirstChild(), false);
                else
                    before = bm.ToPdfOutline(document, outline, outline.NextChild(before), false);
            }
            return outline;
        }
    }

    class BookMarks
    {
        /// <summary>
        /// Holds only the top-level nodes. Deeper nodes are reached through Childs.
        /// </summary>
        public List<BookMark> bookMarks;
        /// <summary>
        /// The innermost open section, or null at top level. New nodes are attached under it.
        /// </summary>
        public BookMark current;

        public BookMarks()
        {
            bookMarks = new List<BookMark>();
            current = null;
        }

        /// <summary>
        /// Uses the open section as the parent for the copied outlines.
        /// </summary>
        public void AddOutlinesToBookmark(IOutlineItem outlines, int curentPageCount)
        {
            AddOutlinesToBookmark(outlines, current, curentPageCount);
        }

        /// <summary>
        /// Copies each child of outlines as a node under current, then recurses so nested outlines
        /// keep their depth. The loop stops at the first item with an empty title, so later
        /// siblings are dropped. Page labels are parsed as integers and shifted by curentPageCount:
        /// a label of "4" with 10 earlier pages gives Page 14. A label such as "iv" leaves Page
        /// null.
        /// </summary>
        public void AddOutlinesToBookmark(IOutlineItem outlines, BookMark current, int curentPageCount)
        {
            for (IOutlineItem outline = outlines.FirstChild(); outline != null && !string.IsNullOrEmpty(outline.Title); outline = outlines.NextChild(outline))
            {
                BookMark newBookmark = new BookMark(current);
                newBookmark.Title = outline.Title;

                // Actions are scanned in order and later ones overwrite earlier ones. A URI action
                // after a GoTo sets Action to "URI" but keeps the Page that was already set.
                for (int i = 0; i < outline.GetActions().Count; i++)
                {
                    int page;

                    IActionGoTo actionGoTo = outline.GetActions().Item((uint)i) as IActionGoTo;
                    IActionGoToURI actionUrl = outline.GetActions().Item((uint)i) as IActionGoToURI;

                    if (actionGoTo != null && actionGoTo.Dest.Page != null)
                    {
                        if (Int32.TryParse(actionGoTo.Dest.Page.Label, out page))
                        {
                            newBookmark.Action = "GoTo";
                            newBookmark.Page = page + curentPageCount;
                        }
                    }
                    if (actionUrl != null)
                    {
                        newBookmark.Action = "URI";
                        newBookmark.Uri = actionUrl.URI;
                    }
                }

                // The item's own destination is checked after the actions, so a parseable label
                // here turns Action back to "GoTo".
                if (outline.Dest != null && outline.Dest.Page != null)
                {
                    int page;
                    if (Int32.TryParse(outline.Dest.Page.Label, out page))
                    {
                        newBookmark.Action = "GoTo";
                        newBookmark.Page = page + curentPageCount;
                    }
                }
                // Only parentless nodes go into the root list. Nested nodes were already linked by
                // the constructor.
                if (current == null) bookMarks.Add(newBookmark);
                AddOutlinesToBookmark(outline, newBookmark, curentPageCount);
            }
        }

        /// <summary>
        /// Adds a GoTo node for the section and makes it current, so every later node nests under
        /// it until EndSection.
        /// </summary>
        public void BeginSection(string title, int page)
        {
            BookMark newBm = new BookMark(current)
            {
                Title = title,
                Action = "GoTo",
                Page = page
            };
            if (current == null) bookMarks.Add(newBm);
            current = newBm;
        }

        /// <summary>
        /// Moves one level up. Calling it at top level leaves current null.
        /// </summary>
        public void EndSection()
        {
            if (current != null)
                current = current.Parent;
        }

        /// <summary>
        /// Adds one node under current without making it current. Only a root element named Title
        /// is used; any other root adds nothing, and XDocument.Parse throws on malformed XML.
        /// </summary>
        public void AddActionFromXML(string xml, int page)
        {
            XDocument doc = XDocument.Parse(xml);
            XElement root = doc.Root;

            if (root.Name == "Title")
            {
                XAttribute action = doc.Root.Attribute("Action");
                XAttribute newWindow = doc.Root.Attribute("NewWindow");
                XAttribute pageAtt = doc.Root.Attribute("Page");
                XAttribute file = doc.Root.Attribute("File");
                XAttribute url = doc.Root.Attribute("URI");

                BookMark newBm = new BookMark(current);
                newBm.Title = root.Value;
                newBm.Action = (action == null) ? null : action.Value;
                newBm.File = (file == null) ? null : file.Value;
                newBm.Uri = (url == null) ? null : url.Value;
                // NewWindow depends only on whether the attribute exists, so NewWindow="0" still
                // yields true.
                newBm.NewWindow = (newWindow != null) ? true : false;

                // The page argument is only reused as the TryParse target. Page is set only from a
                // Page attribute that parses, otherwise it stays null.
                if (pageAtt != null && int.TryParse(pageAtt.Value, out page))
                    newBm.Page = page;
                if (current == null) bookMarks.Add(newBm);
            }
        }

        /// <summary>
        /// Inserts each top-level node at the document root. The first is placed before the root's
        /// current first child, and each later one before the item following the previous node's
        /// item.
        /// </summary>
        public void ToOutlines(IDocument document)
        {
            IOutlineItem outline = null;
            foreach (BookMark bm in bookMarks)
            {
                if (outline == null)
                    outline = bm.ToPdfOutline(document, document.Outline, document.Outline.FirstChild(), true);
                else
                    outline = bm.ToPdfOutline(document, document.Outline, document.Outline.NextChild(outline), true);
            }
        }
    }
}
