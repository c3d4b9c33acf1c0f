// Stands in for the bank's deposits configuration file (https://stat.bank.example/PhizIC-res/
// mapicfg/deposit_windows.xml): which of the data file's "deposits" the app offers, in order,
// the app version each is offered from, and whether each takes top-ups and withdrawals and keeps a minimum balance.
using BankServer.Erib;
using Jaltario.DepositOpening;

namespace BankServer.Config
{
    public static class Deposits
    {
        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Erib.MapAt(app, bank, "/PhizIC-res/mapicfg/deposit_windows.xml", false, call => new DepositsConfigurationsResponse
            {
                Deposits = Erib.Deposits.Offers(bank).Select(d => new DepositConfigurations
                {
                    Title = d.Title,
                    DepositType = d.DepositType,
                    DepositGroup = d.DepositGroup,
                    EnabledSinceVersion = new[] { d.EnabledSince },
                    IncomingTransactions = d.Incoming ? 1 : 0,
                    DebitTransactions = d.Debit ? 1 : 0,
                    DepositBegin = "01.01.2020",
                    WithMinimumBalance = d.MinimumBalance ? 1 : 0,
                }).ToArray(),
            });
        }
    }
}
