#!/bin/sh
# Starts MariaDB on this machine if it is not running and loads the E3 schema (db/E3.sql).
# Installs nothing (.ci/run installs mariadb-server); safe to run again: E3.sql is idempotent.
# Usage: sh db/start-db.sh
set -e
DIR=$(cd "$(dirname "$0")" && pwd)

if ! mariadb-admin ping >/dev/null 2>&1; then
	if [ -x /etc/init.d/mariadb ]; then
		/etc/init.d/mariadb start >/dev/null
	else
		mkdir -p /run/mysqld
		chown mysql:mysql /run/mysqld
		mysqld_safe >/dev/null 2>&1 &
	fi
	i=0
	until mariadb-admin ping >/dev/null 2>&1; do
		i=$((i + 1))
		if [ "$i" -ge 60 ]; then
			echo "MariaDB did not start" >&2
			exit 1
		fi
		sleep 1
	done
fi

mariadb < "$DIR/E3.sql"
echo "MariaDB is running; E3 schema loaded"
