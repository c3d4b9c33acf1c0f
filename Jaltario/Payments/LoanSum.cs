/*
 * Pairs an amount Field and a currency Field read from XML elements of the same names. Each setter
 * raises a change notification only when Equals reports a new value.
 */
using Jaltario.Common.Models;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
  public class LoanSum : ModelBase
  {
    private Field amountField;
    private Field currencyField;
    
    [XmlElement("amount")]
    public Field Amount
    {
      get => amountField;
      set
      {
        if (Equals(amountField, value))
          return;
        
        amountField = value;
        NotifyOfPropertyChange(nameof (Amount));
      }
    }
    
    [XmlElement("currency")]
    public Field Currency
    {
      get => currencyField;
      set
      {
        if (Equals(currencyField, value))
          return;
        
        currencyField = value;
        NotifyOfPropertyChange(nameof (Currency));
      }
    }
  }
}
