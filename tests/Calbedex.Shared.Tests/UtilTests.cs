/*
 * Tests for several utilities. These are the language encoding of keys with arguments, and the
 * random number helpers. They also cover recursive walks over a small fixed tree, text for meters
 * as feet and inches, and XML text checks, cleaning and escaping. The encoding tests pin the exact
 * text layout and which texts Decode declines to treat as encoded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Shared.Util;
using Xunit;

namespace Calbedex.Shared.Tests {
    public class UtilTests {
        [Fact]
        public void EncodeWritesKeyAndArguments() {
            // The CRLF inside the argument is written as an escaped \n, and the date is written
            // without its 500 milliseconds.
            string text = LanguageEncoding.Encode("Week {0} from {1}", "12\r\nb", new DateTime(2024, 3, 1, 12, 0, 0, 500));
            Assert.Equal("key=\"Week {0} from {1}\"\n0=\"12\\nb\"\n1=date(2024-03-01T12:00:00)", text);
            // With no arguments only the key line is written; the result is cast to string.
            Assert.Equal("key=\"k\"", (string)LanguageEncoding.Encode("k"));
        }

        [Fact]
        public void EncodeRefusesWhatCannotRoundTrip() {
            // A key with a line break, a null argument and an integer argument are each refused.
            Assert.Throws<ArgumentException>(() => LanguageEncoding.Encode("two\nlines"));
            Assert.Throws<ArgumentNullException>(() => LanguageEncoding.Encode("k", (object)null));
            Assert.Throws<NotImplementedException>(() => LanguageEncoding.Encode("k", 5));
        }

        [Fact]
        public void DecodeReadsEncodedText() {
            var date = new DateTime(2024, 3, 1, 12, 0, 0);
            // An '=' inside an argument survives the round trip, and the date has no milliseconds,
            // so it compares equal.
            var decoded = LanguageEncoding.Decode(LanguageEncoding.Encode("k", "a=b", date));
            Assert.True(decoded.IsEncoded);
            Assert.Equal("k", decoded.Key);
            Assert.Equal("a=b", decoded.Arguments[0]);
            Assert.Equal(date, decoded.Arguments[1]);
        }

        [Theory]
        [InlineData("Just a key")]
        [InlineData("key=\"k\"\n0=\"a\"\n0=\"b\"")]
        [InlineData("key=\"k\"\nno separator")]
        [InlineData("key=\" \"")]
        public void DecodeTreatsOtherTextAsPlainKey(string text) {
            // Plain text, a repeated index, a line without '=' and a blank key all fall back to a
            // plain key. The whole text becomes Key, there are no arguments, and Format returns
            // the translation unchanged.
            var decoded = LanguageEncoding.Decode(text);
            Assert.False(decoded.IsEncoded);
            Assert.Equal(text, decoded.Key);
            Assert.Empty(decoded.Arguments);
            Assert.Equal("translated", decoded.Format("translated"));
        }

        [Fact]
        public void FormatFillsTranslatedKey() {
            var encoded = LanguageEncoding.Encode("{0}+{1}", "a", "b");
            // Arguments fill the translated pattern by index, so {1}-{0} swaps them into b-a.
            Assert.Equal("b-a", encoded.Format("{1}-{0}"));
            Assert.Equal("b-a", LanguageEncoding.Decode(encoded).Format("{1}-{0}"));
            // An empty translation is refused.
            Assert.Throws<ArgumentException>(() => encoded.Format(""));
        }

        [Fact]
        public void FormatNeedsAFormatterForDates() {
            // Indices 0 and 2 are given, and the test expects the date stored under 2 to fill {1}.
            var decoded = LanguageEncoding.Decode("key=\"k\"\n0=\"a\"\n2=date(2024-03-01T12:00:00)");
            // A date argument cannot be formatted without a formatter callback.
            Assert.Throws<NotImplementedException>(() => decoded.Format("{0} {1}"));
            Assert.Equal("a 2024", decoded.Format("{0} {1}", v => v is DateTime d ? d.Year.ToString() : v.ToString()));
        }

        [Fact]
        public void RandomNumbers() {
            var doubles = Enumerable.Range(0, 1000).Select(i => RandomGenerator.GetNextDouble()).ToList();
            // Every double must lie in [0, 1), and 1000 draws must hit both halves.
            Assert.All(doubles, d => Assert.InRange(d, 0.0, 0.999999999999));
            Assert.Contains(doubles, d => d < 0.5);
            Assert.Contains(doubles, d => d >= 0.5);
            var longs = Enumerable.Range(0, 100).Select(i => RandomGenerator.GetNextLong()).ToList();
            Assert.Contains(longs, l => l < 0);
            // The 100 longs must all differ and include negatives.
            Assert.Equal(100, longs.Distinct().Count());
            Assert.NotEqual(RandomGenerator.GetNextLongUnsigned(), RandomGenerator.GetNextLongUnsigned());
            Assert.Contains(Enumerable.Range(0, 100).Select(i => RandomGenerator.GetNext()), n => n < 0);
            // GetNextUnsigned must reach values an int could not hold.
            Assert.Contains(Enumerable.Range(0, 100).Select(i => RandomGenerator.GetNextUnsigned()), n => n > int.MaxValue);
        }

        class Node {
            public string Name;
            public List<Node> Children;
            public Node(string name, params Node[] children) {
                Name = name;
                // Leaves keep a null child list, so the walkers must treat null children as none.
                Children = children.Length == 0 ? null : children.ToList();
            }
        }

        static readonly Node[] Tree = { new Node("a", new Node("a1", new Node("a11")), new Node("a2")), new Node("b") };

        static string Names(IEnumerable<Node> nodes) {
            return string.Join(" ", nodes.Select(n => n.Name));
        }

        [Fact]
        public void RecursiveUtilitiesWalkTree() {
            // ToList walks depth first, parents before children.
            Assert.Equal("a a1 a11 a2 b", Names(RecursiveUtilities.ToList(Tree, n => n.Children)));
            // Where still descends below nodes that fail the test: a1 and a11 match under a, which
            // itself does not.
            Assert.Equal("a1 a11", Names(RecursiveUtilities.Where(Tree, n => n.Children, n => n.Name.StartsWith("a1"))));
            Assert.Equal("a", RecursiveUtilities.First(Tree, n => n.Children, n => n.Name.StartsWith("a")).Name);
            // Passing false visits children before parents, so the first match is the deepest one,
            // a11.
            Assert.Equal("a11", RecursiveUtilities.First(Tree, n => n.Children, n => n.Name.StartsWith("a"), false).Name);
            Assert.Null(RecursiveUtilities.First(Tree, n => n.Children, n => n.Name == "c"));
            var visited = new List<Node>();
            // With false, ForEach also visits children first: a11 a1 a2 a b.
            RecursiveUtilities.ForEach(Tree, n => n.Children, visited.Add, false);
            Assert.Equal("a11 a1 a2 a b", Names(visited));
            // Select builds results bottom-up: each node gets its children's results, or null for
            // a leaf.
            var described = RecursiveUtilities.Select(Tree, n => n.Children,
                (Node n, List<string> children) => n.Name + (children == null ? "" : "(" + string.Join(",", children) + ")"));
            Assert.Equal(new[] { "a(a1(a11),a2)", "b" }, described);
            // A null root collection gives null, not an empty list.
            Assert.Null(RecursiveUtilities.ToList(null, (Node n) => n.Children));
        }

        [Fact]
        public void MetersAsFeetInchesAndEighths() {
            // 1 m is about 39.37 in, that is 3 ft 3.37 in, and 3.37 rounds to the nearest eighth,
            // 3⅜.
            Assert.Equal("3'-3⅜\"", UnitConversions.MeterDistanceToImperialFIEString(1));
        }

        [Fact]
        public void XmlTextIsCheckedCleanedAndEscaped() {
            // Tab, CR and LF are allowed, and so is a surrogate pair forming an emoji; control
            // characters and curly quotes are not.
            Assert.True(XmlUtilities.IsXmlSafe("plain\ttext\r\n"));
            Assert.False(XmlUtilities.IsXmlSafe("bad\x01"));
            Assert.False(XmlUtilities.IsXmlSafe("“quoted”"));
            Assert.True(XmlUtilities.IsXmlSafe("emoji 😀"));
            Assert.Equal("a\r\nb \"c\"d😀", XmlUtilities.MakeXmlSafe("a\vb\x13“c”d\x01😀\uD800"));
            // With an HTML newline, both a raw vertical tab and its character reference &#xB;
            // become <br>.
            Assert.Equal("a<br>b<br>c", XmlUtilities.MakeXmlSafe("a\vb&#xB;c", XmlUtilities.GetHtmlNewLine()));
            Assert.Null(XmlUtilities.MakeXmlSafe(null));
            // All five XML special characters are replaced by entities.
            Assert.Equal("&lt;a href=&quot;x&quot;&gt;&amp;&apos;", XmlUtilities.EscapeXmlString("<a href=\"x\">&'"));
        }
    }
}
