// Stand-in for the native slide converter behind RalreLor.ConversionCntrl (the COM component can't
// be had here). It keeps the option properties; a conversion converts nothing: it reports progress
// and then completion with the name of the file the converter would write.
using System.IO;
using RalreLor;

namespace ConverterStandIn
{
    public class ConversionCntrlStandIn : ConversionCntrl
    {
        public oiFormat FormatType { get; set; }
        public oiCompression CompressionType { get; set; }
        public double JPEGCompression { get; set; }
        public oiSyntaxCompressionType iSyntaxCompressionType { get; set; }
        public oiSyntaxCompressionQuality iSyntaxCompressionQuality { get; set; }
        public oiSyntaxContainerType iSyntaxContainerType { get; set; }
        public oiJpegYCrCbSubsampling JpegYCrCbSubsampling { get; set; }

        public event _IConversionCntrlEvents_ProgressEventEventHandler ProgressEvent;
        public event _IConversionCntrlEvents_ConversionCompleteEventHandler ConversionComplete;

        public void SetObjectiveInfo(string ObjectiveName, double ObjectiveMag)
        {
        }

        public void Abort()
        {
        }

        /// <summary>
        /// Mode 1 announces the step total and mode 2 the steps done, as the converter reports them.
        /// </summary>
        public void ConvertWorkspaceFormat(string Filename, string DestFolder, oiFormat format, oiOrganisation organisation, oiCompression compression)
        {
            ProgressEvent?.Invoke(1, 1);
            ProgressEvent?.Invoke(2, 1);
            ConversionComplete?.Invoke(Path.Combine(DestFolder, Path.GetFileNameWithoutExtension(Filename) + Extension(format)));
        }

        private static string Extension(oiFormat format)
        {
            switch (format)
            {
                case oiFormat.oi_Hamamatsu: return ".ndpi";
                case oiFormat.oi_Tiff:
                case oiFormat.oi_BigTiff: return ".tif";
                case oiFormat.oi_SZI: return ".szi";
                case oiFormat.oi_ISyntax: return ".isyntax";
                default: return ".svs";
            }
        }
    }
}
