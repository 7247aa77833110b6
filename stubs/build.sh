#!/bin/sh
# Builds stubs/libptyshim.so from stubs/ptyshim.c (the LD_PRELOAD shim for runs on this machine).
set -e
cd "$(dirname "$0")/.."
gcc -shared -fPIC -O2 -Wall -o stubs/libptyshim.so stubs/ptyshim.c -ldl
