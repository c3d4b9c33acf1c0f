/*
 * Represents a mail theme with a string Id and Description, bound by XmlSerializer to the id and
 * description elements and exposed through ITheme. Each setter raises a change notification
 * through ModelBase only when the new text differs under ordinal, case-sensitive comparison.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;



namespace Jaltario.Mail
{




    public class Theme:ModelBase,ITheme
    {



        private String descriptionField;


        private String idField;

        

        [XmlElement("id")]
        public String Id
        {
            get
            {
                return idField;
            }
            set
            {
                // E.g. setting "Info" over "info" notifies, while setting null over null does not.
                if ( String.Equals(idField, value, StringComparison.Ordinal))
                {
                    return;
                }

                idField = value;
                NotifyOfPropertyChange(nameof(Id));
            }
        }



        [XmlElement("description")]
        public String Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                if ( String.Equals(descriptionField, value, StringComparison.Ordinal))
                {
                    return;
                }

                descriptionField = value;
                NotifyOfPropertyChange(nameof(Description));
            }
        }


    }
}
