/*
 * Gives a user's default cabinet and folder and tests a name against that user.
 */
using System;

namespace DalveRo.DS.Common.Cms
{
    public interface ICmsUser
    {
        string DefaultCabinet { get; }
        string DefaultFolder { get; }
        bool Match(String name);
    }
}
