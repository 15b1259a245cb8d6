#!/usr/bin/env bash
# Stand-ins for the servers the service talks to, installed, started and loaded here (safe to run twice):
# - PostgreSQL 15 behind psqlODBC for the SQL Server database Brims and the AS400 library CFLDVFIL
#   (database brims on 127.0.0.1:5439, trust auth; schema from brims.sql, reloaded each run);
# - an SMTP server (Debian's python3-aiosmtpd) on localhost:25 keeping each message in the maildir
#   /var/tmp/solvalio/mail; smtp.company.example is pointed at it in /etc/hosts.
set -e
here=$(cd "$(dirname "$0")" && pwd)
work=/var/tmp/solvalio
pgbin=/usr/lib/postgresql/15/bin

need=""
for p in postgresql-15 odbc-postgresql unixodbc python3-aiosmtpd; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi

mkdir -p "$work/mail/tmp" "$work/mail/new" "$work/mail/cur"
chown postgres "$work"
if [ ! -f "$work/pg/PG_VERSION" ]; then
    runuser -u postgres -- env LANG=C.UTF-8 "$pgbin/initdb" -D "$work/pg" -U postgres --auth=trust -E UTF8 --locale=C.UTF-8 >/dev/null
fi
if ! runuser -u postgres -- "$pgbin/pg_ctl" -D "$work/pg" status >/dev/null 2>&1; then
    runuser -u postgres -- "$pgbin/pg_ctl" -D "$work/pg" -l "$work/pg.log" -o "-p 5439 -k /tmp -c listen_addresses=127.0.0.1" -w start >/dev/null
fi
export PGOPTIONS=--client-min-messages=warning
psql="psql -h 127.0.0.1 -p 5439 -U postgres -v ON_ERROR_STOP=1 -q"
$psql -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname='brims'" | grep -q 1 || $psql -d postgres -c "CREATE DATABASE brims"
$psql -d brims -f "$here/brims.sql" >/dev/null

grep -q "smtp.company.example" /etc/hosts || echo "127.0.0.1 smtp.company.example" >> /etc/hosts
if ! pgrep -f "aiosmtpd -n -l localhost:25" >/dev/null; then
    nohup /usr/bin/python3 -m aiosmtpd -n -l localhost:25 -c aiosmtpd.handlers.Mailbox "$work/mail" >"$work/smtp.log" 2>&1 &
    for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/25) 2>/dev/null && break; sleep 0.1; done
fi
