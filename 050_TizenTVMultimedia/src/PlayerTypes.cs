namespace Tizen.TV.Multimedia
{
    /// <summary>The preload mode of the player (Player.PreloadMode).</summary>
    public enum PlayerPreloadMode
    {
    }

    /// <summary>The start bitrate level of an adaptive stream (Player.SetStartBitrate).</summary>
    public enum BitrateLevel
    {
        Highest,
        Middle,
        Lowest,
    }

    /// <summary>The adaptive streaming setting that Interop.NativePlayer.SetAdaptiveStreamingInfo sets.</summary>
    internal enum PlayerAdaptiveInfo
    {
        UrlCustom,
        ResumeTime,
    }

    /// <summary>The encoding of an external subtitle; Auto detects it.</summary>
    public enum PlayerSubtitleEncodingType
    {
        Auto,
    }

    /// <summary>The file type of an external subtitle; DEFAULT detects it from the file's extension.</summary>
    public enum PlayerSubtitleFileType
    {
        DEFAULT,
    }

    /// <summary>What an updated subtitle holds: text, or else an image.</summary>
    public enum PlayerSubtitleContentsType
    {
        Text,
        Image,
    }

    /// <summary>The kind of an attribute of an updated subtitle (Interop.NativePlayer.SubtitleAttribute).</summary>
    internal enum PlayerSubtitleAttributeType
    {
        REGION_X_POS,
        REGION_Y_POS,
        REGION_WIDTH,
        REGION_HEIGHT,
        FONT_FAMILY,
        FONT_SIZE,
        FONT_WEIGHT,
        FONT_STYLE,
        FONT_COLOR,
        FONT_BG_COLOR,
        FONT_OPACITY,
        FONT_BG_OPACITY,
        FONT_TOC,
        FONT_TOT,
        FONT_TOBR,
        FONT_V_ALIGN,
        FONT_H_ALIGN,
        RAW_SUBTITLE,
        TIMESTAMP,
        EXSUB_INDEX,
    }

    /// <summary>The stream of a player that a setting or track selection is for.</summary>
    public enum StreamType
    {
        Audio,
        Video,
        Text,
    }
}
