namespace DalveRo.Library.Transfer
{
    /// <summary>
    /// Turns a transfer configuration into a concrete plan.
    /// </summary>
    public interface ITransferInfoBuilder
    {
        // build transfer info based on the config object
        ITransferInfo Build(TransferConfig config);
    }
}
