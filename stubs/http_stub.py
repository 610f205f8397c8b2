#!/usr/bin/python3
"""Local stand-in for three outside HTTP services, on one 127.0.0.1 port:
  /REST/<endpoint>   the partner REST API (GarraVoAPIService: stats, tags, prebidIDs, addsite)
  .../UpdateSiteFormats   the ten tag servers (ChildServerService.RefreshTags)
  /rest/v2/all       the country list (CountryRepository.GetRestCountries)
Answers come from files in DATA_DIR: <endpoint>.json (stats.<date>.json first, for stats),
countries.json; <endpoint>.error.json = {"status": 500, "body": {...}} makes it answer that
instead (for a tag server, the endpoint is its host name, the first path segment).
Partner requests without email/secretkey headers get 401. Every request is appended to LOG
(default DATA_DIR/requests.jsonl) as one JSON line: method, path, headers, body.
Usage: /usr/bin/python3 http_stub.py PORT DATA_DIR [LOG]   (PORT 0 = any free port)
"""
import json, os, sys, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

COUNTRIES = [
    {"name": "France", "alpha2Code": "FR", "alpha3Code": "FRA", "translations": {"fr": "France"}},
    {"name": "Germany", "alpha2Code": "DE", "alpha3Code": "DEU", "translations": {"fr": "Allemagne"}},
    {"name": "United States of America", "alpha2Code": "US", "alpha3Code": "USA", "translations": {"fr": "États-Unis"}},
]


class Handler(BaseHTTPRequestHandler):
    def read(self, name, default):
        path = os.path.join(DATA_DIR, name)
        if not os.path.exists(path):
            return default
        with open(path, encoding="utf-8") as f:
            return json.load(f)

    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def handle_any(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        with open(LOG, "a", encoding="utf-8") as f:
            f.write(json.dumps({"method": self.command, "path": self.path,
                                "headers": dict(self.headers.items()), "body": body}) + "\n")
        parts = [p for p in urllib.parse.urlsplit(self.path).path.split("/") if p]
        if parts[:1] == ["REST"] and len(parts) == 2:
            endpoint = parts[1]
            if not self.headers.get("email") or not self.headers.get("secretkey"):
                return self.answer(401, {"code": 401, "message": "email and secretkey headers are required"})
            default = {} if endpoint == "addsite" else []
            form = urllib.parse.parse_qs(body) if endpoint != "addsite" else {}
            date = form.get("date", [""])[0]
            answer = self.read(f"{endpoint}.{date}.json", None) if date else None
            answer = self.read(f"{endpoint}.json", default) if answer is None else answer
        elif parts[-1:] == ["UpdateSiteFormats"]:
            endpoint, answer = parts[0], {}
        elif parts[-2:] == ["v2", "all"]:
            endpoint, answer = "countries", self.read("countries.json", COUNTRIES)
        else:
            return self.answer(404, {"code": 404, "message": "unknown path"})
        error = self.read(f"{endpoint}.error.json", None)
        if error is not None:
            return self.answer(error["status"], error.get("body", {}))
        self.answer(200, answer)

    do_GET = do_POST = handle_any

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    DATA_DIR = sys.argv[2]
    LOG = sys.argv[3] if len(sys.argv) > 3 else os.path.join(DATA_DIR, "requests.jsonl")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    print(f"listening on 127.0.0.1:{server.server_address[1]}", flush=True)
    server.serve_forever()
