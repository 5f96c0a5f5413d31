using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Calbedex.Shared.Util {
    public class XmlUtilities {
        public const string newLineIdentifier = "\r\n";

        /// <summary>
        /// MakeXmlSafe applies these in order before stripping. Vertical tab and its character
        /// reference become newlines, curly double quotes become straight ones, and \x13 becomes a
        /// space.
        /// </summary>
        static readonly KeyValuePair<string, string>[] search2Replacement = {
            new KeyValuePair<string, string>("\v", newLineIdentifier),
            new KeyValuePair<string, string>("&#xB;", newLineIdentifier),
            new KeyValuePair<string, string>("”", "\""),
            new KeyValuePair<string, string>("“", "\""),
            new KeyValuePair<string, string>("\x13", " "),
        };
        /// <summary>
        /// Every match is a character outside the listed allowed ranges, or a
        /// surrogate half that is not part of a pair.
        /// </summary>
        static string invalidChars =
        @"[^" +
            @"\x09" + // == #x9 == 9 == horizontal tab 
            @"\x0A" + // == #xA == 10 == line feed mapping to #xD #xA
            @"\x0D" + // == #xD == 13 == carriage Return
            @"\x20-\uD7FF" + // Since we are using the unencoded string as input we have to account for these two extra characters
            @"\uE000-\uFFFD" +
            @"\uD800-\uDFFF" + // #x10000-#x10FFFF arrive as surrogate pairs; lone halves are matched below
        @"]" +
        @"|[\uD800-\uDBFF](?![\uDC00-\uDFFF])|(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]";

        /// <summary>
        /// False if any replacement source is present or any character matches the disallowed
        /// class. Unlike MakeXmlSafe, null is not accepted.
        /// </summary>
        public static bool IsXmlSafe(string value) {
            foreach (var replacement in search2Replacement) {
                if (value.Contains(replacement.Key)) {
                    return false;
                }
            }
            return !Regex.IsMatch(value, invalidChars);
        }
        public static string MakeXmlSafe(string value, string customNewLine = null) {
            if(value == null) {
                return value;
            }
            foreach(var replacement in search2Replacement) {
                var repl = replacement.Value;
                // customNewLine swaps only the newline targets; the other replacements stay fixed.
                if(customNewLine != null && repl == newLineIdentifier) {
                    repl = customNewLine;
                }
                value = value.Replace(replacement.Key, repl);
            }
            // Disallowed characters are removed, not replaced.
            return Regex.Replace(value, invalidChars, "");
        }
        public static string GetHtmlNewLine() {
            return "<br>";
        }
        public static string EscapeXmlString(string value) {
            // Escapes < > & " and ' as XML entities.
            return System.Security.SecurityElement.Escape(value);
        }
    }
}
