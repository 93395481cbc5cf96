/*
 * Connection state: None is the zero default, then Online or Offline.
 */
namespace DalveRo.SP.Common.Model
{
    public enum SessionStatus
    {
        None = 0,
        Online = 1,
        Offline = 2,
    }
}
