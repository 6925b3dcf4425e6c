#!/bin/bash
# Builds the web service and starts it: MariaDB, the SMTP stand-in, fastcgi-mono-server4 and nginx.
set -e
cd "$(dirname "$0")"
RAIZ="$PWD"
mkdir -p run

porta_aberta() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

dotnet build src/webServiceTalroTix.csproj -nologo -v quiet > run/build.log 2>&1 || { cat run/build.log; exit 1; }

if ! mysqladmin ping > /dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql /run/mysqld
    setsid /usr/sbin/mariadbd --user=mysql > run/mariadb.log 2>&1 < /dev/null &
    for i in $(seq 60); do mysqladmin ping > /dev/null 2>&1 && break; sleep 1; done
fi
mysql -e "SET GLOBAL old_mode='UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS';
          CREATE DATABASE IF NOT EXISTS talrotix;
          CREATE USER IF NOT EXISTS 'talrotix'@'127.0.0.1' IDENTIFIED BY 'talrotix';
          GRANT ALL ON talrotix.* TO 'talrotix'@'127.0.0.1';"
mysql talrotix < banco.sql

if ! porta_aberta 2525; then
    setsid /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox run/mail \
        > run/smtp.log 2>&1 < /dev/null &
fi
if ! porta_aberta 9000; then
    MONO_IOMAP=all setsid fastcgi-mono-server4 /applications=/:"$RAIZ/src" /socket=tcp:127.0.0.1:9000 \
        > run/fastcgi-mono.log 2>&1 < /dev/null &
fi
if ! porta_aberta 8080; then
    setsid nginx -p "$RAIZ/" -c nginx.conf -e run/nginx-error.log > run/nginx.log 2>&1 < /dev/null &
fi

for i in $(seq 60); do
    curl -sf -o /dev/null "http://127.0.0.1:8080/Service1.asmx?wsdl" && porta_aberta 2525 && break
    sleep 1
done
curl -sf -o /dev/null "http://127.0.0.1:8080/Service1.asmx?wsdl"
echo "http://127.0.0.1:8080/Service1.asmx"
