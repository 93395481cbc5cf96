/*
 * String message names, each equal to its own member name through nameof.
 */
namespace DalveRo.MD {

    internal static class MsgId {

        public const string GetFilePath = nameof(GetFilePath);
        public const string GetZoomRatio = nameof(GetZoomRatio);
        public const string GetState = nameof(GetState);
        public const string CanSave = nameof(CanSave);
    }
}
