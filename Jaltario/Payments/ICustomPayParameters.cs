namespace Jaltario.Payments
{
    /// <summary>
    /// Marks a class as a step's own parameter set, kept in PayParameters and read back by type.
    /// </summary>
    public interface ICustomPayParameters
    {
    }
}
