/*
 * Holds a provider's id, name and image read from XML, and notifies listeners of each real change.
 */
using Jaltario.Common.Models;
using System;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
  public class Provider : ModelBase
  {
    private string idField;
    private string nameField;
    private SbApiImage imgField;
    
    /// <summary>
    /// Payment.Equals and Payment.GetHashCode compare this Id, so changing it on a provider already
    /// attached to a hashed payment changes that payment's hash.
    /// </summary>
    [XmlElement("id")]
    public string Id
    {
      get => idField;
      set
      {
        // The check is ordinal, so a change in case alone counts as a new Id.
        if (string.Equals(idField, value, StringComparison.Ordinal))
          return;
        
        idField = value;
        NotifyOfPropertyChange(nameof (Id));
      }
    }
    
    [XmlElement("name")]
    public string Name
    {
      get => nameField;
      set
      {
        if (string.Equals(nameField, value, StringComparison.Ordinal))
          return;
        
        nameField = value;
        NotifyOfPropertyChange(nameof (Name));
      }
    }
    
    [XmlElement("img")]
    public SbApiImage Img
    {
      get => imgField;
      set
      {
        if (Equals(imgField, value))
          return;
        
        imgField = value;
        NotifyOfPropertyChange(nameof (Img));
      }
    }
  }
}
