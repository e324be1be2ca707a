#!/usr/bin/env bash
# Sets up a Debian machine to build and run the program under Mono and Xvfb. This is host setup,
# not the program's code; every step is skipped when already done.
# Debian's libgdiplus is built with Pango, under which fonts from a PrivateFontCollection fail
# (Form1 loads its Source Sans Pro files that way), so the same libgdiplus is rebuilt here with
# the cairo text back end and Mono is pointed at it through $PREFIX/mono-config (MONO_CONFIG).
# poppler-utils gives the tests pdftotext, to read back the PDFs the program writes.
set -euo pipefail
PREFIX=/opt/libgdiplus-cairo
export DEBIAN_FRONTEND=noninteractive
packages="mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb xauth poppler-utils"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update -qq
    apt-get install -y -qq $packages >/dev/null
fi
if [ ! -f "$PREFIX/lib/libgdiplus.so.0" ]; then
    if [ ! -f /etc/apt/sources.list.d/debian-src.sources ]; then
        sed 's/^Types: deb$/Types: deb-src/' /etc/apt/sources.list.d/debian.sources > /etc/apt/sources.list.d/debian-src.sources
        apt-get update -qq
    fi
    apt-get build-dep -y -qq libgdiplus >/dev/null
    build=$(mktemp -d)
    (
        cd "$build"
        apt-get source -qq libgdiplus >/dev/null
        cd libgdiplus-*/
        sed -i 's/text_v=pango/text_v=cairo/' configure
        ./configure --prefix="$PREFIX" >/dev/null
        make -C src install >/dev/null 2>&1
    )
    rm -rf "$build"
fi
if [ ! -f "$PREFIX/mono-config" ]; then
    sed -E "s#(dll=\"(gdiplus|gdi32)[^\"]*\" target=\")[^\"]*\"#\1$PREFIX/lib/libgdiplus.so.0\"#" /etc/mono/config > "$PREFIX/mono-config"
fi
