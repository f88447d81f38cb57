# Sourced by test.sh and the README's commands: installs the Debian packages that are missing,
# starts the services the tests and examples use on 127.0.0.1 and exports their settings.
# Call stop_started (test.sh does it on exit) to stop what this script started.
need=()
command -v mono >/dev/null || need+=(mono-devel)
[ -e /usr/lib/mono/4.5/System.Windows.Forms.dll ] || need+=(libmono-system-windows-forms4.0-cil)
[ -e /usr/lib/mono/4.5/System.Data.DataSetExtensions.dll ] || need+=(libmono-system-data-datasetextensions4.0-cil)
command -v Xvfb >/dev/null || need+=(xvfb xauth)
command -v mariadbd >/dev/null || need+=(mariadb-server)
/usr/bin/python3 -c "import pyftpdlib" 2>/dev/null || need+=(python3-pyftpdlib)
command -v cc >/dev/null || need+=(gcc)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi
export MONO_IOMAP=all
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
STARTED_PIDS=()

# Windows Forms needs a display: start Xvfb on a free one when there is none.
if [ -z "${DISPLAY:-}" ]; then
  n=90
  while [ -e /tmp/.X$n-lock ] || [ -e /tmp/.X11-unix/X$n ]; do n=$((n+1)); done
  Xvfb :$n -screen 0 1024x768x24 -nolisten tcp >/dev/null 2>&1 &
  STARTED_PIDS+=($!)
  export DISPLAY=:$n
  for _ in $(seq 50); do [ -e /tmp/.X11-unix/X$n ] && break; sleep 0.1; done
fi

# MariaDB on 127.0.0.1 with the database and user the tests and examples use.
export OBROLOR_DB="Server=127.0.0.1;Port=3306;Database=obrolor;User ID=obrolor;Password=obrolor"
if ! mariadb-admin ping >/dev/null 2>&1; then
  service mariadb start >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
  for _ in $(seq 100); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 0.2; done
fi
mariadb -e "CREATE DATABASE IF NOT EXISTS obrolor;
  CREATE USER IF NOT EXISTS 'obrolor'@'127.0.0.1' IDENTIFIED BY 'obrolor';
  CREATE USER IF NOT EXISTS 'obrolor'@'localhost' IDENTIFIED BY 'obrolor';
  GRANT ALL ON obrolor.* TO 'obrolor'@'127.0.0.1'; GRANT ALL ON obrolor.* TO 'obrolor'@'localhost';"

stop_started() {
  for p in "${STARTED_PIDS[@]}"; do kill "$p" 2>/dev/null || true; done
}

# The SetLocalTime stand-in for Mono (stubs/SetLocalTime), mapped for the adaptor's kernel32 call.
_stubs="$(cd "$(dirname "${BASH_SOURCE[0]}")/../stubs" && pwd)"
[ "$_stubs/SetLocalTime/libSetLocalTime.so" -nt "$_stubs/SetLocalTime/SetLocalTime.c" ] ||
  cc -shared -fPIC -o "$_stubs/SetLocalTime/libSetLocalTime.so" "$_stubs/SetLocalTime/SetLocalTime.c"
export LD_LIBRARY_PATH="$_stubs/SetLocalTime${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
