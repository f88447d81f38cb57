#!/usr/bin/env bash
# Builds ObroLor.sln and runs its tests under Mono; installs what a new machine lacks and starts
# what the tests need on 127.0.0.1. Exits non-zero when the build or a test fails.
set -euo pipefail
cd "$(dirname "$0")"
source ./scripts/env.sh
trap stop_started EXIT
dotnet test ObroLor.sln "$@"
