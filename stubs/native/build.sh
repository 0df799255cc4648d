#!/bin/bash
# Compiles each stand-in C file here into the library its "// install:" line names, where the TV has
# it (linked with the libraries of its "// link:" line, if any), and lays the device's settings files
# (data/) into <TvRoot>/device. Run by TizenNative.csproj.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=${1:?usage: build.sh <TvRoot>}
mkdir -p "$root/device"
cp -r "$here/data/." "$root/device/" 2>/dev/null || true
for c in "$here"/*.c; do
  dest=$(sed -n 's|^// install: *||p' "$c" | head -1)
  [ -n "$dest" ] || continue
  libs=$(sed -n 's|^// link: *||p' "$c" | head -1)
  if [ -e "$dest" ] && ! grep -q TVSTUB-STANDIN "$dest"; then
    echo "build.sh: $dest is the machine's own library; not replaced" >&2
    continue
  fi
  mkdir -p "$(dirname "$dest")"
  gcc -shared -fPIC -O1 -Wall -I"$here" -DTV_ROOT="\"$root\"" -o "$dest.tmp.$$" "$c" $libs -lpthread
  mv -f "$dest.tmp.$$" "$dest"
done
# The machine's own libraries that the code loads by the path the TV keeps them at (FSThread:
# /usr/lib/libpthread.so.0) are linked there, where the machine has them elsewhere: the machine's own, of
# its own architecture, where its compiler finds it.
for lib in libpthread.so.0; do
  real=$(readlink -f "$(gcc -print-file-name="$lib")")
  if [ -e "$real" ] && [ ! -e "/usr/lib/$lib" ]; then
    ln -s "$real" "/usr/lib/$lib"
  fi
done
# The TV's common UI images, where the TV keeps them (/usr/share/resources/image/): the frame folders
# and animation files that the controls open, one placeholder frame each (resources/image/). A file the
# machine already has there is left as it is.
if [ -d "$here/resources/image" ]; then
  mkdir -p /usr/share/resources/image
  cp -rn "$here/resources/image/." /usr/share/resources/image/
fi
