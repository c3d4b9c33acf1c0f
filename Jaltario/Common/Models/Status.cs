/*
 * Status block of a server reply: a numeric code plus errors and warnings lists, each read from a
 * wrapper element. AllMessages merges both lists into one list of IStatusMessage, built on first
 * read and kept afterwards. StatusMessageEqualityComparer offers text-based equality for these
 * messages.
 */
using System.Collections.Generic;
using Jaltario.Core;
using System.Linq;
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public partial class Status : ModelBase
    {
        private int _code;
        private Error[] _errors;
        private Warning[] _warnings;
        private List<IStatusMessage> _allMessages;

        [XmlElement("code")]
        public int Code
        {
            get { return _code; }
            set
            {
                if (_code == value) return;
                _code = value;
                NotifyOfPropertyChange("Code");
            }
        }

        [XmlArray("errors")]
        [XmlArrayItem("error", typeof(Error))]
        public Error[] Errors
        {
            get { return _errors; }
            set
            {
                if (Equals(_errors, value)) return;
                _errors = value;
                NotifyOfPropertyChange("AllMessages");
                NotifyOfPropertyChange();
            }
        }

        [XmlArray("warnings")]
        [XmlArrayItem("warning", typeof(Warning))]
        public Warning[] Warnings
        {
            get { return _warnings; }
            set
            {
                if (Equals(_warnings, value)) return;
                _warnings = value;
                NotifyOfPropertyChange("AllMessages");
                NotifyOfPropertyChange();
            }
        }

        [XmlIgnore]
        public List<IStatusMessage> AllMessages
        {
            get
            {
                // Once built, the same list object is returned on every later read.
                if (_allMessages != null)
                    return _allMessages;

                // With one array missing, the other is copied as is, duplicates included; with
                // both missing the result is an empty list, never null.
                if (Errors == null && Warnings == null)
                    _allMessages = new List<IStatusMessage>();
                else if (Errors == null)
                    _allMessages = new List<IStatusMessage>(Warnings);
                else if (Warnings == null)
                    _allMessages = new List<IStatusMessage>(Errors);
                else
                {
                    var errors = Errors.Cast<IStatusMessage>();
                    var warnings = Warnings.Cast<IStatusMessage>();
                    // Union yields the errors first, then the warnings not already seen, judged by
                    // the messages' default equality rather than the text comparer below.
                    _allMessages = new List<IStatusMessage>(errors.Union(warnings));
                }

                return _allMessages;
            }
        }
    }

    /// <summary>
    /// Treats two messages as equal when their Text strings match ordinally; both arguments must be
    /// non-null, and Text must be non-null for hashing.
    /// </summary>
    public class StatusMessageEqualityComparer : EqualityComparer<IStatusMessage>
    {
        public override bool Equals(IStatusMessage x, IStatusMessage y)
        {
            return x.Text == y.Text;
        }

        public override int GetHashCode(IStatusMessage obj)
        {
            return obj.Text.GetHashCode();
        }
    }
}
