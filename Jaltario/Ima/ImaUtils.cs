/*
 * Converts in both directions between the four currencies ARG, AUR, PDR and PTR and the matching
 * Metall values.
 */
using Jaltario.Common.Managers;
using Jaltario.Common.Models;

namespace Jaltario.Ima
{
  public static class ImaUtils
  {
    /// <summary>
    /// Compares by == against each dictionary entry in turn. A currency that matches none of them
    /// gives Metall.none.
    /// </summary>
    public static Metall CurrencyToMetall(Currency currency)
    {
      if (currency == CurrenciesDictionary.ARG)
        return Metall.argentum;
      if (currency == CurrenciesDictionary.AUR)
        return Metall.aurum;
      if (currency == CurrenciesDictionary.PDR)
        return Metall.palladium;
      if (currency == CurrenciesDictionary.PTR)
        return Metall.platinum;
      return Metall.none;
    }

    /// <summary>
    /// An extension method on Metall. Metall.none, or any value not listed, returns null instead of
    /// a currency.
    /// </summary>
    public static Currency ToCurrency(this Metall metall)
    {
      switch (metall)
      {
        case Metall.argentum:
          return CurrenciesDictionary.ARG;
        case Metall.aurum:
          return CurrenciesDictionary.AUR;
        case Metall.palladium:
          return CurrenciesDictionary.PDR;
        case Metall.platinum:
          return CurrenciesDictionary.PTR;
        default:
          return null;
      }
    }

  }
}
