#!/bin/sh
# Stand-in for a printer: CUPS with a PDF printer (Debian's printer-driver-cups-pdf), made the
# default, so that the program's Print writes a PDF file into ~/PDF (for root, /root/PDF). Run as
# root; running it again changes nothing.
set -e
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
    /usr/sbin/cupsd
    for i in 1 2 3 4 5 6 7 8 9 10; do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 1; done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
