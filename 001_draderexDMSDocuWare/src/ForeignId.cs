/*
 * Holds a document reference made of a file cabinet ID, a numeric document ID and a version, and
 * converts it to and from the text form "cabinet@docId@version". The implicit string conversions
 * let a plain string be passed wherever a ForeignId is expected, and back.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace draderex.DMS.DocuWare {
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Version")]
    public class ForeignId {
        public string FileCabinetId { get; set; }
        public int DocId { get; set; }
        public String Version { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "part+1")]
        public int VersionPart(int part) {
            int result = 0;
            // A missing component yields 0. For example, with Version "2.5", part 1 gives 5 and
            // part 2 gives 0.
            String[] versionComponents = (Version ?? "").Split('.');
            if (versionComponents.Length >= part + 1) {
                if (!Int32.TryParse(versionComponents[part], out result)) {
                    result = part;
                }
            }
            return result;
        }

        /*
         * Constructor without any value
         */
        public ForeignId() { }


        /*
         * Create a new instance and set initial values from a string
         * 
         * @param foreignId - The string to parse
         */
        public ForeignId(String foreignId) {
            if (foreignId != null) {
                String[] foreignIdParts = foreignId.Split('@');

                if (foreignIdParts.Length >= 1) {
                    FileCabinetId = foreignIdParts[0];
                }
                if (foreignIdParts.Length >= 2) {
                    int docId = 0;
                    // A non-numeric document part leaves DocId at its default of 0.
                    if (Int32.TryParse(foreignIdParts[1], out docId)) {
                        DocId = docId;
                    }
                }
                if (foreignIdParts.Length >= 3) {
                    Version = foreignIdParts[2];
                }
            }
        }


        /*
         * Implicit conversion from ForeignId to String
         */
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator String(ForeignId foreignId) {
            // DocId is always written, so an empty instance becomes "@0@".
            return foreignId == null
                ? null
                : (string.IsNullOrEmpty(foreignId.FileCabinetId) ? "" : foreignId.FileCabinetId) + "@" +
                (foreignId.DocId) + "@" +
                (string.IsNullOrEmpty(foreignId.Version) ? "" : foreignId.Version)
                ;
        }


        /*
         * Implicit conversion from a string to a ForeignID
         */
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator ForeignId(String foreignId) {
            // A null string becomes an empty ForeignId with FileCabinetId "" rather than a null
            // reference.
            return new ForeignId(foreignId ?? "");
        }
    }
}
