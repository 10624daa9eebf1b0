/*
 * Base for barcode segments: holds the module lines given to it, in the order Add is called.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13.Parts
{
    public abstract class BasePart
    {
        public List<Line> Lines { get; private set; }

        protected BasePart()
        {
            Lines = new List<Line>();
        }

        public void Add(Line line)
        {
            Lines.Add(line);
        }
    }
}
