/*
 * The paper of the simulated printer: a UTF-8 text file a person can read. Printed lines are
 * written as text (with the active print modes in brackets), and everything else the device is
 * asked to do (cuts, feeds, drawer pulses, barcodes, QR codes, pictures) as a line in brackets;
 * pictures are drawn below it with '#' characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceSimulators
{
    public class PrintLog : IDisposable
    {
        private const int MaxArtWidth = 72;

        private readonly StreamWriter writer;
        private readonly List<bool[]> pictureRows = new List<bool[]>();
        private string pictureCaption;

        public PrintLog(string path)
        {
            writer = new StreamWriter(path, false, new UTF8Encoding(false)) { AutoFlush = true };
        }

        /// <summary> True while picture rows wait for more rows of the same picture. </summary>
        public bool PictureOpen
        {
            get { return pictureRows.Count > 0; }
        }

        public void Text(string text, string modes)
        {
            FlushPicture();
            lock (writer)
                writer.WriteLine(string.IsNullOrEmpty(modes) ? text : text + "    [" + modes + "]");
        }

        public void Note(string format, params object[] args)
        {
            FlushPicture();
            lock (writer)
                writer.WriteLine("[" + string.Format(format, args) + "]");
        }

        /// <summary> Adds rows of pixels (true = black) to the picture being drawn; rows under the same caption join. </summary>
        public void Picture(string caption, bool[][] rows)
        {
            if (pictureCaption != caption)
                FlushPicture();
            pictureCaption = caption;
            pictureRows.AddRange(rows);
        }

        private void FlushPicture()
        {
            if (pictureRows.Count == 0)
                return;
            var rows = pictureRows.ToArray();
            var caption = pictureCaption;
            pictureRows.Clear();

            int width = rows.Length == 0 ? 0 : rows.Max(r => r.Length);
            int scale = Math.Max(1, (width + MaxArtWidth - 1) / MaxArtWidth);
            var art = new StringBuilder();
            for (int y = 0; y < rows.Length; y += 2 * scale)
            {
                var line = new StringBuilder();
                for (int x = 0; x < width; x += scale)
                {
                    int black = 0, total = 0;
                    for (int dy = 0; dy < 2 * scale && y + dy < rows.Length; dy++)
                        for (int dx = 0; dx < scale; dx++, total++)
                            if (x + dx < rows[y + dy].Length && rows[y + dy][x + dx])
                                black++;
                    line.Append(black == 0 ? ' ' : black * 2 >= total ? '#' : '+');
                }
                art.Append("  |").Append(line.ToString().TrimEnd()).AppendLine();
            }
            lock (writer)
            {
                writer.WriteLine("[{0} {1}x{2} dots]", caption, width, rows.Length);
                writer.Write(art.ToString());
            }
        }

        /// <summary> Rows of bytes, 8 pixels each, highest bit leftmost (ESC/POS raster) or lowest (Shtrih, ATOL). </summary>
        public static bool[][] FromRaster(byte[] data, int bytesPerRow, int height, bool lowestBitLeft = false)
        {
            var rows = new bool[height][];
            for (int y = 0; y < height; y++)
            {
                rows[y] = new bool[bytesPerRow * 8];
                for (int x = 0; x < bytesPerRow * 8; x++)
                {
                    int i = y * bytesPerRow + x / 8;
                    rows[y][x] = i < data.Length && (data[i] & (lowestBitLeft ? 1 << (x % 8) : 0x80 >> (x % 8))) != 0;
                }
            }
            return rows;
        }

        /// <summary> Columns of 8 or 24 dots, each column given top to bottom by its bytes, highest bit on top. </summary>
        public static bool[][] FromColumns(byte[] data, int bytesPerColumn)
        {
            int width = data.Length / bytesPerColumn, height = bytesPerColumn * 8;
            var rows = new bool[height][];
            for (int y = 0; y < height; y++)
            {
                rows[y] = new bool[width];
                for (int x = 0; x < width; x++)
                    rows[y][x] = (data[x * bytesPerColumn + y / 8] & (0x80 >> (y % 8))) != 0;
            }
            return rows;
        }

        public static string Hex(byte[] data)
        {
            return string.Join(" ", data.Select(b => b.ToString("X2")));
        }

        public void Dispose()
        {
            FlushPicture();
            writer.Dispose();
        }
    }
}
