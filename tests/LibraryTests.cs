// Rules of the plain library code: Csv, Easing, RichTextParser, StringTable, GenericUtils.
using System.Collections.Generic;
using System.Globalization;
using EvnoVia;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LibraryTests : World
    {
        [Fact]
        public void CsvQuotedFieldsBlankLinesAndEmptyCells()
        {
            // Quotes keep a comma or a line break inside one field, and a doubled quote stands for
            // one quote. Only an unquoted line break ends a row, so "h" starts row 2.
            var rows = Csv.Parse("a,\"b,c\",\"d\ne\",\"f\"\"g\"\nh");
            Assert.Equal(new[] { "a", "b,c", "d\ne", "f\"g" }, rows[0]);
            Assert.Equal(new[] { "h" }, rows[1]);
            // A blank line is one empty field and empty cells stay.
            rows = Csv.Parse("a,,b\r\n\r\nc,\nd");
            Assert.Equal(4, rows.Count);
            Assert.Equal(new[] { "a", "", "b" }, rows[0]);
            Assert.Equal(new[] { "" }, rows[1]);
            Assert.Equal(new[] { "c", "" }, rows[2]);
            Assert.Equal(new[] { "d" }, rows[3]);
        }

        [Fact]
        public void EasingCurves()
        {
            // Constant is a step: 0 for any t below 1, then 1.
            Assert.Equal(0f, Easing.Ease(0.99f, EasingType.Constant));
            Assert.Equal(1f, Easing.Ease(1f, EasingType.Constant));
            Assert.Equal(0.25f, Easing.Ease(0.25f, EasingType.Linear));
            // The expected values fit t² for EaseIn (0.5 → 0.25) and 1 − (1 − t)² for EaseOut (0.5
            // → 0.75). For EaseInOut they fit a two-halves curve: 2t² = 0.125 at 0.25, mirrored to
            // 0.875 at 0.75.
            Assert.Equal(0.25f, Easing.Ease(0.5f, EasingType.EaseIn));
            Assert.Equal(0.75f, Easing.Ease(0.5f, EasingType.EaseOut));
            Assert.Equal(0.125f, Easing.Ease(0.25f, EasingType.EaseInOut));
            Assert.Equal(0.875f, Easing.Ease(0.75f, EasingType.EaseInOut));
            // The cubic forms follow the same pattern: 0.5³ = 0.125, 1 − 0.5³ = 0.875, and 4t³ =
            // 0.0625 at 0.25, mirrored to 0.9375 at 0.75.
            Assert.Equal(0.125f, Easing.Ease(0.5f, EasingType.EaseInCubic));
            Assert.Equal(0.875f, Easing.Ease(0.5f, EasingType.EaseOutCubic));
            Assert.Equal(0.0625f, Easing.Ease(0.25f, EasingType.EaseInOutCubic));
            Assert.Equal(0.9375f, Easing.Ease(0.75f, EasingType.EaseInOutCubic));
            // An EasingType value outside the enum throws ArgumentException instead of returning a
            // value.
            Assert.Throws<System.ArgumentException>(() => Easing.Ease(0.5f, (EasingType)99));
        }

        [Fact]
        public void RichTextTagsAreNamedTypedOrNone()
        {
            // Parsing starts at the given index, here 1, where the '<' is. Tag keeps the whole
            // bracketed text, while Name drops the attribute after '='.
            var open = RichTextParser.ParseTag("a<color=red>b", 1);
            Assert.Equal(("<color=red>", "color", RichTextTagType.Opening), (open.Tag, open.Name, open.Type));
            // Spaces inside the brackets are trimmed from the name, and a leading '/' makes the
            // tag Closing.
            var close = RichTextParser.ParseTag("< /b >", 0);
            Assert.Equal(("b", RichTextTagType.Closing), (close.Name, close.Type));
            // A self-closing tag keeps its trailing slash in the name, so callers comparing names
            // get "br/".
            var self = RichTextParser.ParseTag("<br/>", 0);
            Assert.Equal(("br/", RichTextTagType.SelfClosing), (self.Name, self.Type));
            // No tag without brackets or when another opens.
            Assert.Null(RichTextParser.ParseTag("x<b>", 0));
            Assert.Null(RichTextParser.ParseTag("<a<b>", 0));
            Assert.Null(RichTextParser.ParseTag("<open", 0));
        }

        static StringTable Table()
        {
            // Each entry's list follows the order of SupportedCultures: index 0 holds the en-US
            // text and index 1 the fr-FR text. The first culture is the fallback.
            var table = new StringTable();
            table.SupportedCultures.Add(new CultureInfo("en-US"));
            table.SupportedCultures.Add(new CultureInfo("fr-FR"));
            table.Text["Hello"] = new List<string> { "Hello", "Bonjour" };
            return table;
        }

        [Fact]
        public void StringTableTrimsKeysReturnsUnknownOnesAndFallsBackToTheFirstCulture()
        {
            var table = Table();
            table.ActiveCulture = new CultureInfo("fr-FR");
            // Surrounding spaces and a trailing carriage return are trimmed from the key before
            // lookup.
            Assert.Equal("Bonjour", table["Hello\r"]);
            Assert.Equal("Bonjour", table[" Hello "]);
            // A missing key comes back unchanged and logs a warning instead of throwing.
            Assert.Equal("Bye", table["Bye"]);
            Assert.Contains("Warning: Missing localised string: 'Bye'.", Out);
            Assert.Equal("", table[""]);
            // An unknown culture falls back to the first.
            table.ActiveCulture = new CultureInfo("de-DE");
            Assert.Contains("Error: Missing culture: de-DE", Out);
            // Setting an unsupported culture logs an error and leaves ActiveCulture on the first
            // supported one, en-US here. Lookups then return index 0.
            Assert.Equal("en-US", table.ActiveCulture.Name);
            Assert.Equal("Hello", table["Hello"]);
        }

        static readonly Color Blue = new Color(0, 0, 1, 1);

        /// <summary>
        /// A 3×1 strip of pure red, green and blue, one colour per pixel, so each filter's mixing
        /// shows in separate channels.
        /// </summary>
        static Texture2D Strip()
        {
            var tex = new Texture2D(3, 1);
            tex.SetPixels(new[] { Color.red, new Color(0, 1, 0, 1), Blue });
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Channels are compared to three decimal places because filtered pixels come from float
        /// arithmetic, and a value such as 1/3 would not match exactly.
        /// </summary>
        static void AssertColor(Color expected, Color actual)
        {
            Assert.Equal(expected.r, actual.r, 3);
            Assert.Equal(expected.g, actual.g, 3);
            Assert.Equal(expected.b, actual.b, 3);
            Assert.Equal(expected.a, actual.a, 3);
        }

        [Fact]
        public void ResizeTextureNearestBilinearAndAverage()
        {
            // Scale 2/3 makes the strip 3 × 2/3 = 2 pixels wide and keeps its height at 1. Nearest
            // filtering takes red for the first pixel and blue, not green, for the second.
            var small = GenericUtils.ResizeTexture(Strip(), GenericUtils.image_filter_type.IMAGE_FILTER_NEAREST, 2f / 3f);
            Assert.Equal((2, 1), (small.width, small.height));
            var px = small.GetPixels();
            AssertColor(Color.red, px[0]);
            AssertColor(Blue, px[1]);
            // Scale 3 gives a 9×3 texture of 27 pixels. Index 26 is the last pixel of the last
            // row, taken from the blue end.
            AssertColor(Blue, GenericUtils.ResizeTexture(Strip(), GenericUtils.image_filter_type.IMAGE_FILTER_NEAREST, 3f).GetPixels()[26]);

            px = GenericUtils.ResizeTexture(Strip(), GenericUtils.image_filter_type.IMAGE_FILTER_BILINEAR, 2f / 3f).GetPixels();
            AssertColor(Color.red, px[0]);
            // Bilinear filtering blends the second output pixel halfway between green and blue.
            AssertColor(new Color(0f, 0.5f, 0.5f, 1f), px[1]);
            // Scale 2 gives 6×2 = 12 pixels, and index 11 at the right end is still pure blue.
            AssertColor(Blue, GenericUtils.ResizeTexture(Strip(), GenericUtils.image_filter_type.IMAGE_FILTER_BILINEAR, 2f).GetPixels()[11]);

            px = GenericUtils.ResizeTexture(Strip(), GenericUtils.image_filter_type.IMAGE_FILTER_AVERAGE, 2f / 3f).GetPixels();
            AssertColor(Color.red, px[0]);
            // Average filtering makes the second pixel the mean of red, green and blue, a third in
            // each channel.
            AssertColor(new Color(1f / 3, 1f / 3, 1f / 3, 1f), px[1]);
        }

        [Fact]
        public void PageContentSplitsAtTheFirstBlankLineAndParsesALinkAtTheStart()
        {
            // The block, picture and link objects built here are handed to GeneratePageContent,
            // and its output is counted under content.
            var content = (RectTransform)Kit.UI("Content").transform;
            var text = Kit.Text("Block", null);
            var image = Kit.Image("Picture", null);
            var link = Kit.UI("Link").AddComponent<TextLink>();
            link._titleText = Kit.Text("Title", link.transform);
            GenericUtils.GeneratePageContent("[link url=\"a\"]b[/link] first part\n\nSee it.",
                "none", text, image, link, content);
            var kids = new List<string>();
            for (var i = 0; i < content.childCount; i++)
            {
                var child = content.GetChild(i);
                var l = child.GetComponent<TextLink>();
                // Each child is named by the first of these components it has: a TextLink by its
                // title, an Image as "image", otherwise by its Text.
                kids.Add(l ? "link " + l._titleText.text : child.GetComponent<Image>() ? "image" : child.GetComponent<Text>().text);
            }
            // The link markup at the very start becomes a link titled "b", preceded by an empty
            // text block. The rest of the first part keeps its leading space, the image goes in at
            // the first blank line, and "See it." follows.
            Assert.Equal(new[] { "", "link b", " first part", "image", "See it." }, kids);
        }
    }
}
