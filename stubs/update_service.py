#!/usr/bin/env python3
"""Stand-in for the galroVex update web service (SOAP 1.1, namespace http://tempuri.org/).

It answers CheckNewVersion, the one call the program makes (galroVex.galroVexWeb.Service), with the
newest version given on its command line, e.g. "1.2.3 r45".

Start:  python3 stubs/update_service.py PORT VERSION
It listens on 127.0.0.1:PORT; the setting galroVex_galroVexWeb_Service points at it.
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from xml.sax.saxutils import escape

NS = "http://tempuri.org/"
VERSION = sys.argv[2]


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if self.headers.get("SOAPAction", "").strip('"') != NS + "CheckNewVersion":
            self.send_response(500)
            self.send_header("Content-Length", "0")
            self.end_headers()
            return
        body = ('<?xml version="1.0" encoding="utf-8"?>'
                '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
                '<CheckNewVersionResponse xmlns="' + NS + '">'
                '<CheckNewVersionResult>' + escape(VERSION) + '</CheckNewVersionResult>'
                '</CheckNewVersionResponse></soap:Body></soap:Envelope>').encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
