/*
 * Names three multi-value field properties, resourceType, listType and setType, valued 0 to 2.
 */
namespace Jaltario.Payments
{
    public enum MultiFieldProperty
    {
        resourceType,
        listType,
        setType
    }
}
