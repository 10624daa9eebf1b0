#!/bin/sh
# Starts the stand-in device for the configured printer: a socat pty pair and the simulator on one
# end, under the pty shim. usage: start-printer.sh <PrinterDriverType> <run-dir> [<program-side-path>]
# Prints the path the program must use as DeviceCOMPortName (the third argument where given) (nothing for the printers without a
# device line: FILE, POS, WINDOWS). For the USB printer TG2480H the path is the line the LibUsbDotNet stand-in must
# carry its endpoints over: LIBUSB_DEVICE_0DD4_01A8=<path> LIBUSB_DEVICE_0DD4_01A8_IN=<path>. What the device prints goes to
# <run-dir>/printer-<type>.txt; the process ids to <run-dir>/printer-socat.pid, printer-simulator.pid.
set -e
type="$1"; run="$2"; port="${3:-$2/printer-program}"; here=$(cd "$(dirname "$0")" && pwd)
case "$type" in FILE|POS|WINDOWS) exit 0 ;; esac
exe=$(ls "$here"/bin/*/DeviceSimulators.exe | head -n 1)
mkdir -p "$run"
[ -f "$here/../ptyshim/ptyshim.so" ] || "$here/../ptyshim/build.sh"
rm -f "$port" "$run/printer-device"
socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$run/printer-device" > /dev/null 2>&1 &
echo $! > "$run/printer-socat.pid"
while [ ! -e "$run/printer-device" ] || [ ! -e "$port" ]; do sleep 0.1; done
LD_PRELOAD="$here/../ptyshim/ptyshim.so" mono "$exe" "$type" "$run/printer-device" "$run/printer-$type.txt" > "$run/printer-simulator.log" 2>&1 &
echo $! > "$run/printer-simulator.pid"
while ! grep -q ready "$run/printer-simulator.log" 2>/dev/null; do kill -0 "$(cat "$run/printer-simulator.pid")"; sleep 0.1; done
echo "$port"
