#!/usr/bin/env python3
"""Stand-in for the spell-checking web service that Foundation's SpellManager asks.

An HTTP server on 127.0.0.1, port from the first argument. It takes the text from `text` in the
query (GET) or in the form body (POST), hands it to Debian's hunspell (`hunspell -a -d en_US`),
which does the checking, and answers
<SpellResult><error pos="OFFSET" len="LENGTH"><word>WORD</word><s>SUGGESTION</s>...</error>...</SpellResult>
with one error for each misspelled word, OFFSET its place in the text received.
"""
import subprocess
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse
from xml.sax.saxutils import escape, quoteattr


def misspelled(text):
    """Yields (offset, word, suggestions) for each word of text that hunspell does not know."""
    lines = text.split("\n")
    # "^" keeps a line from being read as a hunspell command; hunspell counts it in its offsets.
    run = subprocess.run(["hunspell", "-a", "-d", "en_US", "-i", "utf-8"],
                         input="".join("^" + line + "\n" for line in lines),
                         capture_output=True, encoding="utf-8", check=True)
    # After its banner, hunspell answers each line with a row a word and an empty row.
    rows = iter(run.stdout.split("\n")[1:])
    line_start = 0
    for line in lines:
        for row in rows:
            if not row:
                break
            # "& word count offset: s1, s2" has suggestions, "# word offset" has none.
            if row[0] in "&#":
                head, _, suggestions = row.partition(": ")
                fields = head.split()
                yield line_start + int(fields[-1]) - 1, fields[1], suggestions.split(", ") if suggestions else []
        line_start += len(line) + 1


def answer(text):
    return "<SpellResult>%s</SpellResult>" % "".join(
        "<error pos=%s len=%s><word>%s</word>%s</error>" % (
            quoteattr(str(offset)), quoteattr(str(len(word))), escape(word),
            "".join("<s>%s</s>" % escape(s) for s in suggestions))
        for offset, word, suggestions in misspelled(text))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        self.reply(urlparse(self.path).query)

    def do_POST(self):
        self.reply(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8"))

    def reply(self, form):
        body = answer(parse_qs(form, keep_blank_values=True).get("text", [""])[0]).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
