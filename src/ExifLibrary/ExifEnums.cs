/*
 * EXIF tag values as enums whose underlying type matches the stored width: ushort for two-byte
 * SHORT fields, byte for single-byte fields and for the one-character ASCII references used by the
 * GPS tags.
 */
namespace ExifLibrary
{
    /// <summary>
    /// Uncalibrated is 0xFFFF, the largest ushort (65535), not the value after sRGB's 1.
    /// </summary>
    public enum ColorSpace : ushort
    {
        sRGB = 1,
        Uncalibrated = 0xFFFF,
    }

    public enum Compression : ushort
    {
        Uncompressed = 1,
        JPEGCompression = 6,
    }

    public enum Contrast : ushort
    {
        Normal = 0,
        Soft = 1,
        Hard = 2,
    }

    public enum CustomRendered : ushort
    {
        NormalProcess = 0,
        CustomProcess = 1,
    }

    public enum ExposureMode : ushort
    {
        Auto = 0,
        Manual = 1,
        AutoBracket = 2,
    }

    /// <summary>
    /// A one-member enum still accepts any cast byte; a value other than 3 becomes an unnamed
    /// FileSource.
    /// </summary>
    public enum FileSource : byte
    {
        DSC = 3,
    }

    public enum GPSAltitudeRef : byte
    {
        AboveSeaLevel = 0,
        BelowSeaLevel = 1,
    }

    public enum GPSDifferential : ushort
    {
        MeasurementWithoutDifferentialCorrection = 0,
        DifferentialCorrectionApplied = 1,
    }

    /// <summary>
    /// The GPS reference enums store ASCII codes, so TrueDirection is 'T', which is 84.
    /// </summary>
    public enum GPSDirectionRef : byte
    {
        TrueDirection = (byte)'T',
        MagneticDirection = (byte)'M',
    }

    /// <summary>
    /// One byte can mean different things in different enums. 77 ('M') is MagneticDirection above
    /// but Miles here, so the enum type carries the meaning, not the byte.
    /// </summary>
    public enum GPSDistanceRef : byte
    {
        Kilometers = (byte)'K',
        Miles = (byte)'M',
        Knots = (byte)'N',
    }

    public enum GPSLatitudeRef : byte
    {
        North = (byte)'N',
        South = (byte)'S',
    }

    public enum GPSLongitudeRef : byte
    {
        West = (byte)'W',
        East = (byte)'E',
    }

    public enum GPSMeasureMode : byte
    {
        /// <summary>
        /// The values are the characters '2' and '3', so TwoDimensional is 50, not 2.
        /// </summary>
        TwoDimensional = (byte)'2',
        ThreeDimensional = (byte)'3',
    }

    public enum GPSSpeedRef : byte
    {
        KilometersPerHour = (byte)'K',
        MilesPerHour = (byte)'M',
        Knots = (byte)'N',
    }

    public enum GPSStatus : byte
    {
        MeasurementInProgress = (byte)'A',
        MeasurementInteroperability = (byte)'V',
    }

    public enum GainControl : ushort
    {
        None = 0,
        LowGainUp = 1,
        HighGainUp = 2,
        LowGainDown = 3,
        HighGainDown = 4,
    }

    public enum PhotometricInterpretation : ushort
    {
        RGB = 2,
        YCbCr = 6,
    }

    public enum PlanarConfiguration : ushort
    {
        ChunkyFormat = 1,
        PlanarFormat = 2,
    }

    public enum ResolutionUnit : ushort
    {
        Inches = 2,
        Centimeters = 3,
    }

    public enum Saturation : ushort
    {
        Normal = 0,
        Low = 1,
        High = 2,
    }

    public enum SceneCaptureType : ushort
    {
        Standard = 0,
        Landscape = 1,
        Portrait = 2,
        NightScene = 3,
    }

    public enum SceneType : byte
    {
        DirectlyPhotographedImage = 1,
    }

    public enum Sharpness : ushort
    {
        Normal = 0,
        Soft = 1,
        Hard = 2,
    }

    public enum SubjectDistanceRange : ushort
    {
        Unknown = 0,
        Macro = 1,
        CloseView = 2,
        DistantView = 3,
    }

    public enum WhiteBalance : ushort
    {
        Auto = 0,
        Manual = 1,
    }

    public enum YCbCrPositioning : ushort
    {
        Centered = 1,
        CoSited = 2,
    }
}
