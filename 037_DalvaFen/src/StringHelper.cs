using System;

namespace DalvaFen {
    internal static class StringHelper {
        /// <summary>
        /// Removes every NUL character. A null or empty input is returned as it is.
        /// </summary>
        public static string NormalizeNull(this string value) {
            if (String.IsNullOrEmpty(value))
                return value;
            return value.Replace('\0'.ToString(), String.Empty);
        }
        /// <summary>
        /// Drops NULs and maps the chars U+0080 to U+009F, which are ANSI bytes read as Latin-1, to
        /// the Windows-1252 glyphs. Codes with no mapping in that range pass through unchanged.
        /// </summary>
        public static string NormalizeAnsi(this string value) {
            if (String.IsNullOrEmpty(value))
                return value;
            // The string is built by concatenation in a loop, so the cost grows quadratically with
            // the length of the input.
            string retString = String.Empty;
            foreach(var chEntry in value) {
                switch ((int)chEntry) {
                    //x00 Null
                    case 0x00:
                        break;

                    //x80 Padding Character (PAD)
                    case 0x80:
                        retString += "€";
                        break;

                    //x81: High Octet Preset (HOP) Unused character

                    //x82 - Break Permitted Here (BPH)
                    case 0x82:
                        retString += "‚";
                        break;

                    //x83 - No Break Here (NBH)
                    case 0x83:
                        retString += "ƒ";
                        break;

                    //x84 - Index (IND)
                    case 0x84:
                        retString += "„";
                        break;

                    //x85 - Next Line (NEL)
                    case 0x85:
                        retString += "…";
                        break;

                    //x86 - Start of Selected Area (SSA)
                    case 0x86:
                        retString += "†";
                        break;

                    //x87 - End of Selected Area (ESA)
                    case 0x87:
                        retString += "‡";
                        break;

                    //x88 - Character Tabulation Set (HTS)
                    case 0x88:
                        retString += "ˆ";
                        break;

                    //x89 - Character Tabulation with Justification (HTJ)
                    case 0x89:
                        retString += "‰";
                        break;

                    //x8A - Line Tabulation Set (VTS)
                    case 0x8A:
                        retString += "Š";
                        break;

                    //x8B - Partial Line Forward (PLD)
                    case 0x8B:
                        retString += "‹";
                        break;

                    //x8C - Partial Line Backward (PLU)
                    case 0x8C:
                        retString += "Œ";
                        break;

                    //x8D - Reverse Line Feed (RI) Unused character

                    //x8E - Single-Shift 2 (SS2)
                    case 0x8E:
                        retString += "Ž";
                        break;

                    //x8F - Single-Shift 3 (SS3) Unused character

                    //x90 - Device Control String (DCS) Unused character

                    //x91 - Private Use 1 (PU1)
                    case 0x91:
                        retString += "‘";
                        break;

                    //x92 - Private Use 2 (PU2)
                    case 0x92:
                        retString += "’";
                        break;

                    //x93 - Set Transmit State (STS)
                    case 0x93:
                        retString += "“";
                        break;

                    //x94 - Cancel character (CCH)
                    case 0x94:
                        retString += "”";
                        break;

                    //x95 - Message Waiting (MW)
                    case 0x95:
                        retString += "•";
                        break;

                    //x96 - Start of Guarded Area (SPA)
                    case 0x96:
                        retString += "–";
                        break;

                    //x97 - End of Guarded Area (EPA)
                    case 0x97:
                        retString += "—";
                        break;

                    //x98 - Start of String (SOS)
                    case 0x98:
                        retString += "˜";
                        break;

                    //x99 - Single Graphic Character Introducer (SGCI)
                    case 0x99:
                        retString += "™";
                        break;

                    //x9A - Single Character Introducer (SCI)
                    case 0x9A:
                        retString += "š";
                        break;

                    //x9B - Control Sequence Introducer (CSI)
                    case 0x9B:
                        retString += "›";
                        break;

                    //x9C - String Terminator (ST)
                    case 0x9C:
                        retString += "œ";
                        break;

                    //x9D - Operating System Command (OSC) Unused character

                    //x9E - Privacy Message (PM)
                    case 0x9E:
                        retString += "ž";
                        break;

                    // Application Program Command (APC)
                    case 0x9F:
                        retString += "Ÿ";
                        break;

                    default:
                        retString += chEntry.ToString();
                        break;
                }
            }
            return retString;
        }
    }
}
