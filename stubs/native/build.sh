#!/usr/bin/env bash
# Builds the user32/gdi32 stand-in beside this script, and mono.config: a copy of Mono's own config
# whose gdi32 lines name the stand-in, and whose kernel32 block sends GetCurrentThreadId to it (pass
# it with MONO_CONFIG; Mono finds libuser32.so itself on LD_LIBRARY_PATH or beside the exe).
set -e
here=$(cd "$(dirname "$0")" && pwd)
gcc -shared -fPIC -O2 -o "$here/libuser32.so" "$here/user32.c"
sed -e "/dll=\"gdi32/s|target=\"[^\"]*\"|target=\"$here/libuser32.so\"|" \
    -e "/dll=\"i:kernel32.dll\"/a\\\t\t<dllentry dll=\"$here/libuser32.so\" name=\"GetCurrentThreadId\" target=\"GetCurrentThreadId\"/>" \
    /etc/mono/config > "$here/mono.config"
