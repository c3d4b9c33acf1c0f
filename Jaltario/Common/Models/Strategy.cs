/*
 * Confirmation types from a login or registration reply. Strategy pairs a type with its order
 * text, as listed under confirmType; ConfirmInfo names the chosen type and carries the Cardp and
 * Smsp sections for it. Every field is a notifying property that skips equal assignments.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;

namespace Jaltario.Common.Models
{
    public class Strategy : ModelBase
    {
        private EnumHolder<ConfType> _confType;
        private string _order;

        [XmlElement("type")]
        public EnumHolder<ConfType> Type
        {
            get { return _confType; }
            set
            {
                // The static Equals calls the holder's own Equals, so an assignment it judges
                // equal raises nothing.
                if (Equals(_confType, value)) return;
                _confType = value;
                NotifyOfPropertyChange("Type");
            }
        }

        [XmlElement("order")]
        public string Order
        {
            get { return _order; }
            set
            {
                // Order stays as the element's text; it is not parsed as a number here.
                if (string.Equals(_order, value, StringComparison.Ordinal)) return;
                _order = value;
                NotifyOfPropertyChange("Order");
            }
        }
    }

    /// <summary>
    /// Details of the selected confirmation: the type element plus the cardp and smsp sections,
    /// either of which stays null when its element is absent.
    /// </summary>
    public class ConfirmInfo : ModelBase
    {
        private EnumHolder<ConfType> _confType;
        private Cardp _cardp;
        private Smsp _smsp;

        [XmlElement("type")]
        public EnumHolder<ConfType> Type
        {
            get { return _confType; }
            set
            {
                if (Equals(_confType, value)) return;
                _confType = value;
                NotifyOfPropertyChange("Type");
            }
        }

        [XmlElement("cardp")]
        public Cardp Cardp
        {
            get { return _cardp; }
            set
            {
                if (Equals(_cardp, value)) return;
                _cardp = value;
                NotifyOfPropertyChange("Cardp");
            }
        }

        [XmlElement("smsp")]
        public Smsp Smsp
        {
            get { return _smsp; }
            set
            {
                if (Equals(_smsp, value)) return;
                _smsp = value;
                NotifyOfPropertyChange("Smsp");
            }
        }
    }
}
