#!/usr/bin/env python3
"""Stand-in for the galroVex licence web service (SOAP 1.1, namespace http://tempuri.org/).

It answers RegisterLicense, the one call the program makes (galroVex.LicenseWebSrv.LicenseWebSrv),
and always answers false: every request is refused, so the program stays in its unregistered edition.

Start:  python3 stubs/license_service.py PORT
It listens on 127.0.0.1:PORT; the setting galroVex_LicenseWebSrv_LicenseWebSrv points at it.
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

NS = "http://tempuri.org/"


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if self.headers.get("SOAPAction", "").strip('"') != NS + "RegisterLicense":
            self.send_response(500)
            self.send_header("Content-Length", "0")
            self.end_headers()
            return
        body = ('<?xml version="1.0" encoding="utf-8"?>'
                '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
                '<RegisterLicenseResponse xmlns="' + NS + '">'
                '<RegisterLicenseResult>false</RegisterLicenseResult>'
                '</RegisterLicenseResponse></soap:Body></soap:Envelope>').encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
