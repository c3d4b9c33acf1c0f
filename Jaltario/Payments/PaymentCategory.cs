/*
 * Models one payment category from XML with an id, title, description, image and an optional
 * parent category. Each setter raises a change notification only when the value really changes.
 */
using Jaltario.Common.Models;
using System;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
  public class PaymentCategory : ModelBase
  {
    private string idField;
    private string titleField;
    private string descriptionField;
    private SbApiImage imgUrlField;
    private PaymentCategory parentField;
    
    [XmlElement("id")]
    public string Id
    {
      get => idField;
      set
      {
        // The comparison is ordinal, so ids are matched case-sensitively.
        if (string.Equals(idField, value, StringComparison.Ordinal))
          return;
        
        idField = value;
        NotifyOfPropertyChange(nameof (Id));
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
    
    [XmlElement("imgURL")]
    public SbApiImage ImgUrl
    {
      get => imgUrlField;
      set
      {
        if (Equals(imgUrlField, value))
          return;
        
        imgUrlField = value;
        NotifyOfPropertyChange(nameof (ImgUrl));
      }
    }
    
    /// <summary>
    /// The parent element holds a nested category of this same type. Deserializing therefore builds
    /// a chain toward the root, which ends where no parent element appears and Parent stays null.
    /// </summary>
    [XmlElement("parent")]
    public PaymentCategory Parent
    {
      get => parentField;
      set
      {
        // Equals here uses whatever equality PaymentCategory inherits, since this class defines
        // none of its own.
        if (Equals(parentField, value))
          return;
        
        parentField = value;
        NotifyOfPropertyChange(nameof (Parent));
      }
    }
  }
}
