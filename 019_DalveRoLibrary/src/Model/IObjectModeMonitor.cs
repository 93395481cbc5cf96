/*
 * Declares a single callback for reporting that an entity has changed.
 */
namespace DalveRo.Library.Model
{
    public interface IObjectModeMonitor
    {
        /// <summary>
        /// 通知子实体：实体状态已经由“未修改”更改为“已修改”
        /// </summary>
        void NotifyChange();
    }
}
