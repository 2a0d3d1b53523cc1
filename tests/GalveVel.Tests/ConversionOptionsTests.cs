using System.Linq;
using ConverterStandIn;
using GalveVel;
using RalreLor;
using Xunit;

namespace GalveVel.Tests
{
    public class ConversionOptionsTests
    {
        [Fact]
        public void ViewModelsShowTheConverterOptionsAndWriteThePickBack()
        {
            ConversionCntrlStandIn converter = new ConversionCntrlStandIn { FormatType = oiFormat.oi_Tiff, CompressionType = oiCompression.oiJPEGCompression, JPEGCompression = 0.754 };

            ConverterFormatViewModel format = new ConverterFormatViewModel(converter);
            ConverterCompressionViewModel compression = new ConverterCompressionViewModel(converter);
            ConverterJpegCompressionViewModel jpeg = new ConverterJpegCompressionViewModel(converter);

            Assert.Equal(oiFormat.oi_Tiff, format.CurrentFormat.Format);
            Assert.Equal(oiCompression.oiJPEGCompression, compression.CurrentCompression.Compression);
            // The converter's fraction 0.754 shows as the whole percentage 75. Building the view
            // model also writes the rounded value back, so the converter now holds 0.75.
            Assert.Equal(75, jpeg.CurrentJpegValue);
            Assert.Equal(0.75, converter.JPEGCompression);

            format.CurrentFormat = format.FormatList.Single(f => f.Format == oiFormat.oi_SZI);
            // The first list entry is the no-compression option, named "None".
            compression.CurrentCompression = compression.CompressionList[0];
            // 87.6 rounds to 88 and is stored as the fraction 0.88.
            jpeg.CurrentJpegValue = 87.6;

            Assert.Equal(oiFormat.oi_SZI, converter.FormatType);
            Assert.Equal(oiCompression.oiNoCompression, converter.CompressionType);
            Assert.Equal("None", compression.CurrentCompression.Name);
            Assert.Equal(0.88, converter.JPEGCompression);
        }

        [Fact]
        public void FormatNotOfferedFallsBackToTheFirstAndCancelRestoresTheConverters()
        {
            ConversionCntrlStandIn converter = new ConversionCntrlStandIn { FormatType = oiFormat.oi_Hamamatsu };

            ConverterFormatViewModel format = new ConverterFormatViewModel(converter);

            // Hamamatsu is not among the offered formats. The view model picks the first entry,
            // Aperio, and writes that pick back to the converter.
            Assert.Equal(oiFormat.oi_Aperio, format.CurrentFormat.Format);
            Assert.Equal(oiFormat.oi_Aperio, converter.FormatType);

            // Cancel in ConversionOptionsDlg puts the converter's value back, then re-reads it.
            converter.FormatType = oiFormat.oi_BigTiff;
            // This returns true here because BigTiff is in the list, so the current entry follows
            // the converter again.
            Assert.True(format.SetExistingFormat());
            Assert.Equal(oiFormat.oi_BigTiff, format.CurrentFormat.Format);
        }
    }
}
