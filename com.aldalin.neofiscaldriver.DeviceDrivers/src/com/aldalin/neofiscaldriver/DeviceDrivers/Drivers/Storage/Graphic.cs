/*
 * Raster image held as a list of byte rows, one array per printed line, with Height equal to the
 * row count. Rows are appended in order with Load and read back by index or enumeration. Normalize
 * builds a new Graphic whose rows have each passed through ExpandOrCollapse to the given width,
 * and it leaves this instance unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage
{
    public class Graphic : IGraphic, IEnumerable<byte[]>
    {
        protected List<byte[]> Data { get; private set; }

        public Graphic()
        {
            Data = new List<byte[]>();
        }

        public Graphic(IEnumerable<byte[]> data)
        {
            // ToList gives this Graphic its own list, but the row arrays inside it are the
            // caller's arrays.
            Data = data.ToList();
        }

        public byte[] this[int index]
        {
            get { return Data[index]; }
        }

        public int Height { get { return Data.Count; } }

        /// <summary>
        /// Keeps the array reference, so later changes to lineData show up in this Graphic.
        /// </summary>
        public void Load(byte[] lineData)
        {
            Data.Add(lineData);
        }

        public IGraphic Normalize(int lineWidth)
        {          
            return new Graphic
            (
                from line in Data
                select line.ExpandOrCollapse(lineWidth)
            );
        }

        public IEnumerator<byte[]> GetEnumerator()
        {
            return Data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
