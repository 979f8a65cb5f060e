#!/bin/sh
# Builds everything and runs all the tests, with HOME, TMPDIR and Mono's registry store in fresh temporary folders.
set -e
cd "$(dirname "$0")"
dotnet build InternetBank.sln
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
t=$(mktemp -d)
trap 'rm -rf "$t"' EXIT
mkdir "$t/home" "$t/tmp" "$t/registry"
HOME="$t/home" TMPDIR="$t/tmp" MONO_REGISTRY_PATH="$t/registry" xvfb-run -a mono "$runner" tests/bin/Debug/net48/InternetBank.Tests.dll
