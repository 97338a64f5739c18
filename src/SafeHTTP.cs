#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

#endregion

/// <summary>
/// Used to ensure network requests happen correctly, without the problems associated with multiple
/// asynchronous requests occuring simultaneously to callers. 
/// </summary>
[AddComponentMenu("Rallafen/SafeHTTP")]
public class SafeHTTP : MonoBehaviour 
{
    #region Constants

    private const string GAMEOBJECT_NAME = "SafeHTTP";
    #endregion

    #region Statics

    //  A reference to the singleton instance of SafeHTTP
    private static SafeHTTP _instance;
    
    //  Used to suppress any warnings about the absence of a SafeHTTP instance in the current scene
    private static bool _wasWarned;
    
    //  Should we be logging verbosely in SafeHTTP?
    private static bool _verbose = false;
    #endregion
    
    #region Members

    //  Maximum number of requests we will be allowing simultaneously
    public int maxConcurrent = 1;

    //  A list of all active requests we'll be monitoring (so we can warn people
    //  before destroying our SafeHTTP instance)
    private List<SafeHTTPRequest> _activeRequests = new List<SafeHTTPRequest>();
    
    //  The overall processing queue, which ensures methods are processed in-order
    //  and we don't do multiple requests simultaneously. 
    private Queue<SafeHTTPRequest> _requestQ = new Queue<SafeHTTPRequest>();

    //  The default priority for network requests
    public ThreadPriority defaultThreadPriority = ThreadPriority.BelowNormal;
    #endregion

    #region Methods

    //  We usually want to preserve the instance
    static bool _autoPreserveInstance = true;

    #region Convenience Method Overloads

    public void request(SafeHTTPMethod method, string url, Callback<SafeHTTPResult> callback)
    {
        //  Create a new request object and initialize it
        SafeHTTPRequest request = new SafeHTTPRequest();
        request.method = method;
        request.url = url;
        request.callback = callback;
        
        //  Pass the request off to the old method
        this.request(request);
    }
    
    public void request(SafeHTTPMethod method, string url, Hashtable postData, Callback<SafeHTTPResult> callback)
    {
        //  Create a new request object and initialize it
        SafeHTTPRequest request = new SafeHTTPRequest();
        request.method = method;
        request.url = url;
        request.callback = callback;
        request.postData = postData;
        
        //  Pass the request off to the old method
        this.request(request);
    }
    
    public void request(SafeHTTPMethod method, string url, float timeout, Callback<SafeHTTPResult> callback)
    {
        //  Create a new request object and initialize it
        SafeHTTPRequest request = new SafeHTTPRequest();
        request.method = method;
        request.url = url;
        request.callback = callback;
        request.timeout = timeout;
        
        //  Pass the request off to the old method
        this.request(request);
    }
    
    public void request(SafeHTTPMethod method, string url, Hashtable postData, float timeout, Callback<SafeHTTPResult> callback)
    {
        //  Create a new request object and initialize it
        SafeHTTPRequest request = new SafeHTTPRequest();
        request.method = method;
        request.url = url;
        request.callback = callback;
        request.timeout = timeout;
        request.postData = postData;
        
        //  Pass the request off to the old method
        this.request(request);
    }
    #endregion

    /// <summary>
    /// Generates a request object and places it into the thread-safe processing queue 
    /// for completion. 
    /// </summary>
    /// <param name="request">
    /// The request you wish to make
    /// </param>
    public void request(SafeHTTPRequest request)
    {
        //  If we have too many known active requests, or we're deactivated,
        //  enqueue this requester and place it into the waitline for execution
        bool tooManyRequestsActive = (_activeRequests.Count > maxConcurrent);
        // The check uses a strict greater-than, so up to maxConcurrent + 1 requests can be in
        // flight before new ones wait; requests made while the object is inactive wait until
        // OnEnable drains the queue.
        if (tooManyRequestsActive || !gameObject.activeInHierarchy)
        {
            _requestQ.Enqueue(request);
            return;
        }
        
        //  Otherwise start the low-level coroutine implementation of the routine
        StartCoroutine("SpawnRequest", request);
        return;
    }

    /// <summary>
    /// This coroutine is owned by the SafeHTTP instance to ensure it's able to run in the
    /// background and still dispatch back to the appropriate Unity API which owns the
    /// calling object.
    /// </summary>
    /// <param name="requestObj">
    /// The request instance for this particular web request
    /// </param>
    /// <returns>
    /// The result of the web request operation
    /// </returns>
    IEnumerator SpawnRequest(SafeHTTPRequest requestObj)
    {
        //  The WWW object we're using to complete the request
        WWW www = null;

        //  Formulate a proper WWW request, by the method requested
        switch(requestObj.method)
        {
        // Only GET and POST build a request; every other method leaves www null.
        case SafeHTTPMethod.GET:
            www = new WWW(requestObj.url);
            break;
        case SafeHTTPMethod.POST:
            // POST requires non-null postData, since the form builder enumerates it directly.
            www = new WWW(requestObj.url, WWWFormFromHashtable(requestObj.postData));
            break;
        case SafeHTTPMethod.OPTIONS:
            SafeHTTP.Log("Could not complete request: 'OPTIONS' method not yet implemented.");
            break;
        case SafeHTTPMethod.DELETE:
            SafeHTTP.Log("Could not complete request: 'DELETE' method not yet implemented.");
            break;
        case SafeHTTPMethod.PUT:
            SafeHTTP.Log("Could not complete request: 'PUT' method not yet implemented.");
            break;
        default:
            SafeHTTP.Log("Unknown method!");
            break;
        }
        
        //  An unsupported or unknown method is answered at once with an error
        if(www == null)
        {
            SafeHTTPResult failed = new SafeHTTPResult();
            failed.error = "'" + requestObj.method + "' method not implemented";
            if(requestObj.callback != null)
                requestObj.callback(failed);
            CheckRequestQ();
            yield break;
        }
        www.threadPriority = defaultThreadPriority;
        
        //  Add the object to the active requests list
        _activeRequests.Add(requestObj);
        
        //  When will we *stop* waiting for a request to happen?
        float stop = Time.realtimeSinceStartup + requestObj.timeout;
        
        //  Wait for the request to complete, or we're past the timeout
        //  --> Real time, as Time.time stops when Unity pauses the game clock;
        //      so does WaitForSeconds, so a paused game checks every frame. 
        while(!www.isDone && (stop > Time.realtimeSinceStartup))
            yield return Time.timeScale > 0 ? new WaitForSeconds(1.0f) : null;
        
        //  Create a result object to return to the caller
        SafeHTTPResult result = new SafeHTTPResult();
        if(www.isDone)
        {
            // The response fields are copied only when the request finished with no error; on
            // failure only the error is, and on timeout the caller receives an empty result.
            if(www.error == null || www.error.Length <= 0)
            {
                result.headers = www.responseHeaders;
                result.text = www.text;
                result.bytes = www.bytes;
                result.url = www.url;
                // On this branch the copied error is always null or empty.
                result.error = www.error;
                
                //  Each read of www.texture makes a new texture, so it is read once
                Texture2D texture = www.texture;
                if (texture != null)
                {
                    result.texture = texture;
                }
            }
            else
            {
                result.error = www.error;
            }
        }
        
        // A request counts as timed out whenever it had not finished by the deadline.
        result.timeout = www.isDone ? false : true;
        www.Dispose();
        // The request is removed before the callback runs, so a request made from inside the
        // callback sees the freed slot.
        _activeRequests.Remove(requestObj);
        
        //  Dispatch the callback
        if(requestObj.callback != null) 
        {
            //  Call the specified callback
            requestObj.callback( result );
        }
        
        //  Now we check the queue again to see if we should dispatch
        //  another request...
        CheckRequestQ();

        yield return true;
    }
    
    void OnEnable()
    {
        //  Whenever we re-enter the active scene, we should resume our
        //  requests (if we can, based on our request Q and active request status)
        CheckRequestQ();
    }
    
    /// <summary>
    /// Removing a request and passing it back through request() re-applies the concurrency and
    /// active checks, which may put it straight back at the end of the queue.
    /// </summary>
    void CheckRequestQ()
    {
        //  If there are more requests...
        if(_requestQ.Count > 0)
        {
            SafeHTTPRequest request = _requestQ.Dequeue();
            this.request(request);
        }
    }
    #endregion

    #region Helper Methods

    /// <summary>
    /// Returns a WWW Form with the specified fields from a hashtable. 
    /// </summary>
    /// <returns>The hashtable as a WWW form with fields.</returns>
    /// <param name="hashtable">Hashtable.</param>
    public static WWWForm WWWFormFromHashtable(Hashtable hashtable)
    {
        WWWForm result = new WWWForm();

        //  Loop through all key/value pairs ...
        foreach(DictionaryEntry entry in hashtable)
        {
            // Every key and value is turned into a string, so null entries are not allowed.
            result.AddField(entry.Key.ToString(), entry.Value.ToString());
        }
    
        return result;
    }

    /// <summary>
    /// Converts a hashtable to a query parameter string
    /// </summary>
    /// <returns>The hashtable as a query string</returns>
    /// <param name="hashtable">Hashtable.</param>
    public static string QueryFromHashtable(Hashtable hashtable)
    {
        string result = string.Empty;

        //  Loop through all key/value pairs ...
        foreach(DictionaryEntry entry in hashtable)
        {
            // Only values are URL-escaped and must be strings; keys are inserted exactly as they
            // are. The order follows Hashtable enumeration, not insertion order.
            result += entry.Key + "=" + WWW.EscapeURL((string)entry.Value) + "&";
        }

        //  Chop off the last ampersand (if any) before returning
        return result.Length > 0 ? result.Remove(result.Length - 1, 1) : result;
    }

    /// <summary>
    /// Creates a hash with the parameters passed in
    /// </summary>
    /// <returns>The hash.</returns>
    /// <param name="hashtable">Hashtable.</param>
    /// <param name="hashSalt">Hash salt.</param>
    /// <param name="hashOffset">Hash offset.</param>
    public static string GenerateHash(Hashtable hashtable, string hashSalt, int hashOffset)
    {
        string signature = string.Empty;

        //  Loop through all values and generate a big string concatenation
        foreach(DictionaryEntry entry in hashtable)
        {
            // Each entry adds the key's length, not its text, then the value and the salt.
            // Example: key "rand" with value "123456" adds "4123456" followed by the salt. The
            // server must build the same string in the same entry order for the hashes to match.
            signature += entry.Key.ToString().Length + entry.Value.ToString() + hashSalt;
        }

        //  Prepend a hashsalt before the end and beginning
        signature = hashSalt + signature + hashSalt;

        // ASCII encoding replaces any non-ASCII character with '?', and the server has to do the
        // same.
        byte[] data = System.Text.Encoding.ASCII.GetBytes(signature);
        SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
        data = sha.ComputeHash(data);
        
        //  Compute the hash for the array of bytes 
        string hash = System.BitConverter.ToString(data)
            .Replace("-", string.Empty)
            .ToLowerInvariant();
        
        //  Offset the computed hash
        string offsetHash = hash.Substring(hashOffset) + hash.Substring(0, hashOffset);

        if (_verbose)
        {
            Debug.Log("GenerateHash: hashOffset = " + hashOffset);
            Debug.Log("GenerateHash: hash = " + hash);
            Debug.Log("GenerateHash: offsetHash = " + offsetHash);
        }

        //  Offset the generated hash using the passed in offset value and return it
        return offsetHash;
    }
    #endregion

    #region Properties

    public static SafeHTTP instance
    {
        get
        {
            //  If we're null, try to locate the instance ...
            if(!_instance)
                _instance = FindInstance();
        
            //  If it's still null, one does not exist, so we create a new one
            if(!_instance) 
            {
                if (_verbose)
                {
                    Debug.Log("Unable to locate a 'SafeHTTP'; instantiating a new one!");
                }
                
                //  Then add a new instance of the object, attach it's runtime script, and finish it's creation. 
                GameObject obj = new GameObject();
                // The new object is never set inactive, so the first request goes out immediately.
                _instance = obj.AddComponent<SafeHTTP>();
                
                //  Set the singleton instance not to destroy
                DontDestroyOnLoad(obj);
                obj.name = GAMEOBJECT_NAME;
                
                //  Preserve the instance between scenes, if the property is set
                if(_autoPreserveInstance)
                    DontDestroyOnLoad(obj);
                }
            
        
            return _instance;
        }   
    }
    
    private static SafeHTTP FindInstance() 
    {
        // FindObjectOfType returns only active objects, so the name lookup can still find a
        // SafeHTTP on an inactive object.
        SafeHTTP inst = FindObjectOfType(typeof(SafeHTTP)) as SafeHTTP;
        if(!inst) 
        {
            GameObject namedGameObject = GameObject.Find(GAMEOBJECT_NAME);
            if (namedGameObject != null)
            {
                inst = namedGameObject.GetComponent<SafeHTTP>();
            }
        }
        
        //  If we didn't find it for some reason, and this is the first time, warn people
        if(!inst && !_wasWarned) 
        {
            if (_verbose)
            {
                Debug.Log("Unable to locate a 'SafeHTTP' in the scene!");
            }
            _wasWarned = true;
        }
        
        //  Return the instance
        return inst;
    }
    #endregion
    
    #region Logging
    
    static void Log(string text) 
    {
        Debug.Log("SafeHTTP: " + text);
    }
    #endregion
}
