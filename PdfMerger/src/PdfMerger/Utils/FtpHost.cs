using System;

namespace PdfMerger.Utils
{
    public class FtpHost
    {
        /// <summary>
        /// FTP Server address.
        /// </summary>
        public string server = "localhost";
        /// <summary>
        /// The remote path to upload.
        /// Begins in the root server.
        /// </summary>
        public string remotePath = ".";
        /// <summary>
        /// FTP Server username
        /// </summary>
        public string username = "anonymous";
        /// <summary>
        /// FTP Server password
        /// </summary>
        public string password = "anonymous@anonymous.net";
        /// <summary>
        /// FTP Server port
        /// </summary>
        public int port = 21;

        private long uploadedSize;
        /// <summary>
        /// A value of -1 means no folder size has been measured yet; it is set only when
        /// UploadFolder starts.
        /// </summary>
        private long directorySize = -1;

        /// <summary>
        /// Gets the size uploaded to the server.
        /// </summary>
        public long UploadedSize
        {
            get
            {
                return uploadedSize;
            }
        }

        /// <summary>
        /// Gets the directory size. In this case is the directory that is
        /// to be sent.
        /// </summary>
        public long DirectorySize
        {
            get
            {
                return directorySize;
            }
        }

        /// <summary>
        /// Uploads the local folder to the FTP Server.
        /// </summary>
        /// <param name="inputFolder">Local directory</param>
        public bool UploadFolder(string inputFolder)
        {
            // The size is measured before connecting, so progress listeners get a known total even
            // if the login then fails.
            directorySize = PathHelper.GetDirectorySize(inputFolder);
            uploadedSize = 0;

            try
            {
                FtpClient ftpClient = GetFtpClient();
                ftpClient.FileUploadedProgress += new FtpClient.CustumEventHandler(ftpClient_FileUploadedProgress);
                try
                {
                    ftpClient.Login();
                    // Like UploadFile, the folder goes into remotePath.
                    ftpClient.ChangeDir(remotePath);
                    ftpClient.UploadDirectory(inputFolder, true);
                }
                finally
                {
                    ftpClient.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        void ftpClient_FileUploadedProgress(long UploadedFileSize)
        {
            // The running total starts again at each UploadFolder call.
            uploadedSize += UploadedFileSize;
            // The per-file size is passed to the handler, not the running total; listeners needing
            // the sum should read UploadedSize.
            DirectoryUploadedProgress(UploadedFileSize, directorySize);           
        }

        public delegate void CustumEventHandler(long UploadedFileSize, long DirectorySize);
        /// <summary>
        /// The empty default handler lets the event be raised with no subscribers without a null
        /// check.
        /// </summary>
        public event CustumEventHandler DirectoryUploadedProgress = delegate { };

        /// <summary>
        /// Checks if the FTP can be connected
        /// </summary>
        public bool TestConnection()
        {
            FtpClient ftpClient = GetFtpClient();
            try
            {
                ftpClient.Login();
            }
            catch (Exception ex)
            {
                // Failures are written to the console and reported only as false; the exception is
                // not rethrown.
                Console.WriteLine("ERROR:" + ex.Message);
                return false;
            }
            finally
            {
                // Closed in every case, since a refused login leaves the connection open too.
                ftpClient.Close();
            }

            return true;
        }

        /// <summary>
        /// Gets a reference to the FTP client.
        /// </summary>
        public FtpClient GetFtpClient()
        {
            return new FtpClient(server, username, password, 30, port);
        }

        /// <summary>
        /// Checks if the remote path exists in the FTP Server
        /// </summary>
        /// <param name="path">The remote path</param>
        public bool CheckRemotePath(string path)
        {
            // An empty path counts as the server's starting directory and is accepted without
            // connecting.
            if (path == "")
            {
                return true;
            }
            try
            {
                FtpClient ftpClient = GetFtpClient();
                try
                {
                    ftpClient.Login();
                    ftpClient.ChangeDir(path);
                }
                finally
                {
                    ftpClient.Close();
                }
            }
            catch (Exception)
            {
                // Any failure, including a login failure, reports the path as missing.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads a file to the remote path.
        /// </summary>
        public void UploadFile(string output_file)
        {
            // Unlike the other operations, this method lets connection and upload exceptions reach
            // the caller.
            FtpClient ftpClient = GetFtpClient();
            try
            {
                ftpClient.Login();
                // The upload goes into remotePath, which is relative to the directory the login
                // lands in.
                ftpClient.ChangeDir(remotePath);
                ftpClient.Upload(output_file, true);
            }
            finally
            {
                ftpClient.Close();
            }
        }
    }
}
