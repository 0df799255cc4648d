/*
 * Adds two extension helpers: a test for whether a player state is in a given list, and a
 * converter that turns any non-success PlayerErrorCode into a thrown exception after logging it.
 */
using System;
using Tizen.Multimedia;

namespace Tizen.TV.Multimedia {
    internal static class PlayerStateExtensions {
        internal static bool IsAnyOf(this Tizen.Multimedia.PlayerState thisState,
        params Tizen.Multimedia.PlayerState[] states) {
        return Array.IndexOf(states, thisState) != -1;
        }
    }

    internal static class PlayerErrorCodeExtensions {
    // Below mapping shows how error codes of PlayerErrorCode should be mapped to user exceptions.
    internal static void ThrowIfFailed(this PlayerErrorCode err, string message) {
        if (err == PlayerErrorCode.None) {
        // Operation succeeded.
        return;
        }

        Log.Error(Player.LogTag, string.Format(@"error code:{0}, {1}", err, message));

        // A null message falls back to a default, and the code name is appended, e.g. "Failed to
        // preload." with NotSupportFormat gives "Failed to preload. : NotSupportFormat.".
        string msg = (message ?? "Operation failed") + " : " + err + @".";

        switch (err) {
        case PlayerErrorCode.NotSupportFormat:
            throw new FileFormatException(msg);
        case PlayerErrorCode.NotSupportedAudioCodecEx:
            throw new CodecNotSupportedException(CodecKind.Audio);
        case PlayerErrorCode.NotSupportedVideoCodecEx:
            throw new CodecNotSupportedException(CodecKind.Video);
        case PlayerErrorCode.DrmInfo:
            throw new InvalidOperationException(msg);
        default:
            break;
        }

        // Codes not handled by the switch go to the base player's mapping; if that yields null, an
        // InvalidOperationException is thrown instead.
        Exception e = Player.GetPublicException((int)err, message);
        if (e != null) {
            throw e;
        }

        throw new InvalidOperationException(msg);
        }
    }
}
