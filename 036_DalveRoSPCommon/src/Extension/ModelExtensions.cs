/*
 * Maps a reference-mode name to SpRefMode: "absoluteMode" and "nixMode" map to their own values,
 * and any other string, including null, gives IdMode.
 */
namespace DalveRo.SP.Common.Extension
{
    using Library;
    using Library.Extension;
    using Model;


    public static class ModelExtensions
    {
        // string > SpRefMode
        //
        public static SpRefMode ToRefMode(this string self)
        {
            switch (self)
            {
                case "absoluteMode":
                    return SpRefMode.AbsoluteMode;

                case "nixMode":
                    return SpRefMode.NixMode;

                default:
                    return SpRefMode.IdMode;
            }
        }
    }
}
