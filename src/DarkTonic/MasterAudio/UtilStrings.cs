/*
 * Trims strings, turning null or empty into an empty string, and escapes &, ' and " as XML
 * entities.
 */
using System;

namespace DarkTonic.MasterAudio {
    public static class UtilStrings {
        public static string TrimSpace(string untrimmed) {
            if (String.IsNullOrEmpty(untrimmed)) {
                return String.Empty;
            }

            return untrimmed.Trim();
        }

        public static string ReplaceUnsafeChars(string source) {
            // Ampersands are replaced first so the entities added below are not escaped a second
            // time.
            source = source.Replace("&", "&amp;");
            source = source.Replace("'", "&apos;");
            source = source.Replace("\"", "&quot;");

            return source;
        }
    }
}
