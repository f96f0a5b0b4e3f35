// Stand-in for Unity's UnityEngine.Networking web requests: real HTTP through one shared HttpClient on a thread-pool task.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Fields are posted as application/x-www-form-urlencoded, in the order they were added.
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public byte[] data
        {
            get
            {
                var body = new StringBuilder();
                foreach (var pair in _fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(WebUtility.UrlEncode(pair.Key)).Append('=').Append(WebUtility.UrlEncode(pair.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private volatile byte[] _data;

        public byte[] data => _data;

        public string text => _data == null ? null : Encoding.UTF8.GetString(_data);

        internal void SetData(byte[] bytes)
        {
            _data = bytes;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        // Completes (raising completed) on the thread that first sees the request finished: the game loop's.
        public override bool isDone
        {
            get
            {
                if (!base.isDone && webRequest.isDone)
                {
                    Complete();
                }
                return base.isDone;
            }
        }

        /// <summary>
        /// Unity reports partial progress while the request runs; this stub gives only 0 until done
        /// and 1 after.
        /// </summary>
        public override float progress => webRequest.isDone ? 1f : 0f;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        /// <summary>
        /// HttpClient's default timeout of 100 seconds applies to every request here and ends in
        /// ConnectionError; Unity's timeout defaults to none and can be set per request, which this
        /// stub does not offer.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private byte[] _body;
        private string _contentType;
        private UnityWebRequestAsyncOperation _operation;
        private volatile bool _done;
        private volatile string _error;
        private volatile Result _result = Result.InProgress;
        private long _responseCode;

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>
        /// Unity's constructor that takes a url and method attaches no download handler, so
        /// downloadHandler is null there; here every request gets one.
        /// </summary>
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, kHttpVerbPOST)
            {
                _body = formData.data,
                _contentType = "application/x-www-form-urlencoded"
            };
        }

        public bool isDone => _done;

        public Result result => _result;

        public long responseCode => Interlocked.Read(ref _responseCode);

        public string error => _error;

        // No answer at all: bad URL, refused or failed connection, timeout.
        public bool isNetworkError => _result == Result.ConnectionError;

        // An answer with status 400 or above.
        public bool isHttpError => _result == Result.ProtocolError;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; create a new one.");
            }
            _operation = new UnityWebRequestAsyncOperation(this);
            var token = _cancel.Token;
            Task.Run(() => SendAsync(token));
            return _operation;
        }

        private async Task SendAsync(CancellationToken token)
        {
            try
            {
                // A line break or tab left on the URL makes it malformed; Uri alone would trim it away.
                if (url.IndexOfAny(new[] { '\r', '\n', '\t' }) >= 0 || !Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                {
                    Finish(Result.ConnectionError, "Cannot resolve destination host", 0);
                    return;
                }
                using (var message = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (_body != null)
                    {
                        message.Content = new ByteArrayContent(_body);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", _contentType);
                    }
                    using (var response = await Client.SendAsync(message, token).ConfigureAwait(false))
                    {
                        downloadHandler?.SetData(await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false));
                        var code = (int)response.StatusCode;
                        if (code >= 400)
                        {
                            Finish(Result.ProtocolError, "HTTP/1.1 " + code + " " + response.ReasonPhrase, code);
                        }
                        else
                        {
                            Finish(Result.Success, null, code);
                        }
                    }
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                Finish(Result.ConnectionError, "Request aborted", 0);
            }
            catch (Exception exception)
            {
                Finish(Result.ConnectionError, "Cannot connect to destination host: " + exception.Message, 0);
            }
        }

        private void Finish(Result outcome, string message, long code)
        {
            Interlocked.Exchange(ref _responseCode, code);
            _error = message;
            _result = outcome;
            _done = true;
        }

        /// <summary>
        /// Unity's Dispose also releases the request's handlers; here it only cancels a send still
        /// in flight, and the download handler keeps its data.
        /// </summary>
        public void Dispose()
        {
            _cancel.Cancel();
        }
    }
}
