#!/usr/bin/env python3
"""Business Central server stand-in: not the product, a small replacement for the parts of a
server that the program talks to, in one process.

- SQL Server's wire protocol (TDS) on 127.0.0.1:--sql-port: logins, SQL batches and
  sp_executesql calls, each statement handed to SQLite with only the translations the
  program's T-SQL needs.
- The developer endpoint on --dev-port: GET /{instance}/dev/packages?publisher=&appName=&versionText=
- The management port --management-port, reached by the stand-in System.Management.Automation:
  a script of one NAV cmdlet in, one line for each error out.

State (database.db and the package store packages/) lives in the folder given at start; a new
folder is seeded from seed.sql (or --seed) and the package files beside this file.

    python3 stubs/bcserver/server.py STATE_DIR [--sql-port 1433] [--dev-port 7049]
        [--management-port 7045] [--instance BC140] [--user ext] [--password upgrade]
"""
import argparse, http.server, os, re, shutil, socketserver, sqlite3, struct, threading, urllib.parse, uuid

HERE = os.path.dirname(os.path.abspath(__file__))
opts = None
db = None
lock = threading.RLock()


def query(sql, *args):
    with lock:
        return db.execute(sql, args).fetchall()


# ---- TDS -------------------------------------------------------------------------------------

def u16(s):
    return s.encode('utf-16-le')


def bvar(s):
    return bytes([len(s)]) + u16(s)


def usvar(s):
    return struct.pack('<H', len(s)) + u16(s)


def done(status=0, count=0):
    return b'\xfd' + struct.pack('<HHQ', status, 0xC1, count)


def error(msg, number=50000):
    body = struct.pack('<IBB', number, 1, 16) + usvar(msg) + bvar('bcserver') + bvar('') + struct.pack('<I', 1)
    return b'\xaa' + struct.pack('<H', len(body)) + body + done(0x0002)


def result(cursor):
    if cursor.description is None:
        return done(0x10, max(cursor.rowcount, 0))
    cols = [d[0][:255] for d in cursor.description]
    out = b'\x81' + struct.pack('<H', len(cols))
    for c in cols:
        out += struct.pack('<IH', 0, 1) + b'\xe7' + struct.pack('<H', 8000) + b'\x09\x04\xd0\x00\x34' + bvar(c)
    rows = cursor.fetchall()
    for row in rows:
        out += b'\xd1'
        for v in row:
            value = b'' if v is None else u16(str(v))
            out += b'\xff\xff' if v is None else struct.pack('<H', len(value)) + value
    return out + done(0x10, len(rows))


def translate(sql):
    sql = re.sub(r'\bsys\.', '', sql, flags=re.I)
    return re.sub(r'EXISTS\s*\(\s*SELECT\s+TOP\s+\d+', 'EXISTS (SELECT', sql, flags=re.I)


def execute(sql, params=None):
    try:
        with lock:
            return result(db.execute(translate(sql), params or {}))
    except sqlite3.Error as ex:
        return error(str(ex))


def rpc_params(data, p):
    """The parameters of an RPC request: NVARCHAR ones, plain or chunked."""
    params = []
    while p < len(data):
        n = data[p]
        name = data[p + 1:p + 1 + 2 * n].decode('utf-16-le')
        p += 2 + 2 * n
        kind = data[p]
        p += 1
        if kind in (0xE7, 0xEF):
            maxlen = struct.unpack('<H', data[p:p + 2])[0]
            p += 7
            if maxlen == 0xFFFF:
                total = struct.unpack('<Q', data[p:p + 8])[0]
                p += 8
                value = None if total == 0xFFFFFFFFFFFFFFFF else b''
                while value is not None:
                    ln = struct.unpack('<I', data[p:p + 4])[0]
                    p += 4
                    if ln == 0:
                        break
                    value += data[p:p + ln]
                    p += ln
            else:
                ln = struct.unpack('<H', data[p:p + 2])[0]
                p += 2
                value = None if ln == 0xFFFF else data[p:p + ln]
                p += 0 if ln == 0xFFFF else ln
            params.append((name, None if value is None else value.decode('utf-16-le')))
        else:
            raise ValueError('parameter type 0x%02x is not supported' % kind)
    return params


class TdsHandler(socketserver.BaseRequestHandler):
    def recv(self, n):
        data = b''
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def read(self):
        data = b''
        while True:
            head = self.recv(8)
            data += self.recv(struct.unpack('>H', head[2:4])[0] - 8)
            if head[1] & 1:
                return head[0], data

    def send(self, payload):
        size = 4096 - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        for i, chunk in enumerate(chunks):
            last = i == len(chunks) - 1
            self.request.sendall(struct.pack('>BBHHBB', 4, 1 if last else 0, len(chunk) + 8, 0, (i + 1) % 256, 0) + chunk)

    def login(self, data):
        def field(offset):
            start, length = struct.unpack('<HH', data[offset:offset + 4])
            return data[start:start + 2 * length]
        user = field(40).decode('utf-16-le')
        password = bytes((((b ^ 0xA5) & 0x0F) << 4) | ((b ^ 0xA5) >> 4) for b in field(44)).decode('utf-16-le')
        if user != opts.user or password != opts.password:
            return error("Login failed for user '%s'." % user, 18456)
        ack = b'\x01\x74\x00\x00\x04' + bvar('bcserver') + b'\x01\x00\x00\x00'
        return b'\xe3\x08\x00\x07\x05\x09\x04\xd0\x00\x34\x00' + b'\xad' + struct.pack('<H', len(ack)) + ack + done()

    def handle(self):
        try:
            while True:
                kind, data = self.read()
                if kind == 0x12:
                    self.send(b'\x01\x00\x06\x00\x01\xff\x02')
                elif kind == 0x10:
                    self.send(self.login(data))
                elif kind == 0x01:
                    self.send(execute(data[struct.unpack('<I', data[:4])[0]:].decode('utf-16-le')))
                elif kind == 0x03:
                    params = rpc_params(data, struct.unpack('<I', data[:4])[0] + 6)
                    self.send(execute(params[0][1], {n.lstrip('@'): v for n, v in params[2:]}))
        except (EOFError, ConnectionError):
            pass


# ---- package store and developer endpoint ----------------------------------------------------

def store():
    return os.path.join(opts.state, 'packages')


def version_key(version):
    return tuple(int(p) for p in version.split('.'))


def stored_packages():
    """(publisher, name, version, path) of each package file of the store."""
    for f in os.listdir(store()):
        m = re.fullmatch(r'([^_]+)_([^_]+)_(\d+\.\d+\.\d+\.\d+)\.app', f)
        if m:
            yield m.group(1), m.group(2), m.group(3), os.path.join(store(), f)


class DevHandler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        q = dict(urllib.parse.parse_qsl(url.query))
        found = None
        if url.path == '/%s/dev/packages' % opts.instance:
            low = version_key(q.get('versionText', '0.0.0.0'))
            for publisher, name, version, path in stored_packages():
                if (publisher.lower(), name.lower()) == (q.get('publisher', '').lower(), q.get('appName', '').lower()) \
                        and version_key(version) >= low and (found is None or version_key(version) > version_key(found[0])):
                    found = (version, path)
        if found is None:
            self.send_error(404, 'No such package')
            return
        with open(found[1], 'rb') as f:
            body = f.read()
        self.send_response(200)
        self.send_header('Content-Type', 'application/octet-stream')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


# ---- the NAV cmdlets -------------------------------------------------------------------------

class Failure(Exception):
    pass


QUOTES = "'\u2018\u2019\u201a\u201b"


def tokens(script):
    """The words of a script: single-quoted values (a doubled quote stands for one) and bare words."""
    out, i = [], 0
    while i < len(script):
        if script[i].isspace():
            i += 1
        elif script[i] in QUOTES:
            value, i = '', i + 1
            while i < len(script):
                if script[i] in QUOTES:
                    if i + 1 < len(script) and script[i + 1] in QUOTES:
                        value += script[i + 1]
                        i += 2
                        continue
                    i += 1
                    break
                value += script[i]
                i += 1
            out.append((True, value))
        else:
            j = i
            while j < len(script) and not script[j].isspace():
                j += 1
            out.append((False, script[i:j]))
            i = j
    return out


def arguments(words):
    args, i = {}, 0
    while i < len(words):
        quoted, word = words[i]
        if not quoted and word.startswith('-'):
            if i + 1 < len(words) and (words[i + 1][0] or not words[i + 1][1].startswith('-')):
                args[word[1:].lower()] = words[i + 1][1]
                i += 1
            else:
                args[word[1:].lower()] = True
        i += 1
    return args


def path_of(args, name):
    return args.get(name, '').replace('\\', '/')


def package(args):
    """The published package of -Name and -Version: (app ID, package ID, name, publisher)."""
    rows = query("SELECT [ID], [Package ID], [Name], [Publisher] FROM [NAV App] WHERE [Name] = ? AND "
                 "[Version Major] || '.' || [Version Minor] || '.' || [Version Build] || '.' || [Version Revision] = ?",
                 args.get('name'), args.get('version'))
    if not rows:
        raise Failure("App '%s' version %s is not published." % (args.get('name'), args.get('version')))
    return rows[0]


def installed(package_id):
    return bool(query("SELECT 1 FROM [NAV App Installed App] WHERE [Package ID] = ?", package_id))


def store_file(publisher, name, version):
    return os.path.join(store(), '%s_%s_%s.app' % (publisher, name, version))


def publish(args):
    path = path_of(args, 'path')
    if not os.path.isfile(path):
        raise Failure("The file '%s' does not exist." % path)
    m = re.fullmatch(r'([^_]+)_([^_]+)_(\d+)\.(\d+)\.(\d+)\.(\d+)\.app', os.path.basename(path))
    if not m:
        raise Failure("The file name '%s' is not of the form Publisher_Name_Version.app." % os.path.basename(path))
    publisher, name = m.group(1), m.group(2)
    version = [int(v) for v in m.group(3, 4, 5, 6)]
    if query("SELECT 1 FROM [NAV App] WHERE [Publisher] = ? AND [Name] = ? AND [Version Major] = ? AND [Version Minor] = ? "
             "AND [Version Build] = ? AND [Version Revision] = ?", publisher, name, *version):
        raise Failure("App '%s' version %s is already published." % (name, '.'.join(map(str, version))))
    known = query("SELECT [ID] FROM [NAV App] WHERE [Publisher] = ? AND [Name] = ? UNION ALL "
                  "SELECT [appid] FROM [$ndo$navappuninstalledapp] WHERE [publisher] = ? AND [name] = ?",
                  publisher, name, publisher, name)
    app_id = known[0][0] if known else str(uuid.uuid4())
    shutil.copyfile(path, store_file(publisher, name, '.'.join(map(str, version))))
    query("INSERT INTO [NAV App] VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)", app_id, str(uuid.uuid4()), name, publisher,
          *version, 1 if args.get('packagetype') == 'SymbolsOnly' else 0)


def install(args):
    app_id, package_id, name, publisher = package(args)
    if installed(package_id):
        raise Failure("App '%s' version %s is already installed." % (name, args['version']))
    query("INSERT INTO [NAV App Installed App] VALUES (?, ?, ?)", package_id, app_id, name)


def uninstall(args):
    app_id, package_id, name, publisher = package(args)
    if not installed(package_id):
        raise Failure("App '%s' version %s is not installed." % (name, args['version']))
    query("DELETE FROM [NAV App Installed App] WHERE [Package ID] = ?", package_id)
    query("DELETE FROM [$ndo$navappuninstalledapp] WHERE [appid] = ?", app_id)
    query("INSERT INTO [$ndo$navappuninstalledapp] VALUES (?, ?, ?, ?)", app_id, name, publisher, args['version'])


def unpublish(args):
    app_id, package_id, name, publisher = package(args)
    if installed(package_id):
        raise Failure("App '%s' version %s is installed: uninstall it first." % (name, args['version']))
    query("DELETE FROM [NAV App] WHERE [Package ID] = ?", package_id)
    query("DELETE FROM [NAV App Dependencies] WHERE [Package ID] = ?", package_id)
    if os.path.exists(store_file(publisher, name, args['version'])):
        os.remove(store_file(publisher, name, args['version']))


def sync(args):
    if args.get('mode') != 'Clean':
        package(args)
        return
    if not query("SELECT 1 FROM [NAV App] WHERE [Name] = ? UNION ALL SELECT 1 FROM [$ndo$navappuninstalledapp] WHERE [name] = ?",
                 args.get('name'), args.get('name')):
        raise Failure("App '%s' is not known." % args.get('name'))
    query("DELETE FROM [$ndo$navappuninstalledapp] WHERE [name] = ?", args.get('name'))


def data_upgrade(args):
    app_id = package(args)[0]
    if not query("SELECT 1 FROM [$ndo$navappuninstalledapp] WHERE [appid] = ?", app_id):
        raise Failure("App '%s' has no data to upgrade." % args['name'])
    query("UPDATE [$ndo$navappuninstalledapp] SET [version] = ? WHERE [appid] = ?", args['version'], app_id)


def runtime_package(args):
    app_id, package_id, name, publisher = package(args)
    shutil.copyfile(store_file(publisher, name, args['version']), path_of(args, 'path'))


def import_license(args):
    path = path_of(args, 'licensefile')
    if not os.path.isfile(path):
        raise Failure("The file '%s' does not exist." % path)
    shutil.copyfile(path, os.path.join(opts.state, 'license.flf'))


CMDLETS = {'publish-navapp': publish, 'install-navapp': install, 'uninstall-navapp': uninstall,
           'unpublish-navapp': unpublish, 'sync-navapp': sync, 'start-navappdataupgrade': data_upgrade,
           'get-navappruntimepackage': runtime_package, 'import-navserverlicense': import_license}


def run(script):
    words = tokens(script)
    command = words[0][1] if words else ''
    cmdlet = CMDLETS.get(command.lower())
    if cmdlet is None:
        return ["The term '%s' is not recognized as the name of a cmdlet, function, script file, or operable program. "
                "Check the spelling of the name, or if a path was included, verify that the path is correct and try again." % command]
    args = arguments(words[1:])
    if args.get('serverinstance') != opts.instance:
        return ["The server instance '%s' does not exist." % args.get('serverinstance')]
    try:
        with lock:
            cmdlet(args)
        return []
    except Failure as ex:
        return [str(ex)]


class ManagementHandler(socketserver.StreamRequestHandler):
    def handle(self):
        errors = run(self.rfile.read().decode('utf-8').strip())
        self.wfile.write(''.join(e + '\n' for e in errors).encode('utf-8'))


# ---- start -----------------------------------------------------------------------------------

def main():
    global opts, db
    parser = argparse.ArgumentParser(description='Business Central server stand-in')
    parser.add_argument('state')
    parser.add_argument('--sql-port', type=int, default=1433)
    parser.add_argument('--dev-port', type=int, default=7049)
    parser.add_argument('--management-port', type=int, default=7045)
    parser.add_argument('--instance', default='BC140')
    parser.add_argument('--user', default='ext')
    parser.add_argument('--password', default='upgrade')
    parser.add_argument('--seed', default=os.path.join(HERE, 'seed.sql'))
    opts = parser.parse_args()

    new = not os.path.exists(os.path.join(opts.state, 'database.db'))
    os.makedirs(store(), exist_ok=True)
    db = sqlite3.connect(os.path.join(opts.state, 'database.db'), check_same_thread=False, isolation_level=None)
    if new:
        with open(opts.seed) as f:
            db.executescript(f.read())
        db.execute("CREATE VIEW [sysobjects] AS SELECT [name], 'U' AS [xtype] FROM sqlite_master WHERE type = 'table'")
        for f in os.listdir(os.path.join(HERE, 'packages')):
            shutil.copyfile(os.path.join(HERE, 'packages', f), os.path.join(store(), f))

    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    servers = [socketserver.ThreadingTCPServer(('127.0.0.1', opts.sql_port), TdsHandler),
               http.server.ThreadingHTTPServer(('127.0.0.1', opts.dev_port), DevHandler),
               socketserver.ThreadingTCPServer(('127.0.0.1', opts.management_port), ManagementHandler)]
    for server in servers[1:]:
        threading.Thread(target=server.serve_forever, daemon=True).start()
    print('ready', flush=True)
    servers[0].serve_forever()


if __name__ == '__main__':
    main()
