#!/usr/bin/env python3
"""Update server stand-in: not the maker's server, a small replacement for
https://support.example:8050/rpc.aspx, reached as the program's HTTP proxy (Mono's
WebRequest.DefaultWebProxy reads http_proxy). It answers CONNECT support.example:8050, speaks
TLS with a certificate for support.example made at start by openssl from a CA of its own
(STATE_DIR/ca.pem: trust it only in a HOME of the run's own, `cert-sync --user`), and answers
the list / changelog / versions / download requests from catalogue.xml and packages/ beside
this file.

    python3 stubs/updateserver/server.py STATE_DIR [--port 3128]
"""
import argparse, os, socketserver, ssl, subprocess, uuid
import xml.etree.ElementTree as ET

HERE = os.path.dirname(os.path.abspath(__file__))
HOST = 'support.example:8050'


def make_certificates(state):
    """A CA of its own (with a name of its own, so that each CA is told apart in a trust
    store), and a server certificate for support.example signed by it."""
    os.makedirs(state, exist_ok=True)
    p = lambda f: os.path.join(state, f)
    run = lambda *a: subprocess.run(['openssl'] + list(a), check=True, capture_output=True)
    run('req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '30', '-keyout', p('ca.key'), '-out', p('ca.pem'),
        '-subj', '/CN=Update server stand-in CA ' + uuid.uuid4().hex,
        '-addext', 'basicConstraints=critical,CA:TRUE', '-addext', 'keyUsage=keyCertSign,cRLSign')
    run('req', '-newkey', 'rsa:2048', '-nodes', '-keyout', p('server.key'), '-out', p('server.csr'), '-subj', '/CN=support.example')
    with open(p('server.ext'), 'w') as f:
        f.write('subjectAltName=DNS:support.example\nextendedKeyUsage=serverAuth\nbasicConstraints=CA:FALSE\n')
    run('x509', '-req', '-in', p('server.csr'), '-CA', p('ca.pem'), '-CAkey', p('ca.key'), '-CAcreateserial',
        '-days', '30', '-out', p('server.pem'), '-extfile', p('server.ext'))


def version_key(version):
    return tuple(int(v) for v in version.split('.'))


def package_file(app, version):
    return os.path.join(HERE, 'packages', '%s_%s_%s.app' % (app.get('publisher'), app.get('name'), version))


def versions(app, platform=None):
    """The versions of an app, or of an app on one platform."""
    return [v for v in (app.findall('version') if app is not None else []) if platform is None or platform in v.get('platforms').split()]


def answer(request):
    """(content type, headers, body) for one request of the program."""
    catalogue = ET.parse(os.path.join(HERE, 'catalogue.xml')).getroot()
    action = request.findtext('action')
    app = next((a for a in catalogue.findall('app') if a.get('name') == request.findtext('name')), None)
    platform = request.findtext('platform', '')

    out = ET.Element('response')
    if action == 'list':
        for a in catalogue.findall('app'):
            labels = sorted({p for v in versions(a) for p in v.get('platforms').split() if p.startswith(request.findtext('filter', ''))})
            if labels:
                e = ET.SubElement(out, 'app')
                ET.SubElement(e, 'name').text = a.get('name')
                ET.SubElement(e, 'publisher').text = a.get('publisher')
                for label in labels:
                    pe = ET.SubElement(e, 'platform')
                    ET.SubElement(pe, 'label').text = label
                    ET.SubElement(pe, 'version').text = max((v.get('number') for v in versions(a, label)), key=version_key)
    elif action == 'changelog':
        out = ET.Element('changelog')
        vs = ET.SubElement(out, 'versions')
        for v in versions(app):
            ve = ET.SubElement(vs, 'version', number=v.get('number'), date=v.get('date'))
            for c in v.findall('change'):
                ET.SubElement(ve, 'change', id=c.get('id')).text = c.text
    elif action == 'versions':
        for v in versions(app, platform):
            ET.SubElement(out, 'version').text = v.get('number')
    elif action == 'download':
        number = request.findtext('version')
        if app is None:
            message = "The app '%s' is not in the catalogue." % request.findtext('name')
        elif not any(v.get('number') == number for v in versions(app, platform)):
            message = "Version %s of %s is not built for platform %s." % (number, app.get('name'), platform)
        elif not os.path.exists(package_file(app, number)):
            message = "The package of %s %s is no longer available." % (app.get('name'), number)
        else:
            with open(package_file(app, number), 'rb') as f:
                return 'application/octet-stream', {'Content-Disposition': 'attachment; filename=' + os.path.basename(package_file(app, number))}, f.read()
        out = ET.Element('error')
        out.text = message
    else:
        out = ET.Element('error')
        out.text = 'Unknown action %s' % action
    return 'text/xml; charset=utf-8', {}, ET.tostring(out, encoding='utf-8')


class ProxyHandler(socketserver.StreamRequestHandler):
    def head(self, rfile):
        line = rfile.readline().decode('latin-1').strip()
        headers = {}
        while True:
            h = rfile.readline().decode('latin-1').strip()
            if not h:
                return line, headers
            k, _, v = h.partition(':')
            headers[k.strip().lower()] = v.strip()

    def handle(self):
        line, _ = self.head(self.rfile)
        if line.split(' ')[:2] != ['CONNECT', HOST]:
            self.wfile.write(b'HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\nConnection: close\r\n\r\n')
            return
        self.wfile.write(b'HTTP/1.1 200 Connection established\r\n\r\n')
        self.wfile.flush()
        tls = self.server.tls.wrap_socket(self.connection, server_side=True)
        rfile, wfile = tls.makefile('rb'), tls.makefile('wb')
        line, headers = self.head(rfile)
        if headers.get('expect', '').lower() == '100-continue':
            wfile.write(b'HTTP/1.1 100 Continue\r\n\r\n')
            wfile.flush()
        if headers.get('transfer-encoding', '').lower() == 'chunked':
            body = b''
            while True:
                size = int(rfile.readline().split(b';')[0], 16)
                body += rfile.read(size)
                rfile.readline()
                if size == 0:
                    break
        else:
            body = rfile.read(int(headers.get('content-length', '0')))
        try:
            kind, extra, content = answer(ET.fromstring(body))
            status = '200 OK'
        except ET.ParseError as ex:
            kind, extra, content, status = 'text/plain', {}, str(ex).encode(), '400 Bad Request'
        out = 'HTTP/1.1 %s\r\nContent-Type: %s\r\nContent-Length: %d\r\nConnection: close\r\n' % (status, kind, len(content))
        out += ''.join('%s: %s\r\n' % h for h in extra.items())
        wfile.write(out.encode('latin-1') + b'\r\n' + content)
        wfile.flush()
        tls.close()


def main():
    parser = argparse.ArgumentParser(description='Update server stand-in')
    parser.add_argument('state')
    parser.add_argument('--port', type=int, default=3128)
    opts = parser.parse_args()
    make_certificates(opts.state)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    server = socketserver.ThreadingTCPServer(('127.0.0.1', opts.port), ProxyHandler)
    server.tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    server.tls.load_cert_chain(os.path.join(opts.state, 'server.pem'), os.path.join(opts.state, 'server.key'))
    print('ready', flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
