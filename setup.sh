#!/bin/bash
# Installs what the build, the tests and the start commands need on this Linux machine; safe to
# run again.
set -e
cd "$(dirname "$0")"
missing=""
command -v mono-service >/dev/null || missing="$missing mono-complete"
command -v gcc >/dev/null || missing="$missing gcc libc6-dev"
command -v npm >/dev/null || missing="$missing nodejs npm"
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
# The stand-in for kernel32's console calls, preloaded by ServerService's start command and tests.
gcc -shared -fPIC -O2 -o stubs/kernel32/libkernel32.so stubs/kernel32/kernel32.c
# The stand-in server's Socket.IO package.
npm install --prefix stubs/server --no-audit --no-fund
