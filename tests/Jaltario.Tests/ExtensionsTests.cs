/*
 * Pins the number and text helpers that the app uses for amounts in server and display form, and
 * the windows-1251 encoding helper, with one fixed input per call.
 */
using Jaltario.Core.Encodings;
using Jaltario.Core.Extensions;
using Xunit;

namespace Jaltario.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void AmountsReadAndWriteInServerAndDisplayForm()
        {
            Assert.Equal(1234.5, "1234.5".ParseServer());
            // A null string reads as 0 instead of throwing.
            Assert.Equal(0, ((string)null).ParseServer());
            Assert.Equal(1234.56, "1 234,56".ParseDisplay());
            Assert.Equal("1 234,50", 1234.5.ToDisplayString());
            Assert.Equal("2,5", 2.5.ToDisplayString("{0:0.##}"));
            Assert.Equal("1234.56", 1234.56.ToServerString());
            Assert.Equal("a b", "a \t\n b".TrimMiddle());
            Assert.Equal("Abc", "abc".ToUpperFirstChar());
        }

        [Fact]
        public void ParseServer_ReadsADecimalCommaAsTyped()
        {
            // A comma typed as the decimal mark still reads as a decimal value.
            Assert.Equal(250.5, "250,50".ParseServer());
        }

        [Fact]
        public void Cp1251RefusesWhatItCannotCarry()
        {
            var cyrillic = "Перевод №1";
            var emoji = "Ок 😀";

            Assert.False(CP1251Encoding.CheckUnavailableSymbols(ref cyrillic));
            Assert.True(CP1251Encoding.CheckUnavailableSymbols(ref emoji));
            // The emoji is two UTF-16 code units, so it becomes two question marks.
            Assert.Equal("Ок ??", CP1251Encoding.ReplaceUnavailableSymbols(emoji));
            Assert.Equal("%CF%F0%E8+1", CP1251Encoding.GetUrlEncodedString("При 1"));
            Assert.Equal("При", CP1251Encoding.CP1251.GetString(CP1251Encoding.CP1251.GetBytes("При")));
        }
    }
}
