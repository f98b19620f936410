/*
 * Data classes used by preview code: list view entries, a preview with its links and current
 * position, and single links. PreviewLink turns short type codes into PreviewLinkType and takes
 * its link data as the nested dictionary of an ExternalEventDataValue. Equality for PreviewData
 * and PreviewLink compares only some fields, and each hash code is built from the same fields its
 * Equals uses.
 */
using System;

namespace draderex.Menu.Core.Interfaces
{
	public class ListViewItemDataContainer
	{
		public string Caption;

		public string Link;

		public System.Drawing.Icon Icon;

		public string Group;

		/// <summary>
		/// Group stays null with this constructor.
		/// </summary>
		public ListViewItemDataContainer(string caption, string link, System.Drawing.Icon icon)
		{
			Caption = caption;
			Link = link;
			Icon = icon;
			Group = null;
		}

		public ListViewItemDataContainer(string caption, string link, System.Drawing.Icon icon, string group)
		{
			Caption = caption;
			Link = link;
			Icon = icon;
			Group = group;
		}
	}

	public class PreviewData
	{
		public PreviewDataType Type;

		public string EventId;

		public IntPtr ParentWindow;

		public int CurrentLinkIndex;

		public PreviewLink[] Links;

		public ExternalEventData ExternalEventData;

		public IMdiChildForm ParentBrowser;

		public PreviewData ParentPreview;

		[Obsolete("Obsolete since 2.0.49.0.", true)]
		public PreviewData(PreviewDataType type, string eventId, int currentLink, PreviewLink[] links) : this(type, eventId, currentLink, links, null)
		{
		}

		/// <summary>
		/// ParentWindow, ParentBrowser and ParentPreview are not set here and keep their defaults.
		/// </summary>
		public PreviewData(PreviewDataType type, string eventId, int currentLink, PreviewLink[] links, ExternalEventData externalEventData)
		{
			Type = type;
			EventId = eventId;
			CurrentLinkIndex = currentLink;
			Links = links;
			this.ExternalEventData = externalEventData;
		}

		/// <summary>
		/// Returns null instead of throwing when Links is null or the index is out of range. With
		/// two links, index 2 or -1 gives null.
		/// </summary>
		public PreviewLink CurrentLink {
			get {
				if (Links != null && CurrentLinkIndex >= 0 && Links.Length > CurrentLinkIndex) {
					return Links[CurrentLinkIndex];
				}
				return null;
			}
		}

		public override bool Equals(object obj)
		{
			PreviewData previewData = obj as PreviewData;
			if (previewData == null) {
				return false;
			}
			// Links is compared by reference, so two previews with equal but separate arrays
			// differ. EventId, CurrentLinkIndex and the other fields are ignored.
			bool isEqual = (Type == previewData.Type) & (Links == previewData.Links);
			return isEqual;
		}

		public override int GetHashCode()
		{
			int hashCode = 0;
			hashCode ^= Type.GetHashCode();
			if (Links != null) {
				hashCode ^= Links.GetHashCode();
			}
			return hashCode;
		}
	}

	public class PreviewLink
	{
		public PreviewLinkType Type;

		public string Caption;

		public string Link;

		public string ForeignId;

		public string DocId;

		public PreviewLinkState LinkState;

		public string CorrelationKey;

		public System.Collections.Generic.Dictionary<string, ExternalEventDataValue> LinkData;

		public object Tag { get; set; }

		[Obsolete("Obsolete since 2.0.49.0.", true)]
		public PreviewLink(PreviewLinkType type, string caption, string link, string foreignId) : this(type, caption, link, foreignId, null, null)
		{
		}

		public PreviewLink(PreviewLinkType type, string caption, string link, string foreignId, string docId, ExternalEventDataValue linkData)
		{
			Type = type;
			Caption = caption;
			Link = link;
			ForeignId = foreignId;
			DocId = docId;
			LinkData = linkData;
		}

		[Obsolete("Obsolete since 2.0.49.0.", true)]
		public PreviewLink(string type, string caption, string link, string foreignId) : this(type, caption, link, foreignId, null, null)
		{
		}

		public PreviewLink(string type, string caption, string link, string foreignId, string docId, ExternalEventDataValue linkData)
			: this(ConvertFrom(type), caption, link, foreignId, docId, linkData)
		{
		}

		/// <summary>
		/// Matching ignores case and surrounding spaces, so " FO " maps to Directory, and unknown
		/// codes map to Undefined. type must not be null, since ToLowerInvariant is called on it.
		/// </summary>
		private static PreviewLinkType ConvertFrom(string type)
		{
			switch (type.ToLowerInvariant().Trim()) {
			case "file":
			case "fl":
				return PreviewLinkType.File;
			case "directory":
			case "fo":
			case "dl":
			case "folder":
				return PreviewLinkType.Directory;
			case "fs":
				return PreviewLinkType.ForeignStorage;
			case "ws":
			case "ur":
				return PreviewLinkType.WebSite;
			case "hl":
				return PreviewLinkType.Hyperlink;
			case "ed":
				return PreviewLinkType.Document;
			case "ma":
				return PreviewLinkType.Mail;
			case "ch":
				return PreviewLinkType.Chart;
			default:
				return PreviewLinkType.Undefined;
			}
		}

		public override bool Equals(object obj)
		{
			PreviewLink previewLink = obj as PreviewLink;
			if (previewLink == null) {
				return false;
			}
			// DocId, LinkState, CorrelationKey, LinkData and Tag take no part in equality.
			bool isEqual = (Type == previewLink.Type) & (Caption == previewLink.Caption) & (Link == previewLink.Link) & (ForeignId == previewLink.ForeignId);
			return isEqual;
		}

		public override int GetHashCode()
		{
			// Null strings are left out of the XOR, which matches Equals, where two null fields
			// compare equal.
			int hashCode = 0;
			hashCode ^= Type.GetHashCode();
			if (Caption != null) {
				hashCode ^= Caption.GetHashCode();
			}
			if (Link != null) {
				hashCode ^= Link.GetHashCode();
			}
			if (ForeignId != null) {
				hashCode ^= ForeignId.GetHashCode();
			}
			return hashCode;
		}
	}
}
