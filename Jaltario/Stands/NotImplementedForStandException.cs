/*
 * Exception raised when a stand has no setting for a requested feature, as BaseUfsStand does for a
 * flow type it does not map.
 */
using System;



namespace Jaltario.Stands
{
    public class NotImplementedForStandException : Exception
    {
        public NotImplementedForStandException()
        {
        }

        public NotImplementedForStandException(string message)
            : base(message)
        {
        }
    }
}
