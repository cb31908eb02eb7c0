using System;
using System.IO;
using FluentFTP;

namespace PdfMerger.Utils
{
    /// <summary>
    /// FTP connection used by FtpHost; the protocol itself is FluentFTP's. A refused login, a
    /// missing folder or a failed upload throws.
    /// </summary>
    public class FtpClient
    {
        private FluentFTP.FtpClient client;

        public FtpClient(string server, string username, string password, int timeoutSeconds, int port)
        {
            client = new FluentFTP.FtpClient(server, username, password, port);
            client.Config.ConnectTimeout = timeoutSeconds * 1000;
            client.Config.ReadTimeout = timeoutSeconds * 1000;
            client.Config.DataConnectionConnectTimeout = timeoutSeconds * 1000;
            client.Config.DataConnectionReadTimeout = timeoutSeconds * 1000;
        }

        public delegate void CustumEventHandler(long UploadedFileSize);
        /// <summary>
        /// Raised once per uploaded file with that file's size.
        /// </summary>
        public event CustumEventHandler FileUploadedProgress = delegate { };

        public void Login()
        {
            client.Connect();
        }

        public void ChangeDir(string path)
        {
            client.SetWorkingDirectory(path);
        }

        /// <summary>
        /// Uploads the file into the current remote folder, under its own name; with overwrite, a
        /// remote file of that name is replaced, else it is kept.
        /// </summary>
        public void Upload(string file, bool overwrite)
        {
            FtpStatus status = client.UploadFile(file, Path.GetFileName(file), overwrite ? FtpRemoteExists.Overwrite : FtpRemoteExists.Skip);
            if (status == FtpStatus.Failed)
            {
                throw new IOException("Cannot upload " + file);
            }
            FileUploadedProgress(new FileInfo(file).Length);
        }

        /// <summary>
        /// Uploads the folder's files into the current remote folder and, with recurse, each
        /// subfolder into a remote subfolder of the same name.
        /// </summary>
        public void UploadDirectory(string folder, bool recurse)
        {
            foreach (string file in Directory.GetFiles(folder))
            {
                Upload(file, true);
            }
            if (recurse)
            {
                foreach (string subfolder in Directory.GetDirectories(folder))
                {
                    string name = Path.GetFileName(subfolder);
                    if (!client.DirectoryExists(name))
                    {
                        client.CreateDirectory(name);
                    }
                    string parent = client.GetWorkingDirectory();
                    ChangeDir(name);
                    UploadDirectory(subfolder, true);
                    ChangeDir(parent);
                }
            }
        }

        public void Close()
        {
            client.Disconnect();
            client.Dispose();
        }
    }
}
