namespace RalreLor
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Diagnostics.Eventing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Security.Permissions;
    
    
    /// <summary>
    /// Embedded COM interop type: the identifier pairs this delegate with the converter's type
    /// library, so the GUID and full name must stay as they are or the event binding fails at run
    /// time.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("efe37ee1-88b0-497e-a4ef-5c37cd4be107", "RalreLor._IConversionCntrlEvents_ProgressEventEventHandler" +
        "")]
    public delegate void _IConversionCntrlEvents_ProgressEventEventHandler([System.Runtime.InteropServices.InAttribute()] int mode, [System.Runtime.InteropServices.InAttribute()] int val);

    /// <summary>
    /// Values cross COM as integers, so each number must match the converter's type library rather
    /// than its position in this list.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("efe37ee1-88b0-497e-a4ef-5c37cd4be107", "RalreLor.oiCompression")]
    public enum oiCompression
    {
        oiNoCompression = 0,
        oiJPEGCompression = 1,
    }
    
    /// <summary>
    /// Explicit numbers are the ones the converter expects; inserting or renumbering a member would
    /// select a different output format.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("efe37ee1-88b0-497e-a4ef-5c37cd4be107", "RalreLor.oiFormat")]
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
    [System.Runtime.InteropServices.TypeIdentifierAttribute("efe37ee1-88b0-497e-a4ef-5c37cd4be107", "RalreLor.oiJpegYCrCbSubsampling")]
    public enum oiJpegYCrCbSubsampling
    {
        oiJpegYCrCbSubsamplingDefault = 0,
        oiJpegYCrCbSubsampling420 = 1,
        oiJpegYCrCbSubsampling422 = 2,
        oiJpegYCrCbSubsampling444 = 3,
    }
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("efe37ee1-88b0-497e-a4ef-5c37cd4be107", "RalreLor.oiOrganisation")]
    public enum oiOrganisation
    {
        oiStripped = 0,
        oiTiled = 1,
    }
    
    /// <summary>
    /// Type identifier and values must stay in step with the converter library; the names carry no
    /// meaning beyond what it assigns them.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("efe37ee1-88b0-497e-a4ef-5c37cd4be107", "RalreLor.oiSyntaxCompressionQuality")]
    public enum oiSyntaxCompressionQuality
    {
        oiCompressionQ0 = 0,
        oiCompressionQ1 = 1,
        oiCompressionQ2 = 2,
    }
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("efe37ee1-88b0-497e-a4ef-5c37cd4be107", "RalreLor.oiSyntaxCompressionType")]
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
    [System.Runtime.InteropServices.TypeIdentifierAttribute("efe37ee1-88b0-497e-a4ef-5c37cd4be107", "RalreLor.oiSyntaxContainerType")]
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
