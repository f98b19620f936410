/*
 * Splits and rebuilds the composite document identifier passed between callers and the connector:
 * number, index and object id joined by '@'. Implicit conversions let it travel as a plain string
 * in both directions.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace draderex.DMS.CIMDatabase
{
    public class ForeignId
    {
        public string ZNummer { get; set; }
        public string ZIndex { get; set; }
        public string CdbfObjectId { get; set; }

        public ForeignId(string foreignId)
        {
            if (foreignId != null)
            {
                // For "A@B@C" the three parts fill in order. "A" alone fills only ZNummer, and any
                // parts beyond the third are ignored.
                string[] parts = foreignId.Split('@');
                if (parts.Length >= 1)
                {
                    this.ZNummer = parts[0];
                }
                if (parts.Length >= 2)
                {
                    this.ZIndex = parts[1];
                }
                if (parts.Length >= 3)
                {
                    this.CdbfObjectId = parts[2];
                }

            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator string(ForeignId foreignId)
        {
            if (foreignId == null)
            {
                return null;
            }
            // The '@' after the number is always written, but the object id only when it is set,
            // so ZNummer "A" with no index and no id gives "A@".
            return (String.IsNullOrEmpty(foreignId.ZNummer) ? "" : foreignId.ZNummer) + "@" +
            (String.IsNullOrEmpty(foreignId.ZIndex) ? "" : foreignId.ZIndex) +
            (String.IsNullOrEmpty(foreignId.CdbfObjectId) ? "" : "@" + foreignId.CdbfObjectId);
        }
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator ForeignId(string foreignId)
        {

            // A null string becomes an empty identifier, which converts back to "@" rather than
            // null.
            return new ForeignId(foreignId == null ? "" : foreignId);
        }
    }
}
