#!/usr/bin/env bash
# Installs what a fresh Debian machine lacks: Mono (with Mono.Data.Sqlite and System.Web), its FastCGI server, nginx, curl.
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-complete mono-fastcgi-server4 nginx-light curl
