#!/usr/bin/env bash
# Starts NeoFiscalDriver with the stand-ins it needs (README): the OFD stand-in on 127.0.0.1, a socat
# pair for the host COM port (the POS end at run/pos), the simulator of the configured printer on the
# device COM port, then the program under Mono (under Xvfb where there is no display). The OFD stand-in
# keeps its books in memory, so the program starts over a new fiscal memory (its Data is removed); the KKM
# is then initialized over WCF (stubs/POSClient: wcf <url> Initialize TEST-TOKEN, ConfirmInitialization TEST-TOKEN).
# SIGTERM or Ctrl+C ends the program as the tray's exit item does.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build NeoFiscalDriver.sln -nologo -v q
sh stubs/ptyshim/build.sh
bin=com.aldalin.neofiscaldriver.NeoFiscalDriver/bin/Debug
setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" "$bin/NeoFiscalDriver.exe.config"; }
run=$PWD/run; mkdir -p "$run"
pids=()
trap 'kill "${pids[@]}" $(cat "$run"/printer-*.pid 2>/dev/null) 2>/dev/null || true' EXIT
mono stubs/OFDServer/bin/Debug/OFDServer.exe --Url="$(setting FSCServiceUrl)" < /dev/null > "$run/ofd.log" 2>&1 &
pids+=($!)
host=$(setting HostCOMPortName)
rm -f "$host" "$run/pos"
socat pty,raw,echo=0,link="$host" pty,raw,echo=0,link="$run/pos" &
pids+=($!)
rm -f "$run"/printer-*.pid
device=$(stubs/DeviceSimulators/start-printer.sh "$(setting DevicePrinterDriverType)" "$run" "$(setting DeviceCOMPortName)")
# the USB printer TG2480H reaches its simulator through the LibUsbDotNet stand-in
export LIBUSB_DEVICE_0DD4_01A8=$device LIBUSB_DEVICE_0DD4_01A8_IN=$device
rm -rf "$bin/Data"
echo "POS port: $run/pos; IFRService: $(sed -n 's/.*endpoint address="\([^"]*\)".*/\1/p' "$bin/NeoFiscalDriver.exe.config")"
cd "$bin"
export MONO_IOMAP=all LD_PRELOAD=$OLDPWD/stubs/ptyshim/ptyshim.so
if [ -n "${DISPLAY:-}" ]; then mono NeoFiscalDriver.exe; else xvfb-run -a mono NeoFiscalDriver.exe; fi
