#!/bin/sh
# Installs the Debian packages the project needs. Idempotent; run as root.
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y --no-install-recommends mono-devel mono-fastcgi-server4 nginx-light mariadb-server curl
