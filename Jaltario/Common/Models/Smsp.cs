/*
 * Holds SMS password limits bound from XML: the password lifetime and the attempts that remain.
 * Both are integers that raise a change notification only when the new value differs.
 */
namespace Jaltario.Common.Models
{
    public class Smsp : ModelBase
    {
        private int lifeTime;
        [System.Xml.Serialization.XmlElementAttribute("lifeTime")]
        public int LifeTime {
            get { return this.lifeTime; }
            set
            {
                // Both fields stay 0 when their elements are missing. Assigning the same number
                // again raises no notification.
                if (this.lifeTime == value) return;
                this.lifeTime = value;
                NotifyOfPropertyChange("LifeTime");
            }
        }

        private int attemptsRemain;

        [System.Xml.Serialization.XmlElementAttribute("attemptsRemain")]
        public int AttemptsRemain {
            get { return this.attemptsRemain; }
            set
            {
                if (this.attemptsRemain == value) return;
                this.attemptsRemain = value;
                NotifyOfPropertyChange("AttemptsRemain");
            }
        }
    }
}
