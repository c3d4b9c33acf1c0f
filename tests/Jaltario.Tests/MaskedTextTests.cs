using System.Globalization;
using Jaltario.Core.MaskedText;
using Xunit;

namespace Jaltario.Tests
{
    public class MaskedTextTests
    {
        private const string PhoneMask = "+7 (000) 000-00-00";
        private const string CardMask = "**** **** **** *******";

        private static MaskedTextProvider Phone()
        {
            return new MaskedTextProvider(PhoneMask, CultureInfo.InvariantCulture) { PromptChar = '_' };
        }

        /// <summary>
        /// Types key by key the way the input behavior does: each key goes to the next empty edit
        /// position.
        /// </summary>
        private static void Type(MaskedTextProvider provider, string keys)
        {
            foreach (var key in keys)
            {
                provider.InsertAt(key.ToString(), provider.FindUnassignedEditPositionFrom(0, true));
            }
        }

        [Fact]
        public void PhoneNumberTypedIntoMaskIsFormattedAndComplete()
        {
            var provider = Phone();

            Type(provider, "9123");
            Assert.Equal("+7 (912) 3__-__-__", provider.ToDisplayString());
            Assert.Equal("+7 (912) 3", provider.ToShortDisplayString());
            Assert.NotEqual(MaskedTextProvider.InvalidIndex, provider.FindUnassignedEditPositionFrom(0, true));

            Type(provider, "456789");
            Assert.Equal("+7 (912) 345-67-89", provider.ToDisplayString());
            Assert.Equal("9123456789", provider.ToString(false, false));
            Assert.Equal(10, provider.AssignedEditPositionCount);
            Assert.Equal(MaskedTextProvider.InvalidIndex, provider.FindUnassignedEditPositionFrom(0, true));

            // A full mask takes no more digits.
            Assert.False(provider.InsertAt("1", 4));
            Assert.Equal("+7 (912) 345-67-89", provider.ToDisplayString());
        }

        [Fact]
        public void CardNumberTypedIntoMaskIsFormattedAndComplete()
        {
            var provider = new MaskedTextProvider(CardMask);

            provider.TolerantSet("4276 1234-5678 9012");
            Assert.Equal("4276 1234 5678 9012", provider.ToShortDisplayString());
            Assert.Equal("4276 1234 5678 9012   ", provider.ToDisplayString());
            Assert.Equal(16, provider.AssignedEditPositionCount);
            Assert.NotEqual(MaskedTextProvider.InvalidIndex, provider.FindUnassignedEditPositionFrom(0, true));

            provider.TolerantSet("4276123456789012345");
            Assert.Equal("4276 1234 5678 9012345", provider.ToDisplayString());
            Assert.Equal(MaskedTextProvider.InvalidIndex, provider.FindUnassignedEditPositionFrom(0, true));

            var tail = new MaskedTextProvider("**** ****");
            tail.TolerantSet("****5678");
            Assert.Equal("**** 5678", tail.ToDisplayString());
        }

        [Fact]
        public void InsertAndRemoveShiftTheFollowingInputAndFailWithoutChange()
        {
            var provider = Phone();
            Type(provider, "91245");

            // Inserting before "45" pushes it right, across the literals.
            Assert.True(provider.InsertAt("3", 7));
            Assert.Equal("+7 (912) 345-__-__", provider.ToDisplayString());

            // Removing a digit pulls the rest left.
            Assert.True(provider.RemoveAt(5));
            Assert.Equal("+7 (923) 45_-__-__", provider.ToDisplayString());

            // A letter does not fit a digit position: nothing of the insert is kept.
            Assert.False(provider.InsertAt("1x", 4));
            Assert.Equal("+7 (923) 45_-__-__", provider.ToDisplayString());

            Assert.False(provider.IsEditPosition(3));
            Assert.True(provider.IsEditPosition(4));
            Assert.False(provider.RemoveAt(18));
        }

        [Fact]
        public void PositionRulesApplyCaseLettersAndSpaces()
        {
            var upper = new MaskedTextProvider(">LL|L-00");
            upper.TolerantSet("abc12");
            Assert.Equal("ABc-12", upper.ToDisplayString());
            Assert.Equal(6, upper.Length);

            var ascii = new MaskedTextProvider("LL") { AsciiOnly = true };
            Assert.False(ascii.InsertAt("ж", 0));
            Assert.True(ascii.InsertAt("z", 0));

            // With ResetOnSpace a typed space leaves the position empty; without it a '9' position
            // stores the space.
            var reset = new MaskedTextProvider("999") { PromptChar = '_' };
            Assert.True(reset.InsertAt(" 1", 0));
            Assert.Equal("_1_", reset.ToDisplayString());

            var keep = new MaskedTextProvider("999") { PromptChar = '_', ResetOnSpace = false };
            Assert.True(keep.InsertAt(" 1", 0));
            Assert.Equal(" 1_", keep.ToDisplayString());
        }
    }
}
