using Caliburn.Micro;
using Jaltario.Common.Services;
using Jaltario.Mail;
using Jaltario.Utils;
using Jaltario.ViewModels.Mail;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The bank's letters, personal finance, the pension statement and the marketplace against the
    /// replacement bank server, started in this process, through the app's own screens.
    /// </summary>
    [Collection("IoC")]
    public class BankServerServicesTests
    {
        private static T Opened<T>(IAdvancedNavigationService navigation, object parameter)
        {
            navigation.NavigateToViewModel<T>(parameter);
            Assert.True(navigation.AuthComplete());
            return Assert.IsType<T>(navigation.CurrentViewModel());
        }

        [Fact]
        public async Task BanksLetter_Answered_IsListedUnderSent()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var mail = container.GetInstance<IMailManager>();
                var letter = (await mail.GetInboxAsync()).Single(m => m.Subject == "Новые условия по вкладам");
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                var view = Opened<ViewMailViewModel>(navigation, new MailParametrs { MailListItem = letter, MailListFolder = MailListFolder.inbox });
                await ViewModelTests.Until(() => view.Mail != null);

                // The answer's form takes the way of answering the letter carries.
                view.ClickRespondButton();
                var answer = Assert.IsType<NewMailViewModel>(navigation.CurrentViewModel());
                await ViewModelTests.Until(() => answer.EmailAddress != null);
                answer.SendMailClick();
                await ViewModelTests.Until(() => navigation.CurrentViewModel() == view);
                Assert.Equal("RE: Новые условия по вкладам", (await mail.GetSentAsync()).First().Subject);
            });
        }
    }
}
