// Stand-in for System.CloneNotSupportedException of the .NET Framework / WinRT class library, which net10.0 lacks.
namespace System
{
    public class CloneNotSupportedException : Exception
    {
        public CloneNotSupportedException()
            : base("The specified object cannot be cloned.")
        {
        }

        public CloneNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
