/*
 * Request naming the relative web URL whose recycle bin should be fetched.
 */
namespace DalveRo.SP.Common.Message
{
	public interface IFetchRecycleBinRequest
	{
		string RelativeWebUrl { get; }
	}
}
