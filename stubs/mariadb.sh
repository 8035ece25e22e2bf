#!/usr/bin/env bash
# Stand-in for the production SQL Server: installs Debian's MariaDB when it is missing, starts it, and
# recreates the workflow and payroll databases, their user on 127.0.0.1, and their tables.
set -euo pipefail
cd "$(dirname "$0")/.."
if [ ! -x /etc/init.d/mariadb ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
service mariadb status >/dev/null || service mariadb start
mariadb <<'SQL'
DROP DATABASE IF EXISTS workflow;
DROP DATABASE IF EXISTS payroll;
CREATE DATABASE workflow CHARACTER SET utf8mb4;
CREATE DATABASE payroll CHARACTER SET utf8mb4;
DROP USER IF EXISTS 'hr'@'127.0.0.1';
CREATE USER 'hr'@'127.0.0.1' IDENTIFIED BY 'hr';
GRANT ALL ON workflow.* TO 'hr'@'127.0.0.1';
GRANT ALL ON payroll.* TO 'hr'@'127.0.0.1';
SQL
mariadb workflow < DAL.Workflow/sql/workflow.sql
mariadb payroll < stubs/payroll.sql
