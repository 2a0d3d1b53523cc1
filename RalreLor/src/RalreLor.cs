namespace RalreLor
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Mirrors the converter's ProgressEvent signature one for one; changing a parameter type breaks
    /// the event sink.
    /// </summary>
    public delegate void _IConversionCntrlEvents_ProgressEventEventHandler([In()] int mode, [In()] int val);

    /// <summary>
    /// Values cross COM as integers, so each number must match the converter's type library rather
    /// than its position in this list.
    /// </summary>
    public enum oiCompression
    {
        oiNoCompression = 0,
        oiJPEGCompression = 1,
    }
    
    /// <summary>
    /// Explicit numbers are the ones the converter expects; inserting or renumbering a member would
    /// select a different output format.
    /// </summary>
    public enum oiFormat
    {
        oi_Hamamatsu = 0,
        oi_Aperio = 1,
        oi_Tiff = 2,
        oi_BigTiff = 3,
        oi_SZI = 4,
        oi_ISyntax = 5,
        oi_AperioForIMS = 6,
        oi_AperioForInstaslide = 7,
    }
    
    /// <summary>
    /// Default (0) leaves the subsampling choice to the converter; the other values pick a fixed
    /// ratio.
    /// </summary>
    public enum oiJpegYCrCbSubsampling
    {
        oiJpegYCrCbSubsamplingDefault = 0,
        oiJpegYCrCbSubsampling420 = 1,
        oiJpegYCrCbSubsampling422 = 2,
        oiJpegYCrCbSubsampling444 = 3,
    }
    
    public enum oiOrganisation
    {
        oiStripped = 0,
        oiTiled = 1,
    }
    
    /// <summary>
    /// Values must stay in step with the converter library; the names carry no meaning beyond what
    /// it assigns them.
    /// </summary>
    public enum oiSyntaxCompressionQuality
    {
        oiCompressionQ0 = 0,
        oiCompressionQ1 = 1,
        oiCompressionQ2 = 2,
    }
    
    public enum oiSyntaxCompressionType
    {
        oiCompressionHulsken2 = 0,
        oiCompressionHulsken = 1,
        oiCompressionHuffman = 2,
        oiCompressionRice = 3,
        oiCompressionSnakeRice = 4,
    }
    
    /// <summary>
    /// Same numbering rule as the other converter enums: the value sent is the integer, not the
    /// name.
    /// </summary>
    public enum oiSyntaxContainerType
    {
        oiContainerFicom = 0,
        oiContainerDicom = 1,
        oiContainerCachingFicom = 2,
        oiContainerS3 = 3,
        oiContainerLegacy = 4,
        oiContainerSimple = 5,
    }

}
