#!/usr/bin/env bash
# Installs MariaDB from Debian's packages when missing, starts it without systemd and makes the
# database user that src/appsettings.json names. Run as root.
set -euo pipefail
if ! command -v mysqld_safe >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if ! mariadb -e 'select 1' >/dev/null 2>&1; then
    (setsid nohup mysqld_safe >/dev/null 2>&1 &)
    for _ in $(seq 60); do mariadb -e 'select 1' >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb -e "CREATE USER IF NOT EXISTS 'myapi'@'127.0.0.1' IDENTIFIED BY 'myapi-dev-password';
  CREATE USER IF NOT EXISTS 'myapi'@'localhost' IDENTIFIED BY 'myapi-dev-password';
  GRANT ALL PRIVILEGES ON *.* TO 'myapi'@'127.0.0.1'; GRANT ALL PRIVILEGES ON *.* TO 'myapi'@'localhost';"
