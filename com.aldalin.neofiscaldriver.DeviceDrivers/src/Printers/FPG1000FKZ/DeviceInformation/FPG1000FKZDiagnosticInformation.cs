/*
 * Wraps a seven-entry string array in named, settable string properties and renders them as a
 * labelled multi-line text block.
 */
using System.Text;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.DeviceInformation {
  public class FPG1000FKZDiagnosticInformation {
    public string Name { get; set; }
    public string FwRev { get; set; }
    public string FwData { get; set; }
    public string FwTime { get; set; }
    public string CheckSum { get; set; }
    public string Sw { get; set; }
    public string DevNumber { get; set; }
    /// <summary>
    /// Fields are taken strictly by position, entries 0 through 6; an array shorter than seven
    /// throws IndexOutOfRangeException, and a null array throws NullReferenceException.
    /// </summary>
    public FPG1000FKZDiagnosticInformation(string[] parameters) {
      Name = parameters[0];
      FwRev = parameters[1];
      FwData = parameters[2];
      FwTime = parameters[3];
      CheckSum = parameters[4];
      Sw = parameters[5];
      DevNumber = parameters[6];
    }
    /// <summary>
    /// Emits a header line, then one "Name = value" line per property; the last line has no
    /// trailing newline, and null values print as empty text.
    /// </summary>
    public override string ToString() {
      return new StringBuilder()
        .AppendLine("FPG1000FKZDiagnosticInformation:")
        .AppendFormat("Name = {0}", Name).AppendLine()
        .AppendFormat("FwRev = {0}", FwRev).AppendLine()
        .AppendFormat("FwData = {0}", FwData).AppendLine()
        .AppendFormat("FwTime = {0}", FwTime).AppendLine()
        .AppendFormat("CheckSum = {0}", CheckSum).AppendLine()
        .AppendFormat("Sw = {0}", Sw).AppendLine()
        .AppendFormat("DevNumber = {0}", DevNumber)
        .ToString();
    }
  }
}
