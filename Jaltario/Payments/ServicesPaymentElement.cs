/*
 * Describes one element of a services payment list read from XML, with an id, type, title,
 * description and image. Each setter raises a change notification only when the value differs.
 */
using Jaltario.Common.Models;
using System;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
  public class ServicesPaymentElement : ModelBase
  {
    private string idField;
    private ServicesPaymentType typeField;
    private string titleField;
    private string descriptionField;
    private SbApiImage imgUrlProperty;
    
    [XmlElement("id")]
    public string Id
    {
      get => idField;
      set
      {
        // Strings compare ordinally, so a change in case alone is still reported.
        if (string.Equals(idField, value, StringComparison.Ordinal))
          return;
        
        idField = value;
        NotifyOfPropertyChange(nameof (Id));
      }
    }
    
    [XmlElement("type")]
    public ServicesPaymentType Type
    {
      get => typeField;
      set
      {
        // Type is compared with the == operator instead of Equals; an equal value returns before
        // any notification.
        if (typeField == value)
          return;
        
        typeField = value;
        NotifyOfPropertyChange(nameof (Type));
      }
    }
    
    [XmlElement("title")]
    public string Title
    {
      get => titleField;
      set
      {
        if (string.Equals(titleField, value, StringComparison.Ordinal))
          return;
        
        titleField = value;
        NotifyOfPropertyChange(nameof (Title));
      }
    }

    [XmlElement("description")]
    public string Description
    {
      get => descriptionField;
      set
      {
        if (string.Equals(descriptionField, value, StringComparison.Ordinal))
          return;
        
        descriptionField = value;
        NotifyOfPropertyChange(nameof (Description));
      }
    }

    /// <summary>
    /// The imgURL element maps to ImgUrl through the imgUrlProperty backing field, and Equals
    /// guards the setter as for the other object-valued properties.
    /// </summary>
    [XmlElement("imgURL")]
    public SbApiImage ImgUrl
    {
      get => imgUrlProperty;
      set
      {
        if (Equals(imgUrlProperty, value))
          return;
        
        imgUrlProperty = value;
        NotifyOfPropertyChange(nameof (ImgUrl));
      }
    }
  }
}
