#!/bin/sh
# Builds ptyshim.so beside this script (see ptyshim.c).
cd "$(dirname "$0")" && cc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
