/*
 * Private helpers of WebActions. ParseFormUrlEncoded reads form bodies. GetCountryCode and
 * GetJobSuitStats are shard lookups, each opening and disposing its own SILKROAD_R_SHARD context.
 * ConvertCrestToPng turns a guild crest bitmap into a PNG: it checks the bitmap header, rebuilds
 * the pixels as top-down RGBA rows, zlib-compresses them and writes IHDR, IDAT and IEND through
 * WritePngChunk, which frames each chunk with its length and CRC. The methods share no state.
 */
using System.Buffers.Binary;
using System.Collections.Specialized;
using System.IO.Compression;
using Microsoft.EntityFrameworkCore;
using BelleVan.Database.Context;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        // Reads a form-encoded body (a=1&b=2) such as PayPal's IPN posts.
        private static NameValueCollection ParseFormUrlEncoded(string body)
        {
            // A null body is parsed as an empty string, giving an empty collection instead of an
            // exception.
            return System.Web.HttpUtility.ParseQueryString(body ?? "");
        }

        // The country the shard last saw logging in from this address, or null when it never did.
        private static async Task<string> GetCountryCode(string ip)
        {
            using var shard = new SILKROAD_R_SHARD();
            // EF Core's SqlQuery turns the interpolated ip into a SQL parameter, and a scalar
            // query needs its column aliased as Value.
            var codes = await shard.Database
                .SqlQuery<string>($"SELECT TOP 1 CountryCode AS Value FROM _ActiveUser WHERE IP = {ip} ORDER BY LoginTime DESC")
                .ToListAsync();
            return codes.FirstOrDefault();
        }

        // How many characters have taken up each job (trader, hunter, thief) for the home page.
        private static async Task<object> GetJobSuitStats()
        {
            using var shard = new SILKROAD_R_SHARD();
            return new
            {
                traders = await shard.Chars.CountAsync(c => c.Deleted == 0 && c.JobLvlTrader > 0),
                hunters = await shard.Chars.CountAsync(c => c.Deleted == 0 && c.JobLvlHunter > 0),
                thieves = await shard.Chars.CountAsync(c => c.Deleted == 0 && c.JobLvlRobber > 0)
            };
        }

        // Turns a guild crest, stored as a bitmap file (uncompressed, 8, 24 or 32 bits a pixel),
        // into a base64 PNG; null when the bytes are no such bitmap.
        private static string ConvertCrestToPng(byte[] crest)
        {
            // 54 bytes is the 14-byte file header plus a 40-byte info header; shorter input, or
            // input without the BM signature, is rejected before any offset is read.
            if (crest == null || crest.Length < 54 || crest[0] != 'B' || crest[1] != 'M') return null;
            int pixelOffset = BinaryPrimitives.ReadInt32LittleEndian(crest.AsSpan(10));
            int headerSize = BinaryPrimitives.ReadInt32LittleEndian(crest.AsSpan(14));
            int width = BinaryPrimitives.ReadInt32LittleEndian(crest.AsSpan(18));
            int rawHeight = BinaryPrimitives.ReadInt32LittleEndian(crest.AsSpan(22));
            int bpp = BinaryPrimitives.ReadInt16LittleEndian(crest.AsSpan(28));
            int compression = BinaryPrimitives.ReadInt32LittleEndian(crest.AsSpan(30));
            // A negative height marks rows stored top-down, a positive one bottom-up.
            int height = Math.Abs(rawHeight);
            // Rows are padded to 4 bytes: width 5 at 24 bpp gives (120 + 31) / 32 * 4 = 16 bytes,
            // 15 of them used.
            int stride = (width * bpp + 31) / 32 * 4;
            if (width <= 0 || height == 0 || (bpp != 8 && bpp != 24 && bpp != 32) || (compression != 0 && compression != 3)
                || pixelOffset + stride * height > crest.Length) return null;

            // RGBA rows, each led by PNG filter byte 0
            var raw = new byte[(width * 4 + 1) * height];
            for (int y = 0; y < height; y++)
            {
                // Bottom-up bitmaps are read in reverse, so with height 16, output row 0 takes
                // stored row 15; the +1 on dst skips the row's filter byte.
                int src = pixelOffset + stride * (rawHeight > 0 ? height - 1 - y : y);
                int dst = y * (width * 4 + 1) + 1;
                for (int x = 0; x < width; x++, dst += 4)
                {
                    // 8-bit pixels index a 4-byte palette placed after both headers: with
                    // headerSize 40, index 3 is read at 14 + 40 + 12 = 66; the other depths read 3
                    // or 4 bytes in place.
                    int p = bpp == 8 ? 14 + headerSize + crest[src + x] * 4 : src + x * (bpp / 8);
                    if (p + 2 >= crest.Length) return null;
                    // Bitmap bytes run blue, green, red, so they are swapped here; alpha is always
                    // opaque, so a 32-bit source's fourth byte is ignored.
                    raw[dst] = crest[p + 2];
                    raw[dst + 1] = crest[p + 1];
                    raw[dst + 2] = crest[p];
                    raw[dst + 3] = 255;
                }
            }

            using var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8; // bit depth
            // Bytes 10 to 12 stay 0, meaning deflate compression, adaptive filtering and no
            // interlace.
            ihdr[9] = 6; // RGBA
            WritePngChunk(png, "IHDR", ihdr);
            using (var zipped = new MemoryStream())
            {
                // Disposing the ZLibStream writes its trailer, so it has to close before ToArray
                // is called; leaveOpen keeps zipped usable after that.
                using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw);
                WritePngChunk(png, "IDAT", zipped.ToArray());
            }
            WritePngChunk(png, "IEND", Array.Empty<byte>());
            return Convert.ToBase64String(png.ToArray());
        }

        /// <summary>
        /// Writes one chunk: the big-endian data length, then the type and data, then their CRC-32;
        /// a type shorter than four characters makes GetBytes throw.
        /// </summary>
        private static void WritePngChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 4];
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, chunk, 0);
            data.CopyTo(chunk, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in chunk)
            {
                crc ^= b;
                // Bitwise CRC-32 with the reflected polynomial that PNG uses; it covers the type
                // and data but not the length field.
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var buf = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(buf, data.Length);
            png.Write(buf);
            png.Write(chunk);
            // Complementing the register at the end completes the standard CRC-32.
            BinaryPrimitives.WriteUInt32BigEndian(buf, ~crc);
            png.Write(buf);
        }
    }
}
