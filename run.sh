#!/bin/bash
# ./run.sh       builds and starts the back office (MariaDB, fastcgi-mono-server4, nginx) at http://127.0.0.1:8080/
# ./run.sh test  the same on a new database, then the tests against it
set -e
cd "$(dirname "$0")"
ROOT=$PWD
DATA=$ROOT/.data/${1:-main}
[ "$1" = test ] && rm -rf "$DATA"
mkdir -p "$DATA"
mkdir -p src/Content/Crude_Photo
dotnet build src -v q -nologo
if [ ! -d "$DATA/db" ]; then
    mariadb-install-db --user=root --datadir="$DATA/db" --auth-root-authentication-method=normal > "$DATA/db.log"
    NEW=1
fi
trap 'kill $(jobs -p) 2> /dev/null; wait' EXIT
mariadbd --user=root --datadir="$DATA/db" --socket="$DATA/db.sock" --port=3307 --bind-address=127.0.0.1 >> "$DATA/db.log" 2>&1 &
until mariadb -S "$DATA/db.sock" -uroot -e "SELECT 1" > /dev/null 2>&1; do sleep 1; done
[ -n "$NEW" ] && mariadb -S "$DATA/db.sock" -uroot < E_Commerce.Data/schema.sql
fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 > "$DATA/fastcgi.log" 2>&1 &
nginx -p "$ROOT/" -c nginx.conf -e "$ROOT/.data/nginx.log" &
until curl -sf http://127.0.0.1:8080/ > /dev/null; do sleep 2; done
echo "The back office is at http://127.0.0.1:8080/"
if [ "$1" = test ]; then
    dotnet test tests
else
    wait
fi
