/*
 * Downloads a file from a URL into a folder on a background task and reports progress, completion,
 * cancellation and errors through events. StartDownload stores the URL and folder, creates a fresh
 * cancellation source and starts AsyncDownload. AsyncDownload begins an asynchronous WebClient
 * download, then polls every 100 ms until the completed handler sets IsComplete or the token is
 * cancelled. Cancel triggers that token, so the polling loop throws and the catch asks WebClient
 * to cancel; its completed callback then deletes the partial file and raises CanceledEvent.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.IO;

namespace Onboarder
{
    // this class was inspired by https://stackoverflow.com/questions/8754863/is-it-possible-to-cancel-a-webclient-downloadfile

    internal class FileDownloader
    {
        /// <summary>
        /// Receives WebClient's progress percentage, which runs on the same 0 to 100 scale as
        /// MaximumProgress.
        /// </summary>
        public delegate void ProgressEventHandler(int progress);
        public event ProgressEventHandler ProgressEvent;

        public delegate void CompleteEventHandler();
        public event CompleteEventHandler CompletedEvent;

        public delegate void CanceledEventHandler();
        public event CanceledEventHandler CanceledEvent;

        public delegate void ErrorEventHandler(Exception exception);
        public event ErrorEventHandler ErrorEvent;

        public CancellationTokenSource CancellationTokenSource { get; set; }
        public bool IsComplete { get; protected set; }

        public int MaximumProgress
        {
            get { return 100; }
        }
        public int Progress { get; protected set; }

        public string DownloadUrl { get; protected set; }
        public string DestinationFolderPath { get; protected set; }
        public string DestinationFilePath { get; protected set; }

        // init download (can be called multiple times). Cancel() before to interrupt a previous download
        public void StartDownload(string downloadUrl, string destinationFolderPath)
        {
            DownloadUrl = downloadUrl;
            DestinationFolderPath = destinationFolderPath;
            // Each call gets a new source, so a Cancel() aimed at an earlier download does not
            // stop this one; the old source is simply replaced.
            CancellationTokenSource = new CancellationTokenSource();
            // Runs the download and its polling loop off the caller's thread, so StartDownload
            // returns at once.
            Task.Factory.StartNew(() => AsyncDownload(CancellationTokenSource.Token));
        }
        // cancel download
        public void Cancel()
        {
            if (!CancellationTokenSource.IsCancellationRequested)
            {
                CancellationTokenSource.Cancel();
            }
        }

        // it works by Cancel()ing the cancellation token, e.g from a Button click
        protected void AsyncDownload(CancellationToken cancellationToken)
        {
            WebClient client = new WebClient();
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
            try
            {
                // A cancel that arrives before the task starts skips the download entirely.
                cancellationToken.ThrowIfCancellationRequested();
                Uri uri = new Uri(DownloadUrl);
                string filename = Path.GetFileName(uri.LocalPath);
                DestinationFilePath = System.IO.Path.Combine(DestinationFolderPath, filename);
                client.DownloadFileAsync(uri, DestinationFilePath);
                // DownloadFileAsync returns immediately, so this loop keeps the task alive to
                // watch the token until the completed handler sets IsComplete.
                while (!IsComplete)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    Thread.Sleep(100);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancelling the WebClient makes DownloadFileCompleted fire with Cancelled set,
                // and that handler removes the partial file.
                client.CancelAsync();
            }
            catch (Exception exception)
            {
                // Exceptions from setting up the download, such as a malformed URL, are passed to
                // ErrorEvent instead of being rethrown.
                if (ErrorEvent != null)
                {
                    ErrorEvent(exception);
                }
            }
        }
        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs eventArgs)
        {
            if (ProgressEvent != null)
            {
                ProgressEvent(eventArgs.ProgressPercentage);
            }
        }
        private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs eventArgs)
        {
            // Cancelled is set after CancelAsync, and IsComplete stays false in this branch.
            if (eventArgs.Cancelled)
            {
                // clean incomplete download file
                File.Delete(DestinationFilePath);
                if (CanceledEvent != null)
                {
                    CanceledEvent();
                }
            }
            else
            {
                // Setting this flag ends the polling loop in AsyncDownload.
                IsComplete = true;
                if (CompletedEvent != null)
                {
                    CompletedEvent();
                }
            }
        }
    }
}
