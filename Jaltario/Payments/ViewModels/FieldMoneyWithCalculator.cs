/*
 * Single-currency money field that also exposes an upper limit for a calculator, read from app
 * configuration resolved through the IoC container at construction.
 */
using Jaltario.Common.Configuration;
using Caliburn.Micro;
using Jaltario.Common.Services;

namespace Jaltario.Payments.ViewModels
{
    public class FieldMoneyWithCalculator : FieldMoneySingleCurrencyBase
    {

        private readonly IAppConfigurations _appConfiguration;


        public virtual double CalculatorMaxValue => _appConfiguration.P2PMaxLimit;

        public FieldMoneyWithCalculator()
        {
            _appConfiguration = IoC.Get<IAppConfigurations>();
        }
    }
}
