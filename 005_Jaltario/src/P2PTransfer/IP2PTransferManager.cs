namespace Jaltario.P2PTransfer
{
    /// <summary>
    /// Tells whether the banks dictionary is empty.
    /// </summary>
    public interface IP2PTransferManager
    {
        /// <summary>
        /// True while no bank entries are loaded.
        /// </summary>
        bool BanksDictionaryIsEmpty { get; }
    }
}
