/*
 * Runs a terminology check on one input text and lets the user apply suggested replacements in a
 * modal dialog. The caller passes the service URLs and the allowed types to the constructor, calls
 * SetTerm, shows the form, and then reads the edited text back through GetTerm, which FormClosed
 * fills. SetTerm asks either a SOAP service or a RESTful URL for flagged terms, puts one grid row
 * per hit with 1-based inclusive positions, merges and filters the rows, and sorts them. The grid,
 * combo box, replace button and result text box then share those stored positions. bResultChanged
 * and the detached TextChanged handler keep manual edits apart from programmatic ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.ServiceModel;
using System.Diagnostics;
using System.Xml.Linq;
using DalreRel.Tools.Misc.Across;
using Microsoft.Win32;
using System.Drawing;

namespace DalreRel.Tools.Misc
{
  public partial class AcrossCheckTerms : Form
  {
    /// <summary>
    /// Either the SOAP endpoint address or a REST URL template that contains %TERM%; the
    /// constructor picks the mode from which of these it is.
    /// </summary>
    protected string strURL;
    /// <summary>
    /// URL template whose %TERMID% placeholder is replaced with an escaped term id when a row cell
    /// is double-clicked.
    /// </summary>
    protected string strTermURL;
    /// <summary>
    /// Holds the input text after SetTerm and is replaced by the edited text when the form closes;
    /// GetTerm returns it.
    /// </summary>
    protected string strResult;
    /// <summary>
    /// Registry path under HKCU where the window bounds and splitter distances are kept between
    /// sessions.
    /// </summary>
    protected string strRegPath;
    /// <summary>
    /// Raw internal type strings whose rows survive SetTerm's type filter; a type not listed here
    /// is dropped from the grid.
    /// </summary>
    protected List<string> listTypes;
    /// <summary>
    /// Set once the user types into tbResult. After that the stored result positions no longer
    /// match the text, so highlighting and replacing stop.
    /// </summary>
    protected bool bResultChanged;
    /// <summary>
    /// True when strURL contains %TERM%; SetTerm then uses a plain HTTP GET instead of the SOAP
    /// proxy.
    /// </summary>
    protected bool bUseRESTful;
    /// <summary>
    /// Column layout of the result grid: 26 columns, set by the constructor. Indices 4 to 21 hold
    /// nine suggestion/id pairs, and the last four hold 1-based inclusive positions in the original
    /// and in the edited text.
    /// </summary>
    const int GRID_COLUMN_COUNT = 26;
    const int GRID_COLUMN_TYPE = 0;
    const int GRID_COLUMN_TYPEDISPLAY = 1;
    const int GRID_COLUMN_TERM = 2;
    const int GRID_COLUMN_ID = 3;
    const int GRID_COLUMN_PREFERRED1 = 4;
    const int GRID_COLUMN_PREFERREDID1 = 5;
    const int GRID_COLUMN_PREFERRED2 = 6;
    const int GRID_COLUMN_PREFERREDID2 = 7;
    const int GRID_COLUMN_PREFERRED3 = 8;
    const int GRID_COLUMN_PREFERREDID3 = 9;
    const int GRID_COLUMN_PREFERRED4 = 10;
    const int GRID_COLUMN_PREFERREDID4 = 11;
    const int GRID_COLUMN_PREFERRED5 = 12;
    const int GRID_COLUMN_PREFERREDID5 = 13;
    const int GRID_COLUMN_PREFERRED6 = 14;
    const int GRID_COLUMN_PREFERREDID6 = 15;
    const int GRID_COLUMN_PREFERRED7 = 16;
    const int GRID_COLUMN_PREFERREDID7 = 17;
    const int GRID_COLUMN_PREFERRED8 = 18;
    const int GRID_COLUMN_PREFERREDID8 = 19;
    const int GRID_COLUMN_PREFERRED9 = 20;
    const int GRID_COLUMN_PREFERREDID9 = 21;
    /// <summary>
    /// Start and End are positions in tbOriginal and never change; the result columns below begin
    /// equal to them and are shifted by btnReplace_Click.
    /// </summary>
    const int GRID_COLUMN_START = 22;
    const int GRID_COLUMN_END = 23;
    const int GRID_COLUMN_RESULTSTART = 24;
    const int GRID_COLUMN_RESULTEND = 25;

    /* Spalten des Ergebnis DataGridView zur komfortablen Behandlung (Indizes beginnen bei 0) */
    public enum ColumnNameResults : int
    {
      /// <summary>
      /// Mirrors the integer constants value for value, so a DataGridView column index can be cast
      /// and switched on in the cell click handlers. The order must stay in step with the
      /// constants.
      /// </summary>
      GRID_COLUMN_TYPE = 0,
      GRID_COLUMN_TYPEDISPLAY,
      GRID_COLUMN_TERM,
      GRID_COLUMN_ID,
      GRID_COLUMN_PREFERRED1,
      GRID_COLUMN_PREFERREDID1,
      GRID_COLUMN_PREFERRED2,
      GRID_COLUMN_PREFERREDID2,
      GRID_COLUMN_PREFERRED3,
      GRID_COLUMN_PREFERREDID3,
      GRID_COLUMN_PREFERRED4,
      GRID_COLUMN_PREFERREDID4,
      GRID_COLUMN_PREFERRED5,
      GRID_COLUMN_PREFERREDID5,
      GRID_COLUMN_PREFERRED6,
      GRID_COLUMN_PREFERREDID6,
      GRID_COLUMN_PREFERRED7,
      GRID_COLUMN_PREFERREDID7,
      GRID_COLUMN_PREFERRED8,
      GRID_COLUMN_PREFERREDID8,
      GRID_COLUMN_PREFERRED9,
      GRID_COLUMN_PREFERREDID9,
      GRID_COLUMN_START,
      GRID_COLUMN_END,
      GRID_COLUMN_RESULTSTART,
      GRID_COLUMN_RESULTEND,
      /// <summary>
      /// Comes out as 26, the same as the constant column count.
      /// </summary>
      GRID_COLUMN_COUNT,
    };

    /// <summary>
    /// Builds the grid columns, stores the URLs and types, and restores the saved layout. Every
    /// value is read with a fallback, so a missing or partial registry key leaves the designer
    /// layout in place.
    /// </summary>
    public AcrossCheckTerms(string in_strURL, string in_strTermURL, string[] in_astrTypes)
    {
      strRegPath = "Software\\draderex.Musterfirma GmbH\\synenor.net.misc.AcrossCheckTerms";
      InitializeComponent();

      // Both split containers get an extra paint handler; it runs after the designer has built the
      // controls, so InitializeComponent must come first.
      splitContainer1.Paint += new PaintEventHandler(CustomPaint.PaintSplitterWithHandle);
      splitContainer2.Paint += new PaintEventHandler(CustomPaint.PaintSplitterWithHandle);

      /* initiale Spalten des Grids definieren */
      dataGridViewResults.ColumnCount = GRID_COLUMN_COUNT;
      // The internal type column is hidden. It keeps the raw type string used by the filter and
      // the merge, while the next column shows the translated label.
      dataGridViewResults.Columns[GRID_COLUMN_TYPE].Name = "Typ(intern)";
      dataGridViewResults.Columns[GRID_COLUMN_TYPE].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_TYPEDISPLAY].Name = "Typ";
      dataGridViewResults.Columns[GRID_COLUMN_TERM].Name = "Term";
      dataGridViewResults.Columns[GRID_COLUMN_ID].Name = "ID";
      dataGridViewResults.Columns[GRID_COLUMN_ID].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED1].Name = "Vorschlag1";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID1].Name = "Vorschlag1 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID1].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED2].Name = "Vorschlag2";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID2].Name = "Vorschlag2 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID2].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED3].Name = "Vorschlag3";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID3].Name = "Vorschlag3 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID3].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED4].Name = "Vorschlag4";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID4].Name = "Vorschlag4 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID4].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED5].Name = "Vorschlag5";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID5].Name = "Vorschlag5 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID5].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED6].Name = "Vorschlag6";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID6].Name = "Vorschlag6 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID6].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED7].Name = "Vorschlag7";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID7].Name = "Vorschlag7 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID7].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED8].Name = "Vorschlag8";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID8].Name = "Vorschlag8 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID8].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_PREFERRED9].Name = "Vorschlag9";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID9].Name = "Vorschlag9 ID";
      dataGridViewResults.Columns[GRID_COLUMN_PREFERREDID9].Visible = false;
      // Positions stay hidden but are needed for selection, replacement and sorting; each is
      // stored as a string, so every reader parses it again.
      dataGridViewResults.Columns[GRID_COLUMN_START].Name = "Start";
      dataGridViewResults.Columns[GRID_COLUMN_START].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_END].Name = "Ende";
      dataGridViewResults.Columns[GRID_COLUMN_END].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_RESULTSTART].Name = "Bearbeitungsstart";
      dataGridViewResults.Columns[GRID_COLUMN_RESULTSTART].Visible = false;
      dataGridViewResults.Columns[GRID_COLUMN_RESULTEND].Name = "Bearbeitungsende";
      dataGridViewResults.Columns[GRID_COLUMN_RESULTEND].Visible = false;

      /* Daten setzen */
      strURL = in_strURL;
      strTermURL = in_strTermURL;
      bResultChanged = false;
      listTypes = new List<string>(in_astrTypes);
      // Opened read-only; a null key means no earlier session saved a layout.
      RegistryKey rk = Registry.CurrentUser.OpenSubKey(strRegPath);
      if (rk != null)
      {
        int nWidth = (int)rk.GetValue("width", 0);
        int nHeight = (int)rk.GetValue("height", 0);
        // The sentinel stands for "not stored", because 0 and negative coordinates are valid
        // window positions, for example on a monitor left of the primary one.
        int nTop = (int)rk.GetValue("top", -999999999);
        int nLeft = (int)rk.GetValue("left", -999999999);
        // Bounds are restored only when all four values were found and the size is positive;
        // otherwise the designer start position applies.
        if ((nWidth > 0) && (nHeight > 0) && (nLeft != -999999999) && (nTop != -999999999))
        {
          StartPosition = FormStartPosition.Manual;
          DesktopBounds = new Rectangle(nLeft, nTop, nWidth, nHeight);
        }
        // A stored 0 or a missing value keeps the designer splitter distance.
        int nSplitter1 = (int)rk.GetValue("splitter1", 0);
        if (nSplitter1 > 0)
        {
          splitContainer1.SplitterDistance = nSplitter1;
        }
        int nSplitter2 = (int)rk.GetValue("splitter2", 0);
        if (nSplitter2 > 0)
        {
          splitContainer2.SplitterDistance = nSplitter2;
        }
        rk.Close();
      }
      // The placeholder test works on the constructor argument, so the mode is fixed for the life
      // of the form.
      bUseRESTful = in_strURL.IndexOf("%TERM%") >= 0;
    }

    /* Methode zum Finden des Suchbegriffs (Die Eingabe wird sowohl in lcidSource als auch in lcidDest gebraucht) - Rückgabe gibt an wieviele Ergebnisse abgerufen werden */
    public int SetTerm(string in_strTerm, int in_lcidSource = 1031, int in_lcidDest = 1031)
    {
      /* Changed-Event ausschalten, da wir ja beim Setzen des Textes unten hier auslösen - brauchen wir aber, da in den weiteren Zeilen die Auswahl in der Textbox verändert wird */
      tbResult.TextChanged -= tbResult_TextChanged;

      /* Variablen setzen */
      bResultChanged = false;
      // Re-enables the replace controls that tbResult_TextChanged may have turned off during an
      // earlier check.
      btnReplace.Enabled = true;
      cbReplacements.Enabled = true;
      tbOriginal.Text = in_strTerm;
      // Original and result start out equal. This is why the result-position columns can be filled
      // with the same values as the start/end columns.
      tbResult.Text = in_strTerm;
      strResult = in_strTerm;

      /* GridView leeren */
      dataGridViewResults.Rows.Clear();

      // SOAP path: the service returns an XML string with result elements. Each one carries a term
      // with id and type attributes, definitions per LCID, preferred alternatives with termID, and
      // one or more position elements with s and e.
      if (!bUseRESTful)
      {
        /* Default-Binding */
        WSHttpBinding binding = new WSHttpBinding(SecurityMode.None);
        EndpointAddress endpoint = new EndpointAddress(strURL);

        /* Proxy erstellen */
        SearchTermsServiceClient proxy = new SearchTermsServiceClient(binding, endpoint);

        /* Methode der Schnittstelle aufrufen */
        var strResult = proxy.GetTerms(in_strTerm, in_lcidSource, in_lcidDest);

        /* Ausgabe bearbeiten */
        var xResults = XDocument.Parse(strResult);

        // The query is lazy; it is evaluated inside the foreach below, so XML shape errors show up
        // there, not here.
        var results = from r in xResults.Descendants("result")
                      select new
                      {
                        // Casting an XElement to string yields null when the element is absent.
                        // The attribute reads in the next lines, however, go through
                        // Element("term") without such a guard.
                        term = (string)r.Element("term"),
                        id = (string)r.Element("term").Attribute("id"),
                        type = (string)r.Element("term").Attribute("type"),
                        descriptions = from d in r.Elements("definitions").Elements("definition")
                                       where (int)d.Attribute("lcid") == in_lcidSource
                                       select d.Value,
                        preferred = from p in r.Elements("preferred")
                                    select new
                                    {
                                      term = p.Value,
                                      id = (string)p.Attribute("termID")
                                    },
                        position = from e in r.Elements("position")
                                   select new
                                   {
                                     s = (string)e.Attribute("s"),
                                     e = (string)e.Attribute("e")
                                   }
                      };

        // One grid row is added per position of the result, so a term that occurs twice in the
        // input gives two rows with the same suggestions.
        foreach (var result in results)
        {
          string strTerm = result.term;
          string strId = result.id;
          string strType = result.type;
          string strTypeDisplay = "";
          // Maps the service type to a German display label; "none" is shown as Normal, and
          // unknown types are shown as they are.
          switch (strType)
          {
            case "DoNotUse": { strTypeDisplay = "Verboten"; } break;
            case "Synonym": { strTypeDisplay = "Synonym"; } break;
            case "Recommended": { strTypeDisplay = "Empfohlen"; } break;
            case "Normal": { strTypeDisplay = "Normal"; } break;
            case "none": { strTypeDisplay = "Normal"; } break;
            default: { strTypeDisplay = strType.ToString(); } break;
          }
          // Only the first definition in the source LCID is used. It becomes the tooltip of the
          // term and of every filled suggestion slot.
          string strDescription = result.descriptions.FirstOrDefault();
          // Nine fixed slots match the nine suggestion column pairs; empty strings rather than
          // nulls keep later ToString and IsNullOrEmpty checks uniform.
          string[] astrPreferred = { "", "", "", "", "", "", "", "" , "" };
          string[] astrPreferredId = { "", "", "", "", "", "", "", "" , "" };
          string[] astrPreferredDescription = { "", "", "", "", "", "", "", "", "" };
          int nPreferredIndex = 0;
          foreach (var preferred in result.preferred)
          {
            // Suggestions beyond the ninth are dropped.
            if (nPreferredIndex < 9)
            {
              astrPreferred[nPreferredIndex] = (preferred.term == null ? "" : preferred.term);
              astrPreferredId[nPreferredIndex] = (preferred.id == null ? "" : preferred.id);
              astrPreferredDescription[nPreferredIndex] = (strDescription == null ? "" : strDescription);
              nPreferredIndex++;
            }
          }
          foreach (var position in result.position)
          {
            // When there is no suggestion, the first suggestion column falls back to the term
            // itself with its own id and description. The combo box default then leaves the text
            // unchanged if Replace is pressed.
            string strTermResult = (string.IsNullOrEmpty(astrPreferred[0]) ? strTerm : astrPreferred[0]);
            string strTermId = (string.IsNullOrEmpty(astrPreferred[0]) ? strId : astrPreferredId[0]);
            string strTermDescription = (string.IsNullOrEmpty(astrPreferred[0]) ? strDescription : astrPreferredDescription[0]);
            string[] astrRow = { 
                               strType, 
                               strTypeDisplay, 
                               strTerm, 
                               strId, 
                               strTermResult,
                               strTermId,
                               astrPreferred[1], 
                               astrPreferredId[1], 
                               astrPreferred[2],
                               astrPreferredId[2],
                               astrPreferred[3],
                               astrPreferredId[3], 
                               astrPreferred[4],
                               astrPreferredId[4],
                               astrPreferred[5],
                               astrPreferredId[5],
                               astrPreferred[6],
                               astrPreferredId[6], 
                               astrPreferred[7],
                               astrPreferredId[7],
                               astrPreferred[8],
                               astrPreferredId[8],
                               position.s,
                               position.e,
                               position.s,
                               position.e
                               };
            // The row values follow the column constants in order, from internal type up to result
            // end.
            int nRow = dataGridViewResults.Rows.Add( astrRow );
            // Tooltips are set per cell, because the grid's built-in tooltips are off and
            // CellMouseEnter shows them itself.
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_TERM].ToolTipText = strDescription;
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED1].ToolTipText = strTermDescription;
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED2].ToolTipText = astrPreferredDescription[1];
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED3].ToolTipText = astrPreferredDescription[2];
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED4].ToolTipText = astrPreferredDescription[3];
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED5].ToolTipText = astrPreferredDescription[4];
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED6].ToolTipText = astrPreferredDescription[5];
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED7].ToolTipText = astrPreferredDescription[6];
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED8].ToolTipText = astrPreferredDescription[7];
            dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED9].ToolTipText = astrPreferredDescription[8];
          }
        }

        /* Verbindung schließen */
        proxy.Close();
      } else
      {
        /* RESTful-Aufruf */

        string strData = HttpUtility.UrlEncode(in_strTerm);
        // REST path: the input is URL-encoded and put into the template, so characters such as
        // spaces or & stay in one query value.
        HttpWebRequest webRequest = WebRequest.Create(strURL.Replace("%TERM%", strData)) as HttpWebRequest;

        HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
        WebHeaderCollection headers = webResponse.Headers;

        // Falls back to UTF-8 when the response declares no charset.
        Encoding encoding = string.IsNullOrEmpty(webResponse.CharacterSet) ? Encoding.UTF8 : Encoding.GetEncoding(webResponse.CharacterSet);
        using (System.IO.StreamReader sr = new System.IO.StreamReader(webResponse.GetResponseStream(), encoding))
        {
          var strResult = sr.ReadToEnd();

          /* Ausgabe bearbeiten */
          var xResults = XDocument.Parse(strResult);

          XNamespace ns = "http://schemas.datacontract.org/2004/07/SearchTermsServiceLib";
          XNamespace ns_s = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";
          XNamespace ns_i = "http://www.w3.org/2001/XMLSchema-instance";

          // Each SearchResult carries only a forbidden term and its standard synonyms, with no
          // ids, types or positions. That is why the loop below fills those in itself.
          var results = from r in xResults.Descendants(ns + "SearchResult")
                        select new
                        {
                          term = (string)r.Element(ns + "DoNotUseTerm"),
                          preferred = from p in r.Element(ns + "StandardSynonyms").Elements(ns_s + "string")
                                      select new
                                      {
                                        term = p.Value
                                      }
                        };


          foreach (var result in results)
          {
            string strTerm = result.term;
            string strId = "";
            // Every REST hit is typed DoNotUse, and ids stay empty, so double-clicking such rows
            // opens nothing.
            string strType = "DoNotUse";
            string strTypeDisplay = "Verboten";
            string strDescription = "";
            string[] astrPreferred = { "", "", "", "", "", "", "", "", "" };
            string[] astrPreferredId = { "", "", "", "", "", "", "", "", "" };
            string[] astrPreferredDescription = { "", "", "", "", "", "", "", "", "" };
            int nPreferredIndex = 0;
            foreach (var preferred in result.preferred)
            {
              if (nPreferredIndex < 9)
              {
                astrPreferred[nPreferredIndex] = (preferred.term == null ? "" : preferred.term);
                astrPreferredId[nPreferredIndex] = ("");
                astrPreferredDescription[nPreferredIndex] = (strDescription == null ? "" : strDescription);
                nPreferredIndex++;
              }
            }

            /* start und end, d.h. die Position des Suchbegriffs innerhalb der Ausgangssprache (potentiell auch mehrmals möglich, finden wir aber hier selbst raus) */
            List<Position> positions = new List<Position>();
            // Finds every occurrence of the term in the input, ignoring case, and turns the
            // 0-based index into 1-based inclusive positions. Example: input "Die Farbe rot", term
            // "farbe" gives IndexOf 4 and Position(5, 9).
            int i = 0;
            // The empty-term guard is required: IndexOf of an empty string returns i every time,
            // so the loop would never end.
            while (!string.IsNullOrEmpty(strTerm) && (i = in_strTerm.ToLower().IndexOf(strTerm.ToLower(), i)) >= 0)
            {
              positions.Add(new Position(i + 1, i + strTerm.Length));
              // Jumps past the match, so overlapping occurrences are not counted; "aaa" searched
              // for "aa" yields only 1..2.
              i += strTerm.Length;
            }

            foreach (var position in positions)
            {
              string strTermResult = (string.IsNullOrEmpty(astrPreferred[0]) ? strTerm : astrPreferred[0]);
              string strTermId = (string.IsNullOrEmpty(astrPreferred[0]) ? strId : astrPreferredId[0]);
              string strTermDescription = (string.IsNullOrEmpty(astrPreferred[0]) ? strDescription : astrPreferredDescription[0]);
              // Positions are padded to eight digits, so the string sort on the Start column
              // orders them by number ("00000009" before "00000010").
              string[] astrRow = { 
                                 strType, 
                                 strTypeDisplay, 
                                 strTerm, 
                                 strId, 
                                 strTermResult,
                                 strTermId,
                                 astrPreferred[1], 
                                 astrPreferredId[1], 
                                 astrPreferred[2],
                                 astrPreferredId[2],
                                 astrPreferred[3],
                                 astrPreferredId[3], 
                                 astrPreferred[4],
                                 astrPreferredId[4],
                                 astrPreferred[5],
                                 astrPreferredId[5],
                                 astrPreferred[6],
                                 astrPreferredId[6], 
                                 astrPreferred[7],
                                 astrPreferredId[7],
                                 astrPreferred[8],
                                 astrPreferredId[8],
                                 position.s.ToString("D8"),
                                 position.e.ToString("D8"),
                                 position.s.ToString("D8"),
                                 position.e.ToString("D8")
                                 };
              int nRow = dataGridViewResults.Rows.Add(astrRow);
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_TERM].ToolTipText = strDescription;
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED1].ToolTipText = strTermDescription;
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED2].ToolTipText = astrPreferredDescription[1];
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED3].ToolTipText = astrPreferredDescription[2];
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED4].ToolTipText = astrPreferredDescription[3];
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED5].ToolTipText = astrPreferredDescription[4];
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED6].ToolTipText = astrPreferredDescription[5];
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED7].ToolTipText = astrPreferredDescription[6];
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED8].ToolTipText = astrPreferredDescription[7];
              dataGridViewResults.Rows[nRow].Cells[GRID_COLUMN_PREFERRED9].ToolTipText = astrPreferredDescription[8];
            }
          }
        }
      }

      /* alle Zeilen durchgehen und abgelehnte Terme, für die es bereits einen zugelassenen gibt (selbe Position) entfernen */
      /* V2.1: Die bevorzugten Terme werden mitberücksichtigt. Terme, die mehrere bevorzugte Optionen haben, werden jeweils pro Option angehängt.*/
      for (int i = dataGridViewResults.RowCount - 1; i >= 0; i--)
      {
        // Runs backwards over the rows. When an earlier row j is DoNotUse at the same Start and
        // End, row i's suggestions are merged into row j and row i is removed. Going backwards
        // means each removal does not move the indices of rows still to be visited.
        bool bFoundSameDoNotUse = false;
        for (int j = 0; j < i; j++)
        {
          if ((i != j) &&
              (dataGridViewResults.Rows[j].Cells[GRID_COLUMN_TYPE].Value.ToString() == "DoNotUse") &&
              (dataGridViewResults.Rows[j].Cells[GRID_COLUMN_START].Value.ToString() == dataGridViewResults.Rows[i].Cells[GRID_COLUMN_START].Value.ToString()) &&
              (dataGridViewResults.Rows[j].Cells[GRID_COLUMN_END].Value.ToString() == dataGridViewResults.Rows[i].Cells[GRID_COLUMN_END].Value.ToString()))
          {
            // The two arrays map slot k to its suggestion column and its id column, so the nested
            // loops can walk the nine slots by index.
            int[] anPreferredColumns = { GRID_COLUMN_PREFERRED1, GRID_COLUMN_PREFERRED2, GRID_COLUMN_PREFERRED3, GRID_COLUMN_PREFERRED4, GRID_COLUMN_PREFERRED5, GRID_COLUMN_PREFERRED6, GRID_COLUMN_PREFERRED7, GRID_COLUMN_PREFERRED8, GRID_COLUMN_PREFERRED9 };
            int[] anPreferredIdColumns = { GRID_COLUMN_PREFERREDID1, GRID_COLUMN_PREFERREDID2, GRID_COLUMN_PREFERREDID3, GRID_COLUMN_PREFERREDID4, GRID_COLUMN_PREFERREDID5, GRID_COLUMN_PREFERREDID6, GRID_COLUMN_PREFERREDID7, GRID_COLUMN_PREFERREDID8, GRID_COLUMN_PREFERREDID9 };
            for (int k = 0; k < anPreferredColumns.Length; k++)
            {
              // Stops at the first suggestion of row i without an id. REST rows have only empty
              // ids and are therefore never merged, only removed.
              if (string.IsNullOrEmpty((string)dataGridViewResults.Rows[i].Cells[anPreferredIdColumns[k]].Value)) break;
              bool bFoundSamePreferred = false;
              int l = 0;
              // Scans row j's filled slots for the same term and id. On leaving, l is either the
              // first empty slot or 9 when all slots are full.
              for (; l < anPreferredColumns.Length; l++)
              {
                if (string.IsNullOrEmpty((string)dataGridViewResults.Rows[j].Cells[anPreferredIdColumns[l]].Value)) break;
                if (((string)dataGridViewResults.Rows[i].Cells[anPreferredColumns[k]].Value == (string)dataGridViewResults.Rows[j].Cells[anPreferredColumns[l]].Value) &&
                    ((string)dataGridViewResults.Rows[i].Cells[anPreferredIdColumns[k]].Value == (string)dataGridViewResults.Rows[j].Cells[anPreferredIdColumns[l]].Value))
                {
                  bFoundSamePreferred = true;
                }
              }
              // Appends to the first free slot of row j. Example: row j has "Auto"/12 in slot 0
              // and row i has "Wagen"/17. The scan breaks at slot 1, so "Wagen" and its tooltip go
              // into the second suggestion column; with nine slots full the suggestion is dropped.
              if (!bFoundSamePreferred && (l < anPreferredColumns.Length))
              {
                dataGridViewResults.Rows[j].Cells[anPreferredColumns[l]].Value = dataGridViewResults.Rows[i].Cells[anPreferredColumns[k]].Value;
                dataGridViewResults.Rows[j].Cells[anPreferredColumns[l]].ToolTipText = dataGridViewResults.Rows[i].Cells[anPreferredColumns[k]].ToolTipText;
                dataGridViewResults.Rows[j].Cells[anPreferredIdColumns[l]].Value = dataGridViewResults.Rows[i].Cells[anPreferredIdColumns[k]].Value;
                dataGridViewResults.Rows[j].Cells[anPreferredIdColumns[l]].ToolTipText = dataGridViewResults.Rows[i].Cells[anPreferredIdColumns[k]].ToolTipText;
              }
            }
            bFoundSameDoNotUse = true;
          }
        }
        // Removes row i once any earlier DoNotUse row covered the same position.
        if (bFoundSameDoNotUse) dataGridViewResults.Rows.RemoveAt(i);
      }

      /* alle Zeilen durchgehen und Typen (Empfohlen / Zugelassen) ausfiltern, die nicht enthalten sein sollen */
      for (int i = dataGridViewResults.RowCount - 1; i >= 0; i--)
      {
        // Filtering comes after merging, so suggestions of a removed type can still have been
        // merged into a kept DoNotUse row.
        if (!listTypes.Contains(dataGridViewResults.Rows[i].Cells[GRID_COLUMN_TYPE].Value.ToString()))
        {
          dataGridViewResults.Rows.RemoveAt(i);
        }
      }

      /* alle Zeilen nach Start sortieren, damit sie in der richtigen Reihenfolge stehen */
      dataGridViewResults.Sort(dataGridViewResults.Columns[GRID_COLUMN_START], System.ComponentModel.ListSortDirection.Ascending);

      /* Changed-Event wieder einschalten */
      tbResult.TextChanged += tbResult_TextChanged;

      // The count is taken after merging and filtering, so the caller sees 0 when nothing needs
      // attention.
      return (dataGridViewResults.RowCount);
    }

    /// <summary>
    /// Returns the input of the last SetTerm until the form closes; after any close, OK or Cancel,
    /// it returns the edited text, so the caller has to check DialogResult.
    /// </summary>
    public string GetTerm()
    {
      return (strResult);
    }

    /* 
     * Auswahlevent (=Wechsel vom Suchbegriff) wenn der Benutzer eine andere Zeile im Suchergebnis auswählt
     */
    private void OnDataGridViewResult_RowEnter(object sender, DataGridViewCellEventArgs e)
    {
      // Fires when the current row changes, including moves by the Next button and by code, and
      // fills the detail controls from that row.
      tbType.Text = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_TYPEDISPLAY].Value.ToString();
      tbTerm.Text = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_TERM].Value.ToString();

      // The combo box lists only the non-empty suggestion columns, and its text starts at the
      // first suggestion, which is the term itself when there is none.
      cbReplacements.Items.Clear();
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED1].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED1].Value.ToString());
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED2].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED2].Value.ToString());
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED3].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED3].Value.ToString());
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED4].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED4].Value.ToString());
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED5].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED5].Value.ToString());
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED6].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED6].Value.ToString());
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED7].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED7].Value.ToString());
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED8].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED8].Value.ToString());
      if (!string.IsNullOrEmpty(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED9].Value.ToString())) cbReplacements.Items.Add(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED9].Value.ToString());
      cbReplacements.Text = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERRED1].Value.ToString();

      // Turns the 1-based inclusive positions into a 0-based start and a length. Example: Start 5,
      // End 9 gives Select(4, 5); HideSelection=false keeps the highlight visible while the grid
      // has focus.
      tbOriginal.Select(int.Parse(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_START].Value.ToString()) - 1, int.Parse(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_END].Value.ToString()) - int.Parse(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_START].Value.ToString()) + 1);
      // After a manual edit, the stored result positions may point at the wrong text, so only the
      // original gets highlighted.
      if (!bResultChanged)
      {
        tbResult.Select(int.Parse(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_RESULTSTART].Value.ToString()) - 1, int.Parse(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_RESULTEND].Value.ToString()) - int.Parse(dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_RESULTSTART].Value.ToString()) + 1);
      }
    }

    /* Button zum Ersetzen gedrückt */
    private void btnReplace_Click(object sender, EventArgs e)
    {
      /* Text-Changed-Event abkoppeln, da ich den Preferierten starten wollte. Text-Changed reagierte auf die Änderungen, in anschließenden Code (Positionen in der Auswahl etc.) und änderte die Werte */
      tbResult.TextChanged -= tbResult_TextChanged;

      // Without a current row there are no positions, so the click does nothing apart from
      // reattaching the handler.
      if (dataGridViewResults.CurrentRow != null)
      {
        /* Text in der Ergebnistabelle verändern */
        int nResultStart = int.Parse(dataGridViewResults.CurrentRow.Cells[GRID_COLUMN_RESULTSTART].Value.ToString());
        int nResultEnd = int.Parse(dataGridViewResults.CurrentRow.Cells[GRID_COLUMN_RESULTEND].Value.ToString());
        // Length of the range being replaced, from the inclusive end.
        int nCurrentCharCount = (nResultEnd - nResultStart + 1);

        tbResult.Select(nResultStart - 1, nCurrentCharCount);
        // Rebuilds the text with Remove plus Insert at the 0-based start. Setting Text this way
        // would normally fire TextChanged, which is why the handler was detached.
        tbResult.Text = tbResult.Text.Remove(nResultStart - 1, nCurrentCharCount).Insert(nResultStart - 1, cbReplacements.Text);

        /* Zeilen entfernen und Positionen in anderen Zeilen korrigieren */
        int nChangeCharCount = cbReplacements.Text.Length - nCurrentCharCount;
        int i = 0;
        // A while loop is used because rows are removed in place; i advances only when the row
        // stays.
        while (i < dataGridViewResults.RowCount)
        {
          int nRowResultStart = int.Parse(dataGridViewResults.Rows[i].Cells[GRID_COLUMN_RESULTSTART].Value.ToString());
          int nRowResultEnd = int.Parse(dataGridViewResults.Rows[i].Cells[GRID_COLUMN_RESULTEND].Value.ToString());

          // Rows entirely behind the replaced range move by the length difference. With +2, a
          // later row at 11..13 becomes 13..15, padded to eight digits like the REST positions.
          if (nRowResultStart > nResultEnd)
          {
            /* wenn die Zeile hinter der Änderung im Original steht, dann müssen diese Positionen um die Differenz geändert werden */
            dataGridViewResults.Rows[i].Cells[GRID_COLUMN_RESULTSTART].Value = (nRowResultStart + nChangeCharCount).ToString("D8");
          }
          if (nRowResultEnd > nResultEnd)
          {
            /* wenn die Zeile hinter der Änderung im Original steht, dann müssen diese Positionen um die Ditterenz geändert werden */
            dataGridViewResults.Rows[i].Cells[GRID_COLUMN_RESULTEND].Value = (nRowResultEnd + nChangeCharCount).ToString("D8");
          }
          // Tests the values read before the shift. A row whose start or end falls inside the
          // replaced range, including the current row, is removed because that text is gone. A row
          // that spans the whole range keeps its start, and its end is moved.
          if (((nRowResultStart >= nResultStart) && (nRowResultStart <= nResultEnd)) ||
              ((nRowResultEnd >= nResultStart) && (nRowResultEnd <= nResultEnd)))
          {
            /* wenn die Zeile innerhalb des Bereiches in der Beabreitungsergebnisses liegt, Zeile löschen, da wir hier nichts mehr warnen müssen, anschließend direkt wieder mit index i + 1 versuchen, da ja i bereits gelöscht wurde */
            dataGridViewResults.Rows.RemoveAt(i);
          }
          else
          {
            /* wenn die Zeile im letzten if nicht gelöscht wurde, zur nächsten Zeile */
            i++;
          }
        }
      }

      /* Text-Changed-Event wieder einschalten */
      tbResult.TextChanged += tbResult_TextChanged;
    }

    /* In der Ergebnistabelle eine Zeile nach unten springen */
    private void btnNext_Click(object sender, EventArgs e)
    {
      // Does nothing on the last row or with no current row.
      if ((dataGridViewResults.CurrentRow != null) && (dataGridViewResults.CurrentRow.Index < dataGridViewResults.Rows.Count - 1))
      {
        // Moves to the next row through a visible cell, since the type column is hidden and the
        // grid does not accept an invisible cell as current. The move fires RowEnter, which
        // updates the details.
        dataGridViewResults.CurrentCell = dataGridViewResults.Rows[dataGridViewResults.CurrentRow.Index + 1].Cells[GRID_COLUMN_TYPEDISPLAY];
      }
    }

    /* Bei Schliessen des Dialoges in strResult den bearbeiteten Text speichern */
    private void AcrossCheckTerms_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Runs for every kind of close, so strResult holds the edited text even when the user
      // cancels.
      strResult = tbResult.Text;

      // Opened writable. CreateSubKey is called only when the key does not exist yet, and the key
      // is then opened again for writing.
      RegistryKey rk = Registry.CurrentUser.OpenSubKey(strRegPath, true);
      if (rk == null)
      {
        Registry.CurrentUser.CreateSubKey(strRegPath);
        rk = Registry.CurrentUser.OpenSubKey(strRegPath, true);
      }
      if (rk != null)
      {
        // Values are written as ints, so the constructor's (int) casts read them back on the next
        // start.
        rk.SetValue("width", DesktopBounds.Width);
        rk.SetValue("height", DesktopBounds.Height);
        rk.SetValue("top", DesktopBounds.Y);
        rk.SetValue("left", DesktopBounds.X);
        rk.SetValue("splitter1", splitContainer1.SplitterDistance);
        rk.SetValue("splitter2", splitContainer2.SplitterDistance);
        rk.Close();
      }
    }

    /* Event in Ergebnisliste "ab die post" ausgelöst, wenn Doppelklick auf dem Ergebnis und dieses d.h. eine TermID hat */
    private void dataGridViewResults_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
      // Only the term column and the nine suggestion columns map to an id column; a double-click
      // anywhere else leaves the id null.
      string strTermId = null;
      // Negative row indices mean the header was clicked, and that has no cells to read.
      if (e.RowIndex >= 0)
      {
        switch ((ColumnNameResults)e.ColumnIndex)
        {
          case ColumnNameResults.GRID_COLUMN_TERM: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_ID].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED1: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID1].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED2: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID2].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED3: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID3].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED4: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID4].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED5: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID5].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED6: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID6].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED7: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID7].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED8: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID8].Value.ToString(); } break;
          case ColumnNameResults.GRID_COLUMN_PREFERRED9: { strTermId = dataGridViewResults.Rows[e.RowIndex].Cells[GRID_COLUMN_PREFERREDID9].Value.ToString(); } break;
        }
        if (!string.IsNullOrEmpty(strTermId))
        {
          // The id is escaped before it is put into the template, and the resulting URL is handed
          // to the shell to open.
          Process.Start(strTermURL.Replace("%TERMID%", Uri.EscapeDataString(strTermId)));
        }
      }
    }

    /* Klick auf einen Vorschlag in der Ergebnisliste übernimmt diesen als Ersetzung */
    private void dataGridViewResults_CellClick(object sender, DataGridViewCellEventArgs e)
    {
      // A single click on a filled suggestion cell makes it the replacement text. Clicks on empty
      // cells or other columns keep the current combo box text.
      string strTerm = null;
      if (e.RowIndex >= 0)
      {
        switch ((ColumnNameResults)e.ColumnIndex)
        {
          case ColumnNameResults.GRID_COLUMN_PREFERRED1:
          case ColumnNameResults.GRID_COLUMN_PREFERRED2:
          case ColumnNameResults.GRID_COLUMN_PREFERRED3:
          case ColumnNameResults.GRID_COLUMN_PREFERRED4:
          case ColumnNameResults.GRID_COLUMN_PREFERRED5:
          case ColumnNameResults.GRID_COLUMN_PREFERRED6:
          case ColumnNameResults.GRID_COLUMN_PREFERRED7:
          case ColumnNameResults.GRID_COLUMN_PREFERRED8:
          case ColumnNameResults.GRID_COLUMN_PREFERRED9: 
          { 
            strTerm = dataGridViewResults.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(); 
            if (!string.IsNullOrEmpty(strTerm))
            {
              cbReplacements.Text = strTerm;
            }
          } break;
        }
      }
    }

    /* Text des Ergebnisses von Hand verändert - Ersetzen ist dann nicht mehr möglich, da die Positionen nicht mehr stimmen */
    private void tbResult_TextChanged(object sender, EventArgs e)
    {
      // Any edit by the user turns replacing off for the rest of this check, since the result
      // positions in the grid can no longer be trusted. SetTerm turns it on again.
      cbReplacements.Enabled = false;
      btnReplace.Enabled = false;
      bResultChanged = true;
    }

    /* Hover über dem DataGridView ausgelöst, wenn man die Maus über einer Zelle stehen lässt - Zelle zu holen und schauen ob diese einen Tooltip hat und diesen gegebenenfalls anzeigen */
    private void dataGridViewResults_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
    {
      // Custom tooltip, because ShowCellToolTips is off in the designer. Only cells that got a
      // non-empty tooltip in SetTerm show one, with the cell value as the title.
      if ((e.ColumnIndex >= 0) &&
          (e.RowIndex >= 0) &&
          (!string.IsNullOrEmpty(dataGridViewResults[e.ColumnIndex, e.RowIndex].ToolTipText)))
      {
        // The zero-size label at the panel's top-left corner is the anchor. The mouse position is
        // converted to its client coordinates and offset by 10 pixels, so the tip appears just
        // below and right of the pointer.
        var point = lblTooltipRef.PointToClient(Control.MousePosition);
        point.Offset(10, 10);
        toolTipDataGridView.ToolTipTitle = dataGridViewResults[e.ColumnIndex, e.RowIndex].Value.ToString();
        // The int.MaxValue duration keeps the tip up until CellMouseLeave hides it.
        toolTipDataGridView.Show(dataGridViewResults[e.ColumnIndex, e.RowIndex].ToolTipText, lblTooltipRef, point, int.MaxValue);
      }
    }

    /* Mauspfeil hat die Zelle verlassen - Tooltip verbergen */
    private void dataGridViewResults_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
    {
      // Hides it on the same anchor label used by Show, which is needed for the ToolTip to find
      // the shown tip.
      toolTipDataGridView.Hide(lblTooltipRef);
    }
  }
}
