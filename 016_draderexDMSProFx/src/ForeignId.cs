/*
 * Wraps a document's profile Guid and converts implicitly to and from its braced text form. Null
 * or empty text maps to a null ForeignId.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;

namespace draderex.DMS.ProFx
{
    public class ForeignId
    {
        public Guid ProfileGuid { get; set; }

        public ForeignId()
        {
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "guid")]
        public ForeignId(Guid profileGuid)
        {
            this.ProfileGuid = profileGuid;
        }

        public ForeignId(string foreignId)
        {
            if (!string.IsNullOrEmpty(foreignId))
            {
                // Guid accepts several text layouts, while unparseable text throws
                // FormatException. Null or empty input leaves ProfileGuid at its default.
                this.ProfileGuid = new Guid(foreignId);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator string(ForeignId foreignId)
        {
            if (null == foreignId)
            {
                return null;
            }

            // Format "B" wraps the hyphenated digits in braces, so any accepted input form comes
            // back as {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
            return foreignId.ProfileGuid.ToString("B");
        }

        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator ForeignId(string foreignId)
        {
            if (string.IsNullOrEmpty(foreignId))
            {
                return null;
            }

            return new ForeignId(foreignId);
        }
    }
}
