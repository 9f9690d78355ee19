# Stand-in for the remote services the apps call: points their host names at 127.0.0.1 and makes a trusted local TLS cert.
# Source it as root (". stubs/setup.sh"); idempotent. Exports SSL_CERT_FILE and STUBS_DIR.

_stubs_setup() {
    local stubs certs name missing=0 i
    stubs="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)" || return 1
    certs="$stubs/.certs"
    # Every API host the apps call (plus the image hosts they load from); browser-only sites are left alone.
    local hosts=(api-p.fantasy-data.example api.lineups.example www.lineups.example lineups.example
        s3.amazonaws.com json-test.fantasy-data.example service.fantasy-data.example fantasy-data.example
        parlay-api.example api.fanduel.com www.velridor.com velridor.com velridor.zendesk.com
        responsiblegambling.org jallatra.com
        images.example team-images.example www.draftkings.com www.fanduel.com)

    if [ "$(id -u)" != 0 ]; then echo "stubs/setup.sh: run as root" >&2; return 1; fi

    if ! command -v openssl >/dev/null 2>&1; then
        apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssl >/dev/null || return 1
    fi

    # /etc/hosts may be a bind mount: append, never replace.
    for name in "${hosts[@]}"; do
        if ! awk -v n="$name" '$1=="127.0.0.1"{for(i=2;i<=NF;i++) if($i==n) f=1} END{exit !f}' /etc/hosts; then
            echo "127.0.0.1 $name" >> /etc/hosts || return 1
        fi
    done

    mkdir -p "$certs" || return 1
    if [ ! -s "$certs/ca.key" ] || [ ! -s "$certs/ca.crt" ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Lineups stubs local CA" \
            -keyout "$certs/ca.key" -out "$certs/ca.crt" 2>/dev/null || return 1
        rm -f "$certs/server.crt"
    fi
    # (Re)make the server cert if missing, not from this CA, or lacking a host name.
    if [ -s "$certs/server.crt" ] && [ -s "$certs/server.key" ] \
        && openssl verify -CAfile "$certs/ca.crt" "$certs/server.crt" >/dev/null 2>&1; then
        for name in "${hosts[@]}"; do
            openssl x509 -in "$certs/server.crt" -noout -ext subjectAltName 2>/dev/null | grep -qF "DNS:$name," || missing=1
        done
    else
        missing=1
    fi
    if [ "$missing" = 1 ]; then
        local san="DNS:localhost"
        for name in "${hosts[@]}"; do san="$san,DNS:$name"; done
        printf 'subjectAltName=%s,IP:127.0.0.1\nbasicConstraints=CA:FALSE\nkeyUsage=digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\n' \
            "$san" > "$certs/server.ext"
        openssl req -new -newkey rsa:2048 -nodes -subj "/CN=api.lineups.example" \
            -keyout "$certs/server.key" -out "$certs/server.csr" 2>/dev/null \
        && openssl x509 -req -in "$certs/server.csr" -CA "$certs/ca.crt" -CAkey "$certs/ca.key" \
            -set_serial "0x$(openssl rand -hex 8)" -days 825 -extfile "$certs/server.ext" -out "$certs/server.crt" 2>/dev/null \
            || return 1
        rm -f "$certs/server.csr" "$certs/server.ext"
    fi
    chmod 600 "$certs/ca.key" "$certs/server.key"

    # Trust: the system store when there is one, and a bundle for SSL_CERT_FILE (.NET, curl, openssl honour it).
    if command -v update-ca-certificates >/dev/null 2>&1 \
        && ! cmp -s "$certs/ca.crt" /usr/local/share/ca-certificates/lineups-stubs-ca.crt; then
        mkdir -p /usr/local/share/ca-certificates \
        && cp "$certs/ca.crt" /usr/local/share/ca-certificates/lineups-stubs-ca.crt \
        && update-ca-certificates >/dev/null 2>&1
    fi
    { [ -f /etc/ssl/certs/ca-certificates.crt ] && cat /etc/ssl/certs/ca-certificates.crt; cat "$certs/ca.crt"; } > "$certs/bundle.tmp"
    if cmp -s "$certs/bundle.tmp" "$certs/bundle.crt"; then rm -f "$certs/bundle.tmp"; else mv "$certs/bundle.tmp" "$certs/bundle.crt"; fi

    export SSL_CERT_FILE="$certs/bundle.crt"
    export STUBS_DIR="$stubs"
}

if _stubs_setup; then _stubs_rc=0; else _stubs_rc=1; fi
unset -f _stubs_setup
# Sourced: return to the caller's shell; run directly: exit.
(return 0 2>/dev/null) && { return "$_stubs_rc"; }
exit "$_stubs_rc"
