# Stand-in for the FTP service of IIS (Microsoft's web server) that CtrlFTP talks to: the real FTP
# server of Debian's python3-pyftpdlib, serving one folder to one account on 127.0.0.1, with the
# replies CtrlFTP reads in IIS's style: the MS-DOS directory listing
# ("MM-dd-yy  hh:mmtt  <DIR>|size  name"), the "DELE command successful" reply, and SIZE answered in
# ASCII mode as well (Mono's FtpWebRequest asks for a size without switching to binary).
# Usage: /usr/bin/python3 iis_ftp.py PORT USER PASSWORD FOLDER
import sys, time
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class IisFS(AbstractedFS):
    def format_list(self, basedir, listing, ignore_err=True):
        for name in listing:
            try:
                st = self.lstat(basedir.rstrip('/') + '/' + name)
            except OSError:
                if ignore_err:
                    continue
                raise
            when = time.strftime("%m-%d-%y  %I:%M%p", time.localtime(st.st_mtime))
            size = "<DIR>         " if self.isdir(basedir.rstrip('/') + '/' + name) else "%14d" % st.st_size
            yield ("%s %s %s\r\n" % (when, size, name)).encode('utf8', self.cmd_channel.unicode_errors)


class IisHandler(FTPHandler):
    abstracted_fs = IisFS
    use_gmt_times = False

    def ftp_DELE(self, path):
        try:
            self.run_as_current_user(self.fs.remove, path)
        except OSError as err:
            self.respond('550 %s.' % err.strerror)
        else:
            self.respond("250 DELE command successful.")

    def ftp_SIZE(self, path):
        kept, self._current_type = self._current_type, 'i'
        try:
            FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = kept


port, user, password, folder = int(sys.argv[1]), sys.argv[2], sys.argv[3], sys.argv[4]
authorizer = DummyAuthorizer()
authorizer.add_user(user, password, folder, perm="elradfmw")
IisHandler.authorizer = authorizer
IisHandler.passive_ports = None
server = FTPServer(("127.0.0.1", port), IisHandler)
server.serve_forever()
