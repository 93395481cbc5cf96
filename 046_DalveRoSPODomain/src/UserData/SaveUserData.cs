/*
 * Message with no data; its Source and OriginalSource stay null.
 */
using Newtonsoft.Json;
using DalveRo.Kit.Models;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.Domain.UserData
{
    public sealed class SaveUserData : Message
    {
        public SaveUserData() {}
    }
}
