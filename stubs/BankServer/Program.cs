// The replacement of the bank's servers (a stand-in: one bank, one customer, in memory).
// dotnet run --project stubs/BankServer, then point the app at it with
// JALTARIO_STAND_HOST=http://127.0.0.1:8080.
BankServer.BankHost.Create(args).Run();
