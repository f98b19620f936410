using System;
using System.IO;

using System.Runtime.InteropServices;

using System.Diagnostics;

using System.Collections.Generic;	// for List<string>

using Microsoft.Office.Interop.Outlook;



namespace DalreRel.Tools.Outlook.Connector {

public class MailItem {

	public string attachmentDisplayName = "Open this object to see the linked documents inside draderex.erp";

	private const string Pre_HTMLBody = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 3.2//EN\">\r\n<HTML>\r\n<HEAD>\r\n<META NAME=\"Generator\" CONTENT=\"MS Exchange Server version rmj.rmm.rup.rpr\">\r\n<TITLE></TITLE>\r\n</HEAD>\r\n<BODY>\r\n<!-- Converted from text/rtf format -->\r\n\r\n";
	private const string Pst_HTMLBody = "</BODY>\r\n</HTML>";
	private const string Fbk_HTMLBody = "<BODY>";

	/// <summary>
	/// Creates a new mail item.
	/// </summary>
	/// <param name="to">The specified To: recipient</param>
	/// <param name="cc">CC recipient</param>
	/// <param name="bcc">BCC recipient</param>
	/// <param name="subject">The subject of this item</param>
	/// <param name="body">Body of message</param>
	/// <param name="bodyformat">Name of the body format without the olFormat prefix: 
	/// Plain		= Plain text format. 
	/// HTML		= HTML format. 
	/// RichText	= RTF format. 
	/// Unspecified or empty = the item's format is kept.
	/// </param>
	/// <param name="display">Specifies if this item should be displayed; empty, "true" or "1" display it</param>
	/// <param name="attachmentFile">Attachment files passed in @_@ seperated</param>
	/// <param name="athCaret">Used when body is HTML.  Marker in the body after which the text is inserted</param>
	/// <param name="nbsp">Used when body is HTML.  Placeholder after the marker that is replaced by the text</param>
	/// <returns>0 on success, 1 on failure</returns>
	public int Add(
	  string to
	, string cc
	, string bcc
	, string subject
	, string body
	, string bodyformat
	, string attachmentFile
	, string athCaret
	, string nbsp
	, string display
	) {

		int result = 0;

		try {
			// Only "true" or "1" in any case, or an empty or null value, display the draft;
			// anything else, e.g. "yes", keeps it hidden.
			bool shouldDisplayItem = string.IsNullOrEmpty(display) || new List<string> { "true", "1" }.Contains(display.ToLower());
			
			Application appApplication	= new Application();
			Microsoft.Office.Interop.Outlook.MailItem mailItem			= (Microsoft.Office.Interop.Outlook.MailItem)appApplication.CreateItem( OlItemType.olMailItem );

			mailItem.To = to;
			mailItem.CC = cc;
			mailItem.BCC = bcc;

			mailItem.Subject = subject;

			OlBodyFormat bodyFormatNew;
			// The caller passes the name without its prefix, e.g. "HTML" becomes olFormatHTML; an
			// unknown name falls back to Unspecified, which keeps the item's own format.
			if( !Enum.TryParse<OlBodyFormat>( "olFormat" + (string.IsNullOrEmpty(bodyformat) ? "Unspecified" : bodyformat), true, out bodyFormatNew ) ) {
				bodyFormatNew = OlBodyFormat.olFormatUnspecified;
			}

			OlBodyFormat bodyFormatOriginal = mailItem.BodyFormat;
			// bodyFormatOriginal then holds the format in force and decides how the body is merged
			// below.
			if ( bodyFormatNew != OlBodyFormat.olFormatUnspecified && bodyFormatNew != bodyFormatOriginal ) {
				bodyFormatOriginal = bodyFormatNew;
				mailItem.BodyFormat = bodyFormatOriginal;
			}

			// this creates the item's inspector prior to updating it's body with the html text
			Microsoft.Office.Interop.Outlook.Inspector inspector = mailItem.GetInspector;

			if (body == null)
				body = "";

			// An RTF body is only turned into HTML when the item is RTF or HTML; for plain text
			// the raw RTF is kept as is.
			if( !string.IsNullOrWhiteSpace(body) && body.StartsWith( @"{\rtf1" ) ) {
				// RTF to HTML	
				if ( bodyFormatOriginal == OlBodyFormat.olFormatRichText || bodyFormatOriginal == OlBodyFormat.olFormatHTML ) {
					body = new MarkupConverter.MarkupConverter().ConvertRtfToHtml( body );
				} // end if( bodyFormatOriginal == OlBodyFormat.olFormatRichText )
			} // end if( !string.IsNullOrWhiteSpace(body) && body.StartsWith( @"{\rtf1" ) )

			if ( !string.IsNullOrEmpty( body ) ) {
				switch ( bodyFormatOriginal ) {
					case OlBodyFormat.olFormatHTML: {
						#region ...

						// The marker is searched first, then known caret paragraphs, then a plain
						// paragraph, then the body tag; the text replaces the first placeholder
						// found after it.
						string athenaCaret		= string.IsNullOrEmpty( athCaret ) ? "<p class=MsoNormal id=\"_AthCaret\">" : athCaret;
						string nbspSpecifier	= string.IsNullOrEmpty( nbsp ) ? "&nbsp;" : nbsp;
						string tag				= null;
						int iCaret				= -1;
						int iNbsp				= -1;
						string body_			= mailItem.HTMLBody;
						bool fFound				= false;


						if (iCaret < 0)
							iCaret = body_.IndexOf(athenaCaret);
						if (iCaret < 0)
							iCaret = body_.IndexOf(@"<p class=MsoNormal id=""_AthCaret"">");
						if (iCaret < 0)
							iCaret = body_.IndexOf(@"<p id=""_AthCaret"">");
						if (iCaret < 0)
							iCaret = body_.IndexOf(@"<p class=MsoNormal>");
						if (iCaret < 0)
							iCaret = body_.IndexOf(@"<body ");
						// A match at index zero counts as not found, so the text is then put in
						// front of the whole HTML.
						if (iCaret > 0) {
							if (iNbsp < 0)
							{
								tag = string.Format("<o:p>{0}</o:p>", nbspSpecifier);
								iNbsp = body_.IndexOf(tag, iCaret);
							}
							if (iNbsp < 0)
							{
								tag = nbspSpecifier;
								iNbsp = body_.IndexOf(tag, iCaret);
							}
							if (iNbsp < 0)
							{
								tag = @"<o:p>&nbsp;</o:p>";
								iNbsp = body_.IndexOf(tag, iCaret);
							}
							if (iNbsp < 0)
							{
								tag = @"&nbsp;";
								iNbsp = body_.IndexOf(tag, iCaret);
							}
							if (iNbsp > 0) {
								// Only the placeholder is cut out, e.g. "<o:p>&nbsp;</o:p>" of 17
								// characters, keeping the marker and everything round it.
								body_ = body_.Substring(0, iNbsp) + body + body_.Substring(iNbsp + tag.Length);
								fFound = true;
							}
						}
						if (fFound)
						{
							mailItem.HTMLBody = body_;
						} else
						{
							mailItem.HTMLBody = body + body_;
						}
						#endregion ...

						break;
					} // end case OlBodyFormat.olFormatHTML
					case OlBodyFormat.olFormatRichText: {
						// An RTF item with no HTML gets a full HTML shell around the text;
						// otherwise the text goes right after the known header or after the first
						// body tag.
						if (String.IsNullOrEmpty( mailItem.HTMLBody )) {
							mailItem.HTMLBody = Pre_HTMLBody + body + Pst_HTMLBody;
						} else {
							if (mailItem.HTMLBody.Contains( Pre_HTMLBody )) {
								mailItem.HTMLBody = mailItem.HTMLBody.Replace( Pre_HTMLBody, Pre_HTMLBody + body );
							} else {
								mailItem.HTMLBody = mailItem.HTMLBody.Replace( Fbk_HTMLBody, Fbk_HTMLBody + body );
							}
						}
						break;
					}
					default:
						// Plain text goes in front of any signature or text already present.
						mailItem.Body = body + mailItem.Body;
						break;
				}
			}

			// Attachment Support
			if ( !string.IsNullOrEmpty(attachmentFile) ) {
				string theSingleAttachmentForNow = attachmentFile; // "c:\\Document.docx@_@c:\\testDoc.doc"

				// Files are split on "@_@", e.g. "c:\\a.docx@_@c:\\b.doc" gives two; empty parts
				// are dropped and missing files are skipped with a warning.
				string[] attachments = theSingleAttachmentForNow.Split(new string[] { "@_@" }, StringSplitOptions.RemoveEmptyEntries);
				int attachmentIndex = 1;

				foreach (string attachment in attachments) {
					if (File.Exists(attachment)) {
						// Positions count up only for files that exist, so they stay consecutive.
						mailItem.Attachments.Add(attachment, OlAttachmentType.olByValue, attachmentIndex++, Path.GetFileName(attachment));
					} else {
						Trace.TraceWarning(string.Format("Skipping mail attachment file '{0}'. File does not exist.", attachment));
					}
				}
			}

			if ( shouldDisplayItem ) {
				mailItem.Display(null);
			} else {
				mailItem.Save();
			}
		}
		catch ( System.Exception ex ) {
			// Any failure, including a missing mail client, gives 1 instead of throwing, so
			// callers must check the result.
			result = 1;

			Trace.TraceError( "Unable to add new mail item: {0}", ex );
		}

        return result;

	} // end Add

} // end class MailItem
} // end namespace DalreRel.Tools.Outlook.Connector
