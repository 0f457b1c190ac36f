#!/bin/bash
# Starts a Prosody chat server (Debian's package) for a run, with its config, data, log and pid
# file in FOLDER (a new temp folder when none is given), listening on 127.0.0.1:5222 for the
# domain "localhost" with plain (unencrypted) logins, registers the accounts given as
# name:password, and prints its pid.
#   scripts/prosody.sh [FOLDER] [name:password ...]
#   scripts/prosody.sh stop FOLDER
set -e
if [ "$1" = stop ]; then
	pid=$(cat "$2/prosody.pid")
	kill "$pid"
	while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
	exit 0
fi
case "$1" in
	*:*|"") dir=$(mktemp -d) ;;
	*) mkdir -p "$1"; dir=$(cd "$1" && pwd); shift ;;
esac
mkdir -p "$dir/data"
if (exec 3<>/dev/tcp/127.0.0.1/5222) 2>/dev/null; then echo "port 5222 is already in use" >&2; exit 1; fi
cat > "$dir/prosody.cfg.lua" <<CFG
run_as_root = true -- stays the user who starts it, root too
pidfile = "$dir/prosody.pid"
data_path = "$dir/data"
log = { info = "$dir/prosody.log" }
interfaces = { "127.0.0.1" }
c2s_ports = { 5222 }
modules_enabled = { "roster", "saslauth", "disco", "ping", "posix" }
modules_disabled = { "s2s" }
authentication = "internal_plain"
c2s_require_encryption = false
allow_unencrypted_plain_auth = true
VirtualHost "localhost"
CFG
for account in "$@"; do
	prosodyctl --config "$dir/prosody.cfg.lua" register "${account%%:*}" localhost "${account#*:}" >/dev/null
done
prosody --config "$dir/prosody.cfg.lua" -F >>"$dir/prosody.log" 2>&1 &
i=0
until (exec 3<>/dev/tcp/127.0.0.1/5222) 2>/dev/null; do
	i=$((i + 1)); [ $i -lt 100 ] || { echo "prosody did not start; see $dir/prosody.log" >&2; exit 1; }
	sleep 0.1
done
echo $!
