/*
 * Two check-in hooks, each mapping a request of object items to its own response type.
 */
namespace DalveRo.DS.Addin
{
    public interface ICheckinAddin
    {
        ConfigureCheckinResponse ConfigureCheckin(IConfigureCheckinRequest req);
        ValidateCheckinResponse ValidateCheckin(IValidateCheckinRequest req);
    }
}
