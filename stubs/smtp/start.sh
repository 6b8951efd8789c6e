#!/usr/bin/env bash
# Starts the SMTP stand-in (server.py) in the background and returns once it listens on 127.0.0.1:2525; reuses a
# server already listening there. Makes a certificate for localhost when it is missing and adds it to the
# machine's trust store (needs root). Messages arrive as .eml files in $SMTP_MAILDIR (default /tmp/cotizador-mail).
set -e
here=$(cd "$(dirname "$0")" && pwd)
port=2525
user=avisos@cotizador.test
password=standin-smtp-clave
maildir=${SMTP_MAILDIR:-/tmp/cotizador-mail}
state=$here/.state
listening() { (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; }
if listening; then echo "SMTP stand-in already listening on 127.0.0.1:$port"; exit 0; fi
mkdir -p "$state" "$maildir"
if [ ! -f "$state/cert.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost -addext subjectAltName=DNS:localhost \
    -keyout "$state/key.pem" -out "$state/cert.pem" 2>/dev/null
fi
trusted=/usr/local/share/ca-certificates/cotizador-smtp-standin.crt
if ! cmp -s "$state/cert.pem" "$trusted"; then
  # Drop the old certificate first: Mono's store (synced by update-ca-certificates) loses the new one when both
  # change in one update, as they share the subject.
  if [ -f "$trusted" ]; then rm "$trusted"; update-ca-certificates >/dev/null 2>&1; fi
  cp "$state/cert.pem" "$trusted"
  update-ca-certificates >/dev/null 2>&1
fi
nohup /usr/bin/python3 "$here/server.py" 127.0.0.1 $port "$user" "$password" "$maildir" "$state/cert.pem" "$state/key.pem" \
  >"$state/server.log" 2>&1 &
for i in $(seq 1 100); do
  if listening; then echo "SMTP stand-in listening on 127.0.0.1:$port, mail in $maildir"; exit 0; fi
  sleep 0.2
done
cat "$state/server.log" >&2
exit 1
