/*
 * Keeps a byte counter reset to 32; Next increments it and returns the new value, so the first
 * call after Reset yields 33.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Managers {
  public class FPG1000FKZSequenceByteManager {
    public const byte MIN_VALUE = (byte)32;
    public const byte MAX_VALUE = (byte)255;
    public byte CurrentValue { get; protected set; }
    public FPG1000FKZSequenceByteManager() {
      Reset();
    }
    public void Reset() {
      CurrentValue = MIN_VALUE;
    }

    public byte Next() {
      var value = (int)CurrentValue;
      value++;
      // The increment is done in int, so 255 plus 1 becomes 256 and wraps back to 32 instead of
      // overflowing the byte.
      if(value < MIN_VALUE || value > MAX_VALUE) {
        value = MIN_VALUE;
      }
      CurrentValue = (byte)value;
      return CurrentValue;
    }
  }
}
