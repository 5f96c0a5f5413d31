/*
 * Packs a translation key with indexed arguments into a line-based text form, reads that text
 * back, and formats a translated pattern with the stored arguments. Encode builds the object,
 * serializes it with ToString and decodes the result again, throwing unless the key and every
 * argument come back the same. Decode turns any text it cannot read into a plain key with
 * IsEncoded false, and Format then returns the translated text unchanged. Only strings and
 * DateTime values can be written; other argument types throw NotImplementedException during
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Calbedex.Shared.Util {
    public class LanguageEncoding {
        public static implicit operator string(LanguageEncoding v) {
            // A null encoding converts to an empty string rather than null.
            return v?.ToString() ?? "";
        }
        public string Key;
        public Dictionary<int, object> Arguments = new Dictionary<int, object>();

        /// <summary>
        /// True only for objects from Encode or a successful Decode; a plain key from Decode leaves
        /// it false.
        /// </summary>
        public bool IsEncoded;

        public override string ToString() {
            // The first line is key="..." and each further line is index=value, so key "greet"
            // with argument "Bob" gives key="greet" followed by 0="Bob".
            var sb = new StringBuilder("key=" + Serialize(Key) + "\n");
            sb.Append(string.Join("\n", Arguments.Select(a => a.Key+"="+Serialize(a.Value))));
            return sb.ToString().TrimEnd('\n');
        }

        public static LanguageEncoding Encode(string key, params object[] arguments) {
            var encoding = new LanguageEncoding() { Key = key, IsEncoded = true };
            int idx = 0;
            // Iterates a copy because the loop writes truncated dates back into the caller's
            // arguments array.
            foreach (var arg in arguments.ToArray()) {
                if (arg is DateTime dt) {
                    // Drops fractions of a second, since the "s" text format keeps whole seconds
                    // only and the round-trip check below would otherwise fail for most times; the
                    // rebuilt value has DateTimeKind.Unspecified.
                    dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
                    arguments[idx] = dt;
                    encoding.Arguments.Add(idx, dt);
                } else {
                    encoding.Arguments.Add(idx, arg);
                }
                idx++;
            }
            var encoded = encoding.ToString();
            var decoding = Decode(encoded);
            if (!decoding.IsEncoded) {
                throw new ArgumentException("Could not encode and decode to the same: " + encoded);
            }
            if (decoding.Key != key) {
                throw new ArgumentException("Could not encode and decode to the same: " + encoded);
            }
            // Decoded strings keep line breaks in escaped form, so the original is escaped the
            // same way before comparing: "a", newline, "b" is written with a backslash-n pair and
            // read back with that pair. A key containing a line break also comes back escaped, so
            // the key check above throws for it.
            foreach (var arg in decoding.Arguments) {
                var original = arguments[arg.Key];
                if (original is string) {
                    original = EncodeString((string)original);
                }
                if (!original.Equals(arg.Value)) {
                    throw new ArgumentException("Could not encode and decode to the same: " + encoded);
                }
            }
            return encoding;
        }

        public static LanguageEncoding Decode(string encodedText) {
            // Text that does not start with key=" is never an encoding, so the whole text becomes
            // the Key.
            if (!encodedText.StartsWith("key=\"")) {
                return new LanguageEncoding() { Key = encodedText };
            }
            var lines = encodedText.Split('\n');
            string key = null;
            var arguments = new Dictionary<int, object>();
            foreach (var line in lines) {
                var pair = Split2(line);
                if (pair == null) {
                    // A single unreadable line makes the whole text a plain key instead of a
                    // partial encoding.
                    return new LanguageEncoding() { Key = encodedText };
                }
                // Lines whose name is neither "key" nor an integer are skipped; a repeated "key"
                // line keeps the last value.
                if (pair.Value.Key == "key") {
                    key = (string)pair.Value.Value;
                } else if (int.TryParse(pair.Value.Key, out var argidx)) {
                    if (arguments.ContainsKey(argidx)) {
                        return new LanguageEncoding() { Key = encodedText };
                    }
                    arguments.Add(argidx, pair.Value.Value);
                }
            }
            if (string.IsNullOrWhiteSpace(key)) {
                return new LanguageEncoding() { Key = encodedText };
            }
            return new LanguageEncoding() { Key = key, Arguments = arguments, IsEncoded = true };
        }

        static IEnumerable<string> ConvertToString(IEnumerable<object> arguments) {
            foreach (var argument in arguments) {
                yield return ConvertToString(argument);
            }
        }
        static string ConvertToString(object argument) {
            if (argument is string) {
                return (string)argument;
            } else if (argument is int) {
                return ((int)argument).ToString();
            } else if (argument is DateTime) {
                var dt = (DateTime)argument;
                return "date(" + dt.ToString("s") + ")";
            } else {
                throw new NotImplementedException();
            }
        }

        static KeyValuePair<string, object>? Split2(string line) {
            int first = line.IndexOf("=");
            // Needs a non-empty name before the first '=', so a line starting with '=' or lacking
            // one is rejected; any later '=' signs belong to the value.
            if (first <= 0) {
                return null;
            }
            var key = line.Substring(0, first);
            var valueSerialized = line.Substring(first + 1);
            var value = Deserialize(valueSerialized);
            if (value == null) {
                return null;
            }
            return new KeyValuePair<string, object>(key, value);
        }

        static object Deserialize(string val) {
            // A quoted value is returned without its outer quotes and with escapes left as they
            // are.
            if (val.StartsWith("\"") && val.EndsWith("\"")) {
                if (val.Contains("\n")) {
                    return null;
                }
                return val.Substring(1, val.Length - 2);
            } else if (val.StartsWith("date(") && val.EndsWith(")")) {
                var first = "date(".Length;
                // Takes the text between "date(" and the final parenthesis and accepts it only in
                // the sortable "s" pattern under the invariant culture.
                if (DateTime.TryParseExact(val.Substring(first, val.Length - 1 - first), "s",
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var date)) {
                    return date;
                }
                return null;
            } else {
                return null;
            }
        }

        static string Serialize(object val) {
            if (val == null) {
                throw new ArgumentNullException("The value cannot be null, specify an empty value");
            }
            if (val is string) {
                return Serialize((string)val);
            } else if (val is DateTime) {
                return Serialize((DateTime)val);
            } else {
                throw new NotImplementedException();
            }
        }
        static string Serialize(DateTime val) {
            var strVal = val.ToString("s");
            return "date(" + strVal + ")";
        }
        static string Serialize(string val) {
            var strVal = EncodeString(val);
            return "\"" + strVal + "\"";
        }
        static string EncodeString(string value) {
            return value.Replace("\r\n", "\n").Replace("\n", "\\n");
        }

        /// <summary>
        /// Takes a formattable string (i.e. {0}, {1:2}, {2}) relative to the indices of the encodings arguments and formats with the arguments.
        /// IMPORTANT: This assumes the argument indicies provided in the encoding remain constant, so if the translatedKey is "Weeknr {1} {2}" the argument with index 1 will end up at position 0 in the format string.
        /// </summary>
        public string Format(string translatedKey) {
            return Format(translatedKey, null);
        }
        public string Format(string translatedKey, Func<object, string> argumentFormatter) {
            if (!this.IsEncoded) {
                return translatedKey;
            }
            if (string.IsNullOrEmpty(translatedKey)) {
                throw new ArgumentException("no translated key supplied. Use languageEncoding.Key key if necessary");
            }
            // DefaultArgumentFormatter throws for DateTime arguments, so encodings that carry
            // dates need a custom formatter here.
            Func<object, string> format = argumentFormatter ?? DefaultArgumentFormatter;
            // Arguments are ordered by index and placed in consecutive slots, so decoded indices 1
            // and 3 fill {0} and {1} of the pattern.
            var formatArguments = Arguments.OrderBy(a => a.Key).Select(a => format(a.Value));
            return string.Format(translatedKey, formatArguments.Cast<object>().ToArray());
        }
        string DefaultArgumentFormatter(object value) {
            if (value is DateTime) {
                throw new NotImplementedException();
            }
            return value.ToString();
        }
    }
}
