#!/usr/bin/python3
# Stand-in for the mail server that the module's controllers send their notices to: an SMTP server on
# 127.0.0.1 with STARTTLS, accepting AUTH only for the configured user and password, that writes each message it
# receives as a .eml file into a folder. Started by start.sh.
# Usage: server.py HOST PORT USER PASSWORD MAILDIR CERT KEY
import os
import signal
import ssl
import sys
import time

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword

host, port, user, password, maildir, cert, key = sys.argv[1:8]


class Handler:
    async def handle_DATA(self, server, session, envelope):
        name = os.path.join(maildir, "%d.eml" % time.time_ns())
        with open(name + ".part", "wb") as f:
            f.write(envelope.original_content or envelope.content)
        os.rename(name + ".part", name)
        return "250 OK"


def check(server, session, envelope, mechanism, auth_data):
    ok = (isinstance(auth_data, LoginPassword)
          and auth_data.login.decode() == user and auth_data.password.decode() == password)
    return AuthResult(success=ok)


os.makedirs(maildir, exist_ok=True)
context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.load_cert_chain(cert, key)
context.set_ciphers("DEFAULT@SECLEVEL=0")  # Mono's TLS handshake needs it
controller = Controller(Handler(), hostname=host, port=int(port), tls_context=context,
                        authenticator=check, auth_require_tls=True)
controller.start()
signal.sigwait({signal.SIGINT, signal.SIGTERM})
controller.stop()
