// Stand-in for the Unity engine (no renderer, no sound device): UnityWebRequest for local "file://" audio only.
// The request reads the file when sent and completes on the next frame.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string _uri;
        UnityWebRequestAsyncOperation _op;
        bool _failed;
        string _error;
        internal AudioClip _clip;

        internal UnityWebRequest(string uri) { _uri = uri; }

        public bool isDone => _op is not null && _op.isDone;
        public bool isNetworkError => isDone && _failed;
        public string error => isDone ? _error : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_op is not null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
            _op = new UnityWebRequestAsyncOperation { _doneFrame = Engine.frame + 1 };
            const string scheme = "file://";
            // Any other scheme fails here with this error, where Unity would send the request over
            // the network.
            if (_uri is null || !_uri.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
            {
                _failed = true;
                _error = "Cannot connect to destination host";
                return _op;
            }
            string path = _uri.Substring(scheme.Length);
            if (!File.Exists(path) && File.Exists(Uri.UnescapeDataString(path))) path = Uri.UnescapeDataString(path);
            if (!File.Exists(path))
            {
                _failed = true;
                _error = "File not found: " + path;
                return _op;
            }
            _clip = AssetIO.Decode(path, () => File.OpenRead(path), typeof(AudioClip)) as AudioClip;
            if (_clip is null) { _failed = true; _error = "Cannot decode audio: " + path; }
            return _op;
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// audioType is ignored in this stub, unlike Unity, which uses it to pick how the clip is
        /// decoded.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri);
    }

    public static class DownloadHandlerAudioClip
    {
        public static AudioClip GetContent(UnityWebRequest www) => www is not null && www.isDone ? www._clip : null;
    }
}
