#!/usr/bin/env bash
# Starts the program on http://127.0.0.1:8080/ (AA_PORT, AA_FCGI_PORT choose other ports): fastcgi-mono-server4 behind nginx, both on 127.0.0.1.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
run=$root/.run
port=${AA_PORT:-8080}; fcgi=${AA_FCGI_PORT:-9000}
mkdir -p "$run/tmp" "$root/src/Web/App_Data"
dotnet build "$root/src/Welririx.AssetManagement.AssetAnalysis.csproj" -nologo -v q >/dev/null
sed "s#@ROOT@#$root#g; s#@RUN@#$run#g; s#@PORT@#$port#g; s#@FCGI@#$fcgi#g" "$root/scripts/nginx.conf" > "$run/nginx.conf"
nohup fastcgi-mono-server4 /applications=/:"$root/src/Web/" /socket=tcp:127.0.0.1:$fcgi > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
nginx -c "$run/nginx.conf" -p "$run" -e "$run/nginx-error.log"
for i in $(seq 1 90); do
	code=$(curl -s -o /dev/null -w '%{http_code}' -m 30 "http://127.0.0.1:$port/Default.aspx" || true)
	if [ "$code" = 200 ]; then echo "started: http://127.0.0.1:$port/"; exit 0; fi
	sleep 1
done
echo "the program did not answer" >&2; exit 1
