#!/bin/bash
# Installs what the build, the tests and the start commands need on this Linux machine; safe to
# run again.
set -e
cd "$(dirname "$0")"
if ! command -v mono-service >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi
