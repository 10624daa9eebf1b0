/*
 * Wraps a ten-entry string array in named, settable string properties and renders them as a
 * labelled multi-line text block. Nothing is converted, so version parts such as Major, Minor and
 * Build stay as text, and the public setters let callers overwrite any field after construction.
 */
using System.Text;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.DeviceInformation {
  public class FPG1000FKZIdentificationInformation {
    public string DevType { get; set; }
    public string Country { get; set; }
    public string DevName { get; set; }
    public string CountryCode { get; set; }
    public string Major { get; set; }
    public string Minor { get; set; }
    public string Build { get; set; }
    public string DevNumber { get; set; }
    public string HardwareVer { get; set; }
    public string BootloaderVer { get; set; }
    /// <summary>
    /// Entries 0 through 9 map in declared order; an array with fewer than ten entries throws
    /// IndexOutOfRangeException and extra entries are ignored.
    /// </summary>
    public FPG1000FKZIdentificationInformation(string[] parameters) {
      DevType = parameters[0];
      Country = parameters[1];
      DevName = parameters[2];
      CountryCode = parameters[3];
      Major = parameters[4];
      Minor = parameters[5];
      Build = parameters[6];
      DevNumber = parameters[7];
      HardwareVer = parameters[8];
      BootloaderVer = parameters[9];
    }
    /// <summary>
    /// Produces a header line followed by ten "Name = value" lines, the last without a trailing
    /// newline.
    /// </summary>
    public override string ToString() {
      return new StringBuilder()
        .AppendLine("FPG1000FKZIdentificationInformation:")
        .AppendFormat("DevType = {0}", DevType).AppendLine()
        .AppendFormat("Country = {0}", Country).AppendLine()
        .AppendFormat("DevName = {0}", DevName).AppendLine()
        .AppendFormat("CountryCode = {0}", CountryCode).AppendLine()
        .AppendFormat("Major = {0}", Major).AppendLine()
        .AppendFormat("Minor = {0}", Minor).AppendLine()
        .AppendFormat("Build = {0}", Build).AppendLine()
        .AppendFormat("DevNumber = {0}", DevNumber).AppendLine()
        .AppendFormat("HardwareVer = {0}", HardwareVer).AppendLine()
        .AppendFormat("BootloaderVer = {0}", BootloaderVer)
        .ToString();
    }
  }
}
