/*
 * Parses hand-written XML replies with XmlUtility.XmlStr2Obj into the response types and checks
 * the typed results. These cover status codes and messages, enum and date holders that keep the
 * raw text when a value can't be read, and payment fields that carry either one value or a list of
 * values. One test writes a response with Obj2XmlStr and reads it back. ReadOperations wraps bare
 * operation elements in a payments list response, so the holder tests need only the operation
 * markup.
 */
using System;
using System.Linq;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Payments;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The XML contracts the ERIB stands answer with, read through XmlUtility as the request
    /// managers read them.
    /// </summary>
    public class ContractsTests
    {
        [Fact]
        public void StatusWithAnErrorCode_HasErrors_AndListsErrorsThenWarnings()
        {
            const string xml = "<?xml version=\"1.0\" encoding=\"windows-1251\"?>" +
                               "<response><status><code>1</code>" +
                               "<errors><error><text>Неверный пароль</text></error></errors>" +
                               "<warnings><warning><text>Смените пароль</text></warning></warnings>" +
                               "</status></response>";

            var response = XmlUtility.XmlStr2Obj<EmptyResponse>(xml);

            // A status code of 1 alone makes HasErrors true.
            Assert.Equal(1, response.Status.Code);
            Assert.True(response.HasErrors);
            // AllMessages lists the error texts first, then the warning texts.
            Assert.Equal(new[] { "Неверный пароль", "Смените пароль" }, response.Status.AllMessages.Select(x => x.Text).ToArray());
        }

        [Fact]
        public void ContractWritten_HasTheUtf16DeclarationTheContactsSyncStrips_NoNamespaces_AndReadsBack()
        {
            // The demo stand answers with a written EmptyResponse.
            var xml = new EmptyResponse { Status = new Status { Code = 0 } }.Obj2XmlStr();

            // Written with a UTF-16 declaration and, by the next assert, no namespace attributes.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-16\"?>", xml);
            Assert.DoesNotContain("xmlns", xml);
            // The written text reads back to the same status code of 0.
            Assert.Equal(0, XmlUtility.XmlStr2Obj<EmptyResponse>(xml).Status.Code);
        }

        [Fact]
        public void RegistrationReply_ReadsTheMinimumPinLengthOfItsParameters()
        {
            const string xml = "<response><status><code>0</code></status>" +
                               "<registrationParameters><minimumPINLength>5</minimumPINLength></registrationParameters>" +
                               "</response>";

            var response = XmlUtility.XmlStr2Obj<RegisterAppResponse>(xml);

            // The PIN length is nested in registrationParameters and read as the number 5.
            Assert.Equal(5, response.RegistrationParameters.MinimumPinLength);
        }

        [Fact]
        public void EnumHolder_ReadsAKnownName_AndAnUnknownOneAsMemberZeroKeepingItsText()
        {
            var operations = ReadOperations(
                "<operation><id>1</id><state>EXECUTED</state><form>RurPayment</form></operation>" +
                "<operation><id>2</id><state>SOME_NEW_STATE</state><form>NoSuchForm</form></operation>");

            // A known state name gives HasValue true and the matching member.
            Assert.True(operations[0].State.HasValue);
            Assert.Equal(PaymentState.EXECUTED, operations[0].State.Value);
            Assert.Equal(PaymentFormType.RurPayment, operations[0].Form.Value);

            // An unknown value does not fail the response.
            Assert.False(operations[1].State.HasValue);
            Assert.Equal(default(PaymentState), operations[1].State.Value);
            Assert.Equal("SOME_NEW_STATE", operations[1].State.Text);
            // An unknown form name reads as PaymentFormType.none.
            Assert.Equal(PaymentFormType.none, operations[1].Form.Value);
        }

        [Fact]
        public void DateTimeHolder_ReadsTheServerForm_AnIsoDateWithOffsetInLocalTime_AndKeepsUnreadableText()
        {
            var operations = ReadOperations(
                "<operation><id>1</id><date>14.05.2015T12:34:56</date></operation>" +
                "<operation><id>2</id><date>2015-05-15T08:00:00Z</date></operation>" +
                "<operation><id>3</id><date>yesterday</date></operation>");

            // The server form is day.month.yearThh:mm:ss, so 14.05.2015 reads as 14 May, kept as
            // given.
            Assert.Equal(new DateTime(2015, 5, 14, 12, 34, 56), operations[0].Date.Value);
            // An ISO date with Z is read as UTC and turned into local time.
            Assert.Equal(new DateTimeOffset(2015, 5, 15, 8, 0, 0, TimeSpan.Zero).LocalDateTime, operations[1].Date.Value);

            Assert.False(operations[2].Date.HasValue);
            // Unreadable text gives DateTime.MinValue as Value and no value, while ToString
            // returns the text as sent.
            Assert.Equal(DateTime.MinValue, operations[2].Date.Value);
            Assert.Equal("yesterday", operations[2].Date.ToString());
        }

        [Fact]
        public void PaymentField_ReadsASingleValueAndAChoiceOfValues_UnderTheirKinds()
        {
            const string xml = "<response><status><code>0</code></status><initialData><form>RurPayment</form>" +
                               "<NewRurPayment><buyAmount><name>buyAmount</name><title>Сумма</title><type>money</type>" +
                               "<required>true</required><editable>true</editable><visible>true</visible>" +
                               "<moneyType><value>150.00</value></moneyType></buyAmount>" +
                               "<cardFields><fromResource><name>fromResource</name><type>resource</type><required>true</required>" +
                               "<resourceType><availableValues>" +
                               "<valueItem><value>card:1</value><displayedValue>Visa 1234</displayedValue></valueItem>" +
                               "<valueItem><value>card:2</value><selected>true</selected></valueItem>" +
                               "</availableValues></resourceType></fromResource></cardFields>" +
                               "</NewRurPayment></initialData></response>";

            var initialData = XmlUtility.XmlStr2Obj<PaymentResponse>(xml).InitialData;
            var document = initialData.RurPayment;

            // The NewRurPayment element name picks the choice type.
            Assert.Equal(RurPaymentChoiceType.NewRurPayment, initialData.RurPaymentChoiceType);

            var amount = document.BuyAmount;
            Assert.Equal(FieldType.Amount, amount.Type.Value);
            Assert.Equal("150.00", amount.SingleTypeValue.Value);
            // A value under moneyType fills SingleTypeValue, records its kind, and leaves
            // MultiTypeValue null.
            Assert.Equal(SingleFieldProperty.moneyType, amount.SingleTypeValueKind);
            Assert.True(amount.Required && amount.Editable && amount.Visible);
            Assert.Null(amount.MultiTypeValue);

            var resource = document.CardFields.FromResource;
            Assert.Equal(FieldType.Resource, resource.Type.Value);
            Assert.Null(resource.SingleTypeValue);
            Assert.Equal(MultiFieldProperty.resourceType, resource.MultiTypeValueKind);
            // A value under resourceType fills MultiTypeValue instead. Only the second item
            // carries selected, so Single finds card:2.
            Assert.Equal("card:2", resource.MultiTypeValue.AvailableValues.Single(x => x.Selected).Value);
        }

        private static HistoryOperation[] ReadOperations(string operations)
        {
            // Wraps the operations in a status code 0 response and returns the parsed Operations
            // array.
            return XmlUtility.XmlStr2Obj<PaymentsListResponse>(
                "<response><status><code>0</code></status><operations>" + operations + "</operations></response>").Operations;
        }
    }
}
