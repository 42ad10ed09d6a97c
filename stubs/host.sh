#!/usr/bin/env bash
# Stand-in for the host machine that this one is not: installs from Debian's packages what is
# missing (Mono, libgdiplus, a display with Xvfb, a printer with CUPS and cups-pdf, and fonts for
# the Chinese captions), starts cupsd with a default queue PDF that writes each job as a PDF file
# under ~/PDF, then runs the command it is given, under xvfb-run when there is no DISPLAY.
# Usage: bash stubs/host.sh COMMAND [ARGS...]
set -e
missing=""
for package in mono-complete libgdiplus xvfb xauth cups printer-driver-cups-pdf fonts-wqy-zenhei; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
    cupsd
fi
for i in $(seq 50); do
    lpstat -r 2>/dev/null | grep -q "is running" && break
    sleep 0.2
done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a -s "-screen 0 1280x1024x24" "$@"
fi
exec "$@"
