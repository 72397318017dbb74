#!/usr/bin/env python3
# Stand-in for the game's content/API server: serves the files under www/ by URL path and answers
# any path ending in time.php with the current Unix seconds as plain text (what TimeCheckManager parses).
# Usage: python3 server.py [PORT]   (else env NURIE_PORT, else 8931; 0 picks a free port)
# Set NURIE_SERVER_LOG to log each request to stderr, NURIE_WWW to serve another folder than www/.
import mimetypes
import os
import sys
import time
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

import content

ROOT = os.path.abspath(os.environ.get("NURIE_WWW") or os.path.join(os.path.dirname(os.path.abspath(__file__)), "www"))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path)
        if path.endswith("time.php"):
            self.reply(200, str(int(time.time())).encode(), "text/plain")
            return
        file = os.path.normpath(os.path.join(ROOT, path.lstrip("/")))
        if not file.startswith(ROOT + os.sep) or not os.path.isfile(file):
            self.reply(404, b"Not Found", "text/plain")
            return
        with open(file, "rb") as f:
            body = f.read()
        self.reply(200, body, mimetypes.guess_type(file)[0] or "application/octet-stream")

    def reply(self, status, body, content_type):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        if os.environ.get("NURIE_SERVER_LOG"):
            sys.stderr.write("%s\n" % (format % args))


def main():
    port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("NURIE_PORT", "8931"))
    content.build(ROOT)  # regenerates www/ from content.py's table
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("listening on http://127.0.0.1:%d" % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
