#!/usr/bin/env bash
# Starts the example host (example/) with the SQL Server stand-in (sql/KJA.sql + example/sample.sql),
# cupsd with the cups-pdf queue, under $DISPLAY (Xvfb when none is set); stops them when it closes.
cd "$(dirname "$0")" || exit 1
. ./kja-env.sh
kja_install && kja_build || exit 1
mkdir -p /tmp/KJABak
kja_start_sql /tmp/kja-run-data sql/KJA.sql example/sample.sql || exit 1
kja_start_cups
kja_start_xvfb
echo "DISPLAY=$DISPLAY"
mono example/bin/Release/net48/KJAExample.exe
