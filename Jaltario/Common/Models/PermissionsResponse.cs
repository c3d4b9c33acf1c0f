/*
 * Maps a "response" XML root listing permissions, generic over the item type. Each item type
 * reduces its flags to a PermissionValue: Permission maps allowed to Erib or None, and
 * ExtendedPermission ranks Ufs above Erib.
 */
namespace Jaltario.Common.Models
{
    [System.Xml.Serialization.XmlRootAttribute("response")]
    public class PermissionsResponse<T> : EmptyResponse where T : IPermission
    {
        /// <summary>
        /// Each item sits in a "permission" element inside the "permissions" wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("permission")]
        [System.Xml.Serialization.XmlArray("permissions")]
        public T[] Permissions { get; set; }
    }
    
    public class Permission : IPermission
    {
        [System.Xml.Serialization.XmlElement("key")]
        public string Key { get; set; }

        [System.Xml.Serialization.XmlElement("allowed")]
        public bool Allowed { get; set; }
        
        public PermissionValue GetPermissionValue()
        {
            // A plain allowed flag can only give Erib or None, never Ufs.
            return Allowed ? PermissionValue.Erib : PermissionValue.None;
        }
    }

    public class ExtendedPermission : IPermission
    {
        [System.Xml.Serialization.XmlElement("key")]
        public string Key { get; set; }
        
        [System.Xml.Serialization.XmlElement("isUFS")]
        public bool IsUfs { get; set; }
           
        [System.Xml.Serialization.XmlElement("isERIB")]
        public bool IsErib { get; set; }
        
        public PermissionValue GetPermissionValue()
        {
            // Ufs is checked first, so an item with both isUFS and isERIB true yields Ufs.
            if (IsUfs)
            {
                return PermissionValue.Ufs;
            }

            return IsErib ? PermissionValue.Erib : PermissionValue.None;
        }
    }
}
