using Jaltario.Common.Utils;
using Jaltario.Core.MaskedText;
using Xunit;

namespace Jaltario.Tests
{
    public class MaskedTextTests
    {
        [Fact]
        public void PhoneNumberTypedIntoItsMask_IsFormattedAndCompleteOnlyWithAllDigits()
        {
            var mask = new MaskedTextProvider("+7 (000) 000-00-00");

            // Letters fit no digit position and are refused without changing the text.
            Assert.False(mask.InsertAt("91a", 4));
            Assert.True(mask.InsertAt("916123", 4));
            Assert.Equal("+7 (916) 123", mask.ToShortDisplayString());
            Assert.NotEqual(10, mask.AssignedEditPositionCount);

            mask.TolerantSet("9161234567");
            Assert.Equal("+7 (916) 123-45-67", mask.ToDisplayString());
            Assert.Equal(10, mask.AssignedEditPositionCount);
            Assert.Equal("9161234567", mask.ToString(false, false));
        }

        [Fact]
        public void CardNumbersAreShownInTheCardMask_WholeOrByTheirTail()
        {
            // Separators typed with the number are dropped; unfilled positions show as spaces.
            Assert.Equal("4276 1234 5678 9012   ", "4276 1234-5678 9012".Formated());

            // A transfer to a card shows it masked, by its last four digits.
            Assert.Equal("**** 5678", CardNumberHelper.Formated(CardNumberHelper.Masked("1234 5678 1234 5678"), true));
        }
    }
}
