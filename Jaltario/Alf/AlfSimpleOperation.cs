/*
 * Plain holder for an operation's title, category id and sum, with no serialization attributes.
 */
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    public class AlfSimpleOperation
    {
        public string Title;
        public string CategoryId; 
        public double Sum;

    }
}
