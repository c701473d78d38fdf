#!/usr/bin/env python3
"""Stand-in for the licence server: serves 127.0.0.1 on the port given (8765 by default) and answers
404 to every request, so every activation code is refused. The program reaches it through
http_proxy=http://127.0.0.1:PORT."""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def do_GET(self):
        self.send_error(404)

    do_POST = do_HEAD = do_GET


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Refuse).serve_forever()
