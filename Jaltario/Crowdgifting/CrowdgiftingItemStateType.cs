/*
 * Models four item states as fixed instances in an enum-like style. Each instance holds text that
 * LocalizeStrings.Get returns when the static fields are initialized. Parse maps a string back to
 * an instance by comparing it with that text, and IsActiveState treats Rejected and Satisfied as
 * final.
 */
using Jaltario.Common.Utils;


namespace Jaltario.Crowdgifting
{
    public class CrowdgiftingItemStateType
    {
        public static readonly CrowdgiftingItemStateType NotRead = new CrowdgiftingItemStateType("Не прочитан");

        public static readonly CrowdgiftingItemStateType Read = new CrowdgiftingItemStateType("Прочитан");

        public static readonly CrowdgiftingItemStateType Rejected = new CrowdgiftingItemStateType("Отклонен");

        public static readonly CrowdgiftingItemStateType Satisfied = new CrowdgiftingItemStateType("Удовлетворен");

        private readonly string _name;

        private CrowdgiftingItemStateType(string name)
        {
            _name = LocalizeStrings.Get(name);
        }

        /// <summary>
        /// Matching is exact and case-sensitive against ToString, so the input must equal the text
        /// held in _name. An input that matches none of the four returns null.
        /// </summary>
        public static CrowdgiftingItemStateType Parse(string value)
        {
            if (value == NotRead.ToString())
            {
                return NotRead;
            }
            if (value == Read.ToString())
            {
                return Read;
            }
            if (value == Rejected.ToString())
            {
                return Rejected;
            }
            if (value == Satisfied.ToString())
            {
                return Satisfied;
            }
            return null;
        }

        /// <summary>
        /// Compares references, which holds up because the private constructor allows only the four
        /// static instances.
        /// </summary>
        public bool IsActiveState()
        {
            return !(this == Rejected || this == Satisfied);
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
