#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono and Xvfb, with the SQL Server stand-in
# (fresh data folder, sql/KJA.sql) and cupsd with the cups-pdf queue; prints "N passed, N failed".
cd "$(dirname "$0")" || exit 1
. ./kja-env.sh
kja_install && kja_build || exit 1
data=$(mktemp -d)
rm -rf /tmp/KJABak-test && mkdir -p /tmp/KJABak-test
kja_start_sql "$data/db" sql/KJA.sql || exit 1
kja_start_cups || exit 1
kja_start_xvfb
# The runner runs beside the tests in the main AppDomain (Mono's test AppDomain has no "/" at the end of
# BaseDirectory, where the tools look for KJADataMode.mdb), with the tests' settings as its .config.
out=tests/bin/Release/net48
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/{xunit.console.exe,xunit.runner.*.dll} "$out"/
cp "$out"/KJABaseTool.Tests.dll.config "$out"/xunit.console.exe.config
mono "$out"/xunit.console.exe "$out"/KJABaseTool.Tests.dll -noappdomain -parallel none -noshadow -xml "$data/results.xml" "$@"
rc=$?
if [ -f "$data/results.xml" ]; then
  passed=$(grep -o 'passed="[0-9]*"' "$data/results.xml" | head -1 | tr -dc 0-9)
  failed=$(grep -o 'failed="[0-9]*"' "$data/results.xml" | head -1 | tr -dc 0-9)
  echo "${passed:-0} passed, ${failed:-0} failed"
fi
rm -rf "$data"
exit $rc
