/*
 * Keeps a 1200-line by 100-byte graphic memory in Data\GraphicStorage.bin, with a full copy in
 * storageBuffer. The constructor loads the file into the buffer, first rebuilding it as blank
 * memory if its first byte is not the expected width. Get and Load take 1-based line numbers. Get
 * reads only from the buffer, while Load updates the buffer row and writes the same bytes to the
 * file at that line's offset.
 */
using System.IO;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage
{
    public class GraphicStorageDriver : IGraphicStorageDrvier
    {
        const byte GRAPHIC_WIDTH = 100;
        const ushort GRAPHIC_HEIGHT = 1200;

        readonly FileInfo storageFile;
        readonly byte[][] storageBuffer;

        public GraphicStorageDriver()
        {
            storageFile = new FileInfo(@"Data\GraphicStorage.bin");
            storageBuffer = new byte[GRAPHIC_HEIGHT][];
             
            InitializeStorageFile();
        }

        void InitializeStorageFile()
        {
            using (var stream = storageFile.Open(FileMode.OpenOrCreate))
            {
                int lineWidth = stream.ReadByte();            
                // A result of -1 means the file is empty or new, and a different value means the
                // width does not match. Either way the file is reset to 1 + 100 × 1200 = 120001
                // bytes of zeros with the width byte first. In both branches the stream is left at
                // position 1, just past the header.
                if (lineWidth < 0 || lineWidth != GRAPHIC_WIDTH)
                {
                    stream.SetLength(0);

                    //первый байт - ширина строки графического хранилища
                    //дальше идет графическая память шириной в GRAPHIC_WIDTH байт, и высотой в GRAPHIC_HEIGHT строк
                    stream.SetLength(GRAPHIC_WIDTH * GRAPHIC_HEIGHT + 1);
                    stream.WriteByte(GRAPHIC_WIDTH);
                }
                
                int i = 0;
                int c;

                // Reads 100-byte chunks until Read returns 0. A file of 120001 bytes fills exactly
                // rows 0 to 1199.
                do
                {
                    var lineData = new byte[GRAPHIC_WIDTH];
                    c = stream.Read(lineData, 0, lineData.Length);
                    if (c == 0) { break; }

                    storageBuffer[i++] = lineData;
                } while (c > 0);
            }
        }

        /// <summary>
        /// Both line numbers are inclusive. Get(1, 3) becomes GetInternal(0, 3) and returns buffer
        /// rows 0, 1 and 2 as references, not copies.
        /// </summary>
        public IGraphic Get(int startLine, int endLine)
        {
            return GetInternal(startLine - 1, endLine);
        }

        IGraphic GetInternal(int startLineIndex, int endLineIndex)
        {
            Graphic result = new Graphic();

            for (int i = startLineIndex; i < endLineIndex; i++)
            {
                result.Load(storageBuffer[i]);
            }

            return result;
        }

        public void Load(int lineNumber, byte[] graphicData)
        {
            int lineIndex = lineNumber - 1;

            graphicData.CopyTo(storageBuffer[lineIndex],0);

            using (var stream = storageFile.OpenWrite())
            {
                int offset = lineIndex * GRAPHIC_WIDTH + 1;

                stream.Seek(offset, SeekOrigin.Begin);

                stream.Write(graphicData, 0, graphicData.Length);
            }
        }
    }
}
