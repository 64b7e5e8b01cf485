#!/usr/bin/env python3
"""Stand-in for the mirror list server (.../source/index.php) and for a download mirror.

  mirrorlist.py make SRC DST VERSION   builds a mirror in DST from the folder tree SRC:
      SRC/<top>/<name>/... becomes the archive \\<top>\\<name>.pk3 (its files named \\sub\\file),
      SRC/<top>/<file> a free file \\<top>\\<file>; each file is zipped on its own to
      DST/<same path>.zip, and DST/Manifest.zip holds Manifest.xml as ManMaker.Manifest reads it.
  mirrorlist.py serve PORT LIST ROOT   on 127.0.0.1:PORT answers the mirror list's POST (reached
      through http_proxy) from the mirrors in the JSON file LIST, read anew for each POST, and
      serves ROOT over HTTP.

A LIST entry: {"sid", "method": "http" or "ftp", "url", "login", "password", "mbversion",
"sponsor", "link", "image"}; the answer is the first one of the asked method whose sid isn't the
one posted, with mbversion, url, login and password in base64, or no such headers when none fits.
"""
import base64, functools, http.server, json, os, sys, urllib.parse, zipfile, zlib
from xml.sax.saxutils import escape


def zip_one(path, dst):
    os.makedirs(os.path.dirname(dst), exist_ok=True)
    with zipfile.ZipFile(dst, 'w', zipfile.ZIP_DEFLATED) as z:
        z.write(path, os.path.basename(path))
    with open(path, 'rb') as f:
        return zlib.crc32(f.read())


def make(src, dst, version):
    free, archives = [], []
    for top in sorted(os.listdir(src)):
        for name in sorted(os.listdir(os.path.join(src, top))):
            full = os.path.join(src, top, name)
            if os.path.isfile(full):
                free.append((f'\\{top}\\{name}', zip_one(full, os.path.join(dst, top, name + '.zip'))))
                continue
            files = []
            for root, _, names in sorted(os.walk(full)):
                for n in sorted(names):
                    rel = os.path.relpath(os.path.join(root, n), full)
                    crc = zip_one(os.path.join(root, n), os.path.join(dst, top, name, rel + '.zip'))
                    files.append(('\\' + rel.replace('/', '\\'), crc))
            archives.append((f'\\{top}\\{name}.pk3', top, files))
    xml = [f'<?xml version="1.0"?>\n<manifest>\n<MBVersion>{escape(version)}</MBVersion>',
           f'<NumberOfArchives>{len(archives)}</NumberOfArchives>']
    xml += [f'<FreeFile><Path>{escape(p)}</Path><CRC>{crc}</CRC></FreeFile>' for p, crc in free]
    for path, top, files in archives:
        xml.append(f'<Archive Path="{escape(path)}"><Category>{escape(top)}</Category><Description />'
                   f'<NumberOfFiles>{len(files)}</NumberOfFiles>')
        xml += [f'<File><Name>{escape(n)}</Name><CRC>{crc}</CRC></File>' for n, crc in files]
        xml.append('</Archive>')
    with zipfile.ZipFile(os.path.join(dst, 'Manifest.zip'), 'w', zipfile.ZIP_DEFLATED) as z:
        z.writestr('Manifest.xml', '\n'.join(xml) + '\n</manifest>\n')


class Handler(http.server.SimpleHTTPRequestHandler):
    mirror_list = None

    def do_POST(self):
        if not self.path.endswith('/source/index.php'):
            return self.send_error(404)
        form = urllib.parse.parse_qs(self.rfile.read(int(self.headers.get('Content-Length', 0))).decode())
        method = 'ftp' if form.get('ftp') == ['1'] else 'http'
        bad = form.get('sid', [''])[0]
        with open(self.mirror_list) as f:
            mirrors = json.load(f)
        self.send_response(200)
        for m in mirrors:
            if m['method'] == method and m['sid'] != bad:
                for key in ('mbversion', 'url', 'login', 'password'):
                    self.send_header(key, base64.b64encode(m.get(key, '').encode()).decode())
                for key in ('sid', 'sponsor', 'link', 'image'):
                    self.send_header(key, m.get(key, ''))
                break
        self.send_header('Content-Length', '0')
        self.end_headers()


def serve(port, mirror_list, root):
    Handler.mirror_list = mirror_list
    http.server.ThreadingHTTPServer(('127.0.0.1', int(port)),
                                    functools.partial(Handler, directory=root)).serve_forever()


if __name__ == '__main__':
    {'make': make, 'serve': serve}[sys.argv[1]](*sys.argv[2:])
