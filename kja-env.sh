# Shared by test.sh and run.sh: installs what is missing, builds, and starts what the jobs need
# (the SQL Server stand-in, cupsd with a cups-pdf queue as the default printer, Xvfb), stopping
# what it started when the calling script exits.
KJA_PIDS=()
kja_stop() {
  for pid in "${KJA_PIDS[@]}"; do kill "$pid" 2>/dev/null; done
  for pid in "${KJA_PIDS[@]}"; do wait "$pid" 2>/dev/null; done
}
trap kja_stop EXIT

kja_install() {
  local need=()
  command -v mono >/dev/null && [ -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ] || need+=(mono-complete)
  command -v Xvfb >/dev/null || need+=(xvfb)
  command -v cupsd >/dev/null || need+=(cups)
  [ -f /usr/lib/cups/backend/cups-pdf ] || need+=(printer-driver-cups-pdf)
  [ -d /usr/share/fonts/truetype/wqy ] || need+=(fonts-wqy-microhei)
  command -v pdftoppm >/dev/null || need+=(poppler-utils)
  [ -e /usr/lib/$(uname -m)-linux-gnu/libsqlite3.so.0 ] || need+=(libsqlite3-0)
  if [ ${#need[@]} -gt 0 ]; then
    echo "installing: ${need[*]}"
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null || return 1
  fi
}

kja_build() {
  dotnet build KJABaseTool.sln -c Release -v q -nologo 2>&1 | grep -E "error|Build succeeded|rror\(s\)" | sort -u
  [ "${PIPESTATUS[0]}" -eq 0 ]
}

kja_wait_port() { # port
  for _ in $(seq 1 100); do (echo > /dev/tcp/127.0.0.1/"$1") 2>/dev/null && return 0; sleep 0.2; done
  echo "nothing listens on 127.0.0.1:$1"; return 1
}

# kja_start_sql DATAFOLDER [script.sql ...]: the SQL Server stand-in on 127.0.0.1:14333
kja_start_sql() {
  local data=$1; shift
  rm -rf "$data"
  mono stubs/SqlServer/bin/Release/net48/KJASqlServer.exe "$data" 14333 "$@" &
  KJA_PIDS+=($!)
  kja_wait_port 14333
}

# cupsd with a cups-pdf queue (KJA_PDF) as the default printer: a printed page lands in ~/PDF
kja_start_cups() {
  if ! pgrep -x cupsd >/dev/null; then
    mkdir -p /run/cups
    cupsd -f &
    KJA_PIDS+=($!)
    for _ in $(seq 1 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.2; done
  fi
  lpadmin -p KJA_PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd && lpadmin -d KJA_PDF
}

# Xvfb on a free display, unless DISPLAY is set already
kja_start_xvfb() {
  [ -n "${DISPLAY:-}" ] && return 0
  local n=99
  while [ -e /tmp/.X11-unix/X$n ] || [ -e /tmp/.X$n-lock ]; do n=$((n + 1)); done
  Xvfb ":$n" -screen 0 1280x1024x24 >/dev/null 2>&1 &
  KJA_PIDS+=($!)
  export DISPLAY=":$n"
  for _ in $(seq 1 50); do [ -e /tmp/.X11-unix/X$n ] && return 0; sleep 0.2; done
}
