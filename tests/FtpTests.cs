/*
 * Runs FtpHost against a real FTP server process on the loopback address. FtpServer is an xUnit
 * class fixture, so one server and one remote root are shared by every test in FtpTests. Each test
 * instance gets its own local temp folder, which is deleted after that test. Tests write straight
 * into Root to set up the remote side and read from it to check uploads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PdfMerger.Utils;
using Xunit;

namespace PdfMerger.Tests
{
    /// <summary>
    /// Runs Debian's pyftpdlib on 127.0.0.1 at a free port, serving a temp folder to user "merger".
    /// </summary>
    public class FtpServer : IDisposable
    {
        public readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        public readonly int Port;
        private Process server;

        public FtpServer()
        {
            // Binding to port 0 makes the system choose a free port; the listener is stopped right
            // away so the server process can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // pyftpdlib serves Root on the chosen port with write access (-w) for a single user,
            // whose password the tests pass to Host.
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + Port + " -w -d " + Root + " -u merger -P secret") { UseShellExecute = false, RedirectStandardError = true });
            server.ErrorDataReceived += delegate { };
            // stderr is redirected and drained by an empty handler so the server's log output is
            // read rather than left in the pipe.
            server.BeginErrorReadLine();
            // The server is ready once a TCP connection succeeds; tries run from 0 to 100, 100 ms
            // apart, so the constructor gives up and rethrows after about ten seconds.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", Port).Close();
                    return;
                }
                catch (SocketException)
                {
                    if (tries == 100) throw;
                    Thread.Sleep(100);
                }
            }
        }

        public FtpHost Host(string password)
        {
            // remotePath keeps FtpHost's default; tests that need a folder set it themselves.
            return new FtpHost { server = "127.0.0.1", port = Port, username = "merger", password = password };
        }

        public void Dispose()
        {
            // The process is waited on before Root is deleted so the server no longer uses the
            // folder.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Root, true);
        }
    }

    public class FtpTests : IClassFixture<FtpServer>, IDisposable
    {
        private FtpServer ftp;
        private string local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public FtpTests(FtpServer ftp)
        {
            this.ftp = ftp;
        }

        public void Dispose()
        {
            Directory.Delete(local, true);
        }

        [Fact]
        public void UploadFileLandsInTheRemotePath()
        {
            Directory.CreateDirectory(Path.Combine(ftp.Root, "inbox"));
            // The older remote file is longer than the new content, so the exact "merged" text
            // below shows the upload replaced the file and did not just write over its start.
            File.WriteAllText(Path.Combine(ftp.Root, "inbox", "a.pdf"), "an older, longer upload");
            string file = Path.Combine(local, "a.pdf");
            File.WriteAllText(file, "merged");
            FtpHost host = ftp.Host("secret");
            host.remotePath = "inbox";

            Assert.True(host.TestConnection());
            Assert.True(host.CheckRemotePath("inbox"));
            // CheckRemotePath must report false for a folder that does not exist rather than
            // throw.
            Assert.False(host.CheckRemotePath("missing"));
            host.UploadFile(file);

            Assert.Equal("merged", File.ReadAllText(Path.Combine(ftp.Root, "inbox", "a.pdf")));
        }

        [Fact]
        public void RefusedLoginFailsTheConnectionTest()
        {
            // A refused login has to come back as false from TestConnection, not as an exception.
            Assert.False(ftp.Host("wrong").TestConnection());
        }

        [Fact]
        public void UploadFolderSendsSubfoldersAndReportsEachFile()
        {
            // 5 bytes here plus 3 in the subfolder make the total of 8 expected both per event and
            // overall.
            File.WriteAllText(Path.Combine(local, "top.pdf"), "12345");
            Directory.CreateDirectory(Path.Combine(local, "sub"));
            File.WriteAllText(Path.Combine(local, "sub", "inner.pdf"), "123");
            Directory.CreateDirectory(Path.Combine(ftp.Root, "inbox"));
            FtpHost host = ftp.Host("secret");
            host.remotePath = "inbox";
            long reported = 0;
            host.DirectoryUploadedProgress += delegate (long size, long total)
            {
                // Every event carries the total of the whole folder, while size is that step's
                // part; their sum over all events has to reach the total.
                Assert.Equal(8, total);
                reported += size;
            };

            Assert.True(host.UploadFolder(local));

            Assert.Equal(8, reported);
            Assert.Equal(8, host.UploadedSize);
            Assert.Equal("12345", File.ReadAllText(Path.Combine(ftp.Root, "inbox", "top.pdf")));
            // The local subfolder has to appear as a remote subfolder of the same name under
            // remotePath.
            Assert.Equal("123", File.ReadAllText(Path.Combine(ftp.Root, "inbox", "sub", "inner.pdf")));
        }
    }
}
