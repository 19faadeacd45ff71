# Stand-in for the launcher's download server (http://games.example/sgl/...): Python's http.server,
# serving the files of a folder by each URL's path, whatever the host, so that the launcher reaches it
# as its proxy (http_proxy=http://127.0.0.1:PORT). Usage: python3 server.py PORT FOLDER
import functools, http.server, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


handler = functools.partial(Handler, directory=sys.argv[2])
http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), handler).serve_forever()
