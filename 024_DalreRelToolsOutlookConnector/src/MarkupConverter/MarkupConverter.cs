using System;

namespace MarkupConverter {
	/// <summary>
	/// Converts markup between formats; RTF to HTML is done by RtfPipe, so no WPF document is needed.
	/// </summary>
	public class MarkupConverter {

		/// <summary>
		/// Returns the HTML of an RTF text, e.g. "{\rtf1 Hello}" gives a div holding "Hello".
		/// </summary>
		public string ConvertRtfToHtml( string rtfText ) {
			if( string.IsNullOrEmpty( rtfText ) ) {
				return "";
			}
			return RtfPipe.Rtf.ToHtml( rtfText );
		} // end ConvertRtfToHtml

	} // end class MarkupConverter
} // end namespace MarkupConverter
