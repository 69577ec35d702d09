// Plain stand-in for the photometry suite (parser and chart renderer). No renderer is rebuilt:
// the parser keeps the photometry bytes and a chart is a blank PNG of the asked size.
using System.IO.Compression;

namespace Dial.PhotometrySuite.Core.Public
{
    public enum LorReturnMode
    {
        NoEfficacy
    }
}

namespace Dial.PhotometrySuite.Import.Public
{
    public class Photometry
    {
        public byte[] Content { get; set; }
    }

    public class PhotometryParser
    {
        public Photometry Parse(Stream stream)
        {
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return new Photometry { Content = memory.ToArray() };
        }
    }
}

namespace Dial.PhotometrySuite.Import
{
    using Dial.PhotometrySuite.Core.Public;
    using Dial.PhotometrySuite.Import.Public;

    public static class Module
    {
        public static PhotometryParser CreatePhotometryParser(LorReturnMode mode) => new PhotometryParser();
    }
}

namespace Dial.PhotometrySuite.Charts.DataInterface
{
    public record CanvasSize(int Width, int Height);
}

namespace Dial.PhotometrySuite.Gfx.Factory
{
    public enum GfxFormat
    {
        PNG
    }

    public record GfxImage(int Width, int Height);

    public class GfxFactory
    {
        public GfxFactory(GfxFormat format)
        {
        }

        /// <summary>
        /// Encodes the image as a PNG: white 8-bit greyscale rows, zlib-compressed.
        /// </summary>
        public byte[] SaveToByteArray(GfxImage image)
        {
            var raw = new byte[(image.Width + 1) * image.Height];
            for (var i = 0; i < raw.Length; i++)
            {
                raw[i] = i % (image.Width + 1) == 0 ? (byte)0 : (byte)255;
            }

            using var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(raw);
            }

            var header = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, image.Width);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), image.Height);
            header[8] = 8;
            using var png = new MemoryStream();
            png.Write([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", []);
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 4];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(chunk, 0);
            data.CopyTo(chunk, 4);
            var length = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
            var crc = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(crc, Crc32(chunk));
            png.Write(length);
            png.Write(chunk);
            png.Write(crc);
        }

        private static uint Crc32(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }

            return ~crc;
        }
    }
}

namespace Dial.PhotometrySuite.Charts.Module
{
    using Dial.PhotometrySuite.Charts.DataInterface;
    using Dial.PhotometrySuite.Gfx.Factory;
    using Dial.PhotometrySuite.Import.Public;

    public class ChartSettings
    {
        public bool ShowPlanesLegend { get; set; } = true;
        public bool ShowEfficacy { get; set; } = true;
        public bool ShowEfficiency { get; set; } = true;
        public bool ShowAngles { get; set; } = true;
        public bool ShowIntensities { get; set; } = true;
        public bool ShowLegend { get; set; } = true;
        public bool DrawFrame { get; set; } = true;
        public CanvasSize Dimensions { get; set; } = new CanvasSize(200, 200);

        public static ChartSettings CreateForPolarLdc() => new ChartSettings();
    }

    public class Chart
    {
        private readonly ChartSettings _settings;

        public Chart(ChartSettings settings)
        {
            _settings = settings;
        }

        public GfxImage Create(GfxFormat format) => new GfxImage(_settings.Dimensions.Width, _settings.Dimensions.Height);
    }

    public static class Charts
    {
        public static Chart CreatePolarLdcChart(Photometry photometry, ChartSettings settings) => new Chart(settings);
    }
}
