/*
 * Enums for the image source to pick from and the finish reasons of image picking, video picking
 * and video playback.
 */
namespace Client.NativePlugin
{
    public enum eImageSource
    {
        ALBUM,
        CAMERA,
        BOTH
    }

    public enum ePickImageFinishReason
    {
        SELECTED,
        CANCELLED,
        FAILED
    }

    public enum ePickVideoFinishReason
    {
        SELECTED,
        CANCELLED,
        FAILED
    }

    public enum ePlayVideoFinishReason
    {
        PLAYBACK_ENDED,
        PLAYBACK_ERROR,
        USER_EXITED
    }
}
