#!/usr/bin/env python3
"""Stand-in for the two web services the scripts ask (the IP location service and the weather
service), which can't be reached here. The WWW stand-in sends the scripts' requests to it through
HTTP_PROXY. Every answer comes from the data file given at start.

usage: weather_server.py PORT DATA_FILE
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path == "/json":
            place = DATA["locations"].get(self.client_address[0])
            if place:
                self.answer(200, {"status": "success", "lat": place["lat"], "lon": place["lon"]})
            else:
                self.answer(200, {"status": "fail", "message": "no location for " + self.client_address[0]})
        elif url.path == "/data/2.5/weather":
            query = parse_qs(url.query)
            icon = DATA["weather"].get(query.get("lat", [""])[0] + "," + query.get("lon", [""])[0])
            if icon:
                self.answer(200, {"weather": [{"icon": icon}]})
            else:
                self.answer(404, {"message": "no weather for these coordinates"})
        else:
            self.answer(404, {"message": "unknown service"})

    def answer(self, status, body):
        text = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(text)))
        self.end_headers()
        self.wfile.write(text)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    with open(sys.argv[2]) as data_file:
        DATA = json.load(data_file)
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
