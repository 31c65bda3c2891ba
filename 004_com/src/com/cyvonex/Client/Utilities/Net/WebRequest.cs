/*
 * Sends HTTP GET and POST requests through Unity's WWW class, running each one as a coroutine
 * hosted on GameController.Instance and reporting the outcome to a callback as (success, body or
 * error text). The callback overloads start the coroutine and return at once. The generic
 * overloads wrap those callbacks in a Promise<T> and decode the response body as JSON into T with
 * JsonFx, using "__type" as the type-hint member. Every request carries the two headers that
 * GetMandatoryHeaders builds once and caches in a static field. A POST body comes either from a
 * list of form fields, sent as a WWWForm, or from a dictionary serialized to UTF-8 JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine;
using com.cyvonex.Client.Promises;
using Pathfinding.Serialization.JsonFx;

namespace com.cyvonex.Client.Utilities.Net
{
    public class WebRequest
    {
        /// <summary>
        /// Null until the first request; GetMandatoryHeaders then fills it, and every later request
        /// in the process reuses the same dictionary.
        /// </summary>
        private static Dictionary<string, string> _mandatoryHeaders;

        /// <summary>
        /// Returns before the request finishes, and onCompleteHandler runs later on Unity's main
        /// thread when the coroutine resumes. GameController.Instance must exist at call time
        /// because it hosts the coroutine.
        /// </summary>
        public static void Post(string url, List<BaseRequestField> data, Action<bool, string> onCompleteHandler = null)
        {
            GameController.Instance.StartCoroutine(DoPost(url, data, onCompleteHandler));
        }

        /// <summary>
        /// Resolves with the body decoded as T or rejects the promise. A JsonFx parse error or a
        /// failed cast rejects with that exception. A transport or HTTP error rejects with a plain
        /// "Failed" exception, and the server's error text is not passed on.
        /// </summary>
        public static IPromise<T> Post<T>(string url, List<BaseRequestField> data)
        {
            var promise = new Promise<T>();
            Post(url, data, delegate (bool success, string jsonResponse) {
                if(success) {
                    var jsonSettings = new JsonReaderSettings();
                    // This is the same hint name the dictionary POST writes with, so a "__type"
                    // member in the JSON selects which concrete class JsonFx builds.
                    jsonSettings.TypeHintName = "__type";
                    var jsonReader = new JsonReader(jsonResponse, jsonSettings);

                    T response;
                    try {
                        // An InvalidCastException from this cast is caught by the same handler as
                        // parse errors, so a mismatched T also ends as a rejection rather than an
                        // escaped exception.
                        response = (T)jsonReader.Read(typeof(T));
                    } catch(Exception ex) {
                        promise.Reject(ex);
                        // Returning here keeps the promise from being resolved after it has
                        // already been rejected.
                        return;
                    }

                    promise.Resolve(response);
                } else {
                    promise.Reject(new Exception("Failed"));
                }
            });

            return promise;
        }

        public static void Post(string url, Dictionary<string, object> dataToPost, Action<bool, string> onCompleteHandler = null)
        {
            GameController.Instance.StartCoroutine(DoPost(url, dataToPost, onCompleteHandler));
        }

        /// <summary>
        /// Uses the same promise wrapping and decoding as the list overload; only the way the
        /// request body is built differs.
        /// </summary>
        public static IPromise<T> Post<T>(string url, Dictionary<string, object> dataToPost)
        {
            var promise = new Promise<T>();
            Post(url, dataToPost, delegate (bool success, string jsonResponse) {
                if(success) {
                    var jsonSettings = new JsonReaderSettings();
                    jsonSettings.TypeHintName = "__type";
                    var jsonReader = new JsonReader(jsonResponse, jsonSettings);

                    T response;
                    try {
                        response = (T)jsonReader.Read(typeof(T));
                    } catch(Exception ex) {
                        promise.Reject(ex);
                        return;
                    }

                    promise.Resolve(response);
                } else {
                    promise.Reject(new Exception("Failed"));
                }
            });

            return promise;
        }

        public static void Get(string url, Action<bool, string> onCompleteHandler = null)
        {
            GameController.Instance.StartCoroutine(DoGet(url, onCompleteHandler));
        }

        /// <summary>
        /// Applies the same decoding and rejection rules as the POST promise overloads, here to a
        /// GET response.
        /// </summary>
        public static IPromise<T> Get<T>(string url)
        {
            var promise = new Promise<T>();
            Get(url, delegate (bool success, string jsonResponse) {
                if(success) {
                    var jsonSettings = new JsonReaderSettings();
                    jsonSettings.TypeHintName = "__type";
                    var jsonReader = new JsonReader(jsonResponse, jsonSettings);

                    T response;
                    try {
                        response = (T)jsonReader.Read(typeof(T));
                    } catch(Exception ex) {
                        promise.Reject(ex);
                        return;
                    }

                    promise.Resolve(response);
                } else {
                    promise.Reject(new Exception("Failed"));
                }
            });

            return promise;
        }

        private static IEnumerator DoGet(string url, Action<bool, string> onCompleteHandler)
        {
            WWW www = new WWW(url, null, GetMandatoryHeaders());
            yield return www;

            bool success = false;
            string response = null;

            // Any non-null error, even an empty string, is reported as a failure, with the error
            // text passed as the response.
            if(www.error == null) {
                success = true;
                response = www.text;
            } else {
                success = false;
                response = www.error;
            }

            if(onCompleteHandler != null) {
                onCompleteHandler.Invoke(success, response);
            }
        }

        /// <summary>
        /// Copies each field into a WWWForm. A Binary field is added as file data with its name,
        /// file name and MIME type, a Basic field as a plain name/value pair, and any other
        /// FieldType is skipped. data must not be null, because Count is read at once.
        /// </summary>
        private static IEnumerator DoPost(string url, List<BaseRequestField> data, Action<bool, string> onCompleteHandler)
        {
            WWWForm form = new WWWForm();            

            int dataCount = data.Count;
            BaseRequestField tmpRecord = null;
            for(int i=0;i<dataCount;i++) {
                tmpRecord = data[i];
                if(tmpRecord.FieldType == RequestFieldType.Binary) {
                    // A record tagged Binary must be a BinaryRequestField instance for this
                    // as-cast to return a usable object.
                    BinaryRequestField binRecord = tmpRecord as BinaryRequestField;                    
                    form.AddBinaryData(binRecord.Name, binRecord.Data, binRecord.FileName, binRecord.MimeType);
                } else if(tmpRecord.FieldType == RequestFieldType.Basic) {
                    BasicRequestField basicRecord = tmpRecord as BasicRequestField;
                    form.AddField(basicRecord.Name, basicRecord.Value);
                }
            }

            // Starts from the form's own headers so the content type WWWForm supplies is kept. The
            // mandatory headers are written into this dictionary, not into the cached one, and
            // replace any form header that has the same key.
            Dictionary<string, string> headers = form.headers;
            foreach(var hd in GetMandatoryHeaders()) {
                headers[hd.Key] = hd.Value;
            }

            WWW w = new WWW(url, form.data, headers);
            yield return w;

            // An empty error string counts as success here, whereas DoGet and the dictionary POST
            // fail on any non-null error.
            if (!string.IsNullOrEmpty(w.error))
            {
                if(onCompleteHandler != null) {
                    onCompleteHandler.Invoke(false, w.error);
                }
            }
            else
            {
                if(onCompleteHandler != null) {
                    onCompleteHandler.Invoke(true, w.text);
                }
            }
        }        

        /// <summary>
        /// Serializes dataToPost to JSON with JsonFx, adding "__type" hints for typed values,
        /// encodes it as UTF-8 and posts the bytes with only the mandatory headers. For example, a
        /// dictionary mapping "id" to 5 gives the body {"id":5}.
        /// </summary>
        private static IEnumerator DoPost(string url, Dictionary<string, object> dataToPost, Action<bool, string> onCompleteHandler)
        {
            StringBuilder finalString = new StringBuilder();
            JsonWriterSettings jsonSettings = new JsonWriterSettings();
            jsonSettings.TypeHintName = "__type";
            JsonWriter jsonWriter = new JsonWriter(finalString, jsonSettings);
            jsonWriter.Write(dataToPost);

            byte[] body = Encoding.UTF8.GetBytes(finalString.ToString());

            bool success = false;
            string response = null;

            WWW www = new WWW(url, body, GetMandatoryHeaders());
            yield return www;

            // The result follows the same rule as DoGet: a non-null error gives (false, error
            // text), and anything else gives (true, body).
            if(www.error != null) {
                success = false;
                response = www.error;
            } else {
                success = true;
                response = www.text;
            }

            if(onCompleteHandler != null) {
                onCompleteHandler.Invoke(success, response);
            }
        }

        /// <summary>
        /// On the first call, builds the map from GameController.Instance's App and Version and
        /// stores it. Every later call returns that same instance, so requests never see later
        /// changes to either value.
        /// </summary>
        private static Dictionary<string, string> GetMandatoryHeaders()
        {
            if(_mandatoryHeaders == null) {
                _mandatoryHeaders = new Dictionary<string, string>() {
                    { "X-App", GameController.Instance.App.ToString() },
                    { "X-Vrs", GameController.Instance.Version }
                };
            }

            return _mandatoryHeaders;
        }
    }
}
