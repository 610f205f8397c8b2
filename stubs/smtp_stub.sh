#!/bin/sh
# Local stand-in for the SMTP server of the two ForgotPassword methods (UserService,
# UserServiceCommercial: smtp.office365.com:587, STARTTLS). Debian's python3-aiosmtpd does the
# work: it offers STARTTLS (and requires it before MAIL) and stores each mail in the Maildir
# MAIL_DIR; the messages are the files of MAIL_DIR/new/, with X-MailFrom/X-RcptTo headers added.
# On first start it makes a self-signed certificate for 127.0.0.1/localhost and adds it to the
# system trust store (needs root); later starts reuse it.
# Usage: sh smtp_stub.sh PORT MAIL_DIR     (then SMTP_HOST=127.0.0.1 SMTP_PORT=PORT)
#        sh smtp_stub.sh --cert             (only make and trust the certificate, before the tests start:
#                                            .NET may have read the trust store already when the stub starts)
set -e
CRT=/usr/local/share/ca-certificates/local-smtp-stub.crt
KEY=/etc/ssl/private/local-smtp-stub.key
if [ ! -s "$CRT" ] || [ ! -s "$KEY" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
        -addext "subjectAltName=IP:127.0.0.1,DNS:localhost" -keyout "$KEY" -out "$CRT" 2>/dev/null
    update-ca-certificates >/dev/null 2>&1
fi
[ "$1" = "--cert" ] && exit 0
mkdir -p "$2/tmp" "$2/new" "$2/cur"
exec /usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$1" --tlscert "$CRT" --tlskey "$KEY" \
    -c aiosmtpd.handlers.Mailbox "$2"
