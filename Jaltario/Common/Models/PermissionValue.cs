/*
 * A closed set of permission kinds (None, Erib, Ufs) that converts to bool. The private
 * constructor is marked for Json.NET, so a serialized value comes back with its _type intact.
 */
using Newtonsoft.Json;

namespace Jaltario.Common.Models
{
    public class PermissionValue
    {
        [JsonProperty]
        string _type;

        [JsonConstructor]
        PermissionValue(string type)
        {
            _type = type;
        }

        public static readonly PermissionValue None = new PermissionValue("None");
        public static readonly PermissionValue Erib = new PermissionValue("Erib");
        public static readonly PermissionValue Ufs = new PermissionValue("Ufs");

        /// <summary>
        /// Compares by _type text, not by instance. A null value, an empty type or a deserialized
        /// "None" give false; Erib and Ufs give true.
        /// </summary>
        public static implicit operator bool(PermissionValue value)
        {
            return !string.IsNullOrEmpty(value?._type) && value._type != None._type;
        }
    }
}
