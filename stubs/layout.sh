#!/usr/bin/env bash
# Lays out, from the build in out/, the folders that StartDriverInstallation expects:
# FOLDER holds vapp.exe, vapp.dll (a copy of the vapp stand-in) and install_version.txt;
# FOLDER/app holds StartDriverInstallation.exe, DriverVersion.txt, DPInst.exe, DPInst64.exe and a sample .inf.
# Usage: bash stubs/layout.sh FOLDER [DRIVER_VERSION]
set -e
out=$(dirname "$0")/../out
mkdir -p "$1/app"
cp "$out/vapp.exe" "$1/vapp.exe"
cp "$out/vapp.exe" "$1/vapp.dll"
printf '3.1.5\n3.1.5.0\n' > "$1/install_version.txt"
cp "$out/StartDriverInstallation.exe" "$1/app/"
cp "$out/DPInst.exe" "$1/app/DPInst.exe"
cp "$out/DPInst.exe" "$1/app/DPInst64.exe"
echo "${2:-1.0.0}" > "$1/app/DriverVersion.txt"
echo '; sample driver package' > "$1/app/sample.inf"
