namespace Jaltario.Workflow
{
    /// <summary>
    /// FlowName and EventForAnalytic come from the Flow attribute. Both members share the same
    /// EventForAnalytic.
    /// </summary>
    public enum FlowType
    {
        [Flow(FlowName = "pensionTransfer", EventForAnalytic = "Gosuslugi")]
        PensionTransfer,

        [Flow(FlowName = "pensionStatement", EventForAnalytic = "Gosuslugi")]
        PensionStatement,
        /// <summary>
        /// Other names the callers use; an alias reads the Flow attribute of the member it stands for.
        /// </summary>
        Type = PensionTransfer,
        CreationRequest = PensionTransfer,
        Statement = PensionStatement,
        EsiaPensionStatement = PensionStatement,
        PensionReport = PensionStatement
    }
}
