/*
 * Collects analytics events from game code through a scene singleton. Callers set the static
 * category and value fields, then call logEvent or logEventWithParameters, which check the enable
 * switch, write console lines when verbose is on, and reset the category and value fields
 * afterwards. send sets all three categories and a numeric value and logs an event in one call.
 * The int-valued overloads convert their dictionaries to strings and forward to the string
 * overloads. The instance property returns the object cached in Awake and searches the scene while
 * nothing is cached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Rallafen/Analytics Manager")]
public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Short key names under which the level, the value and the three categories are written into
    /// an event's parameter dictionary by the add and remove helpers below.
    /// </summary>
    struct CustomParameters
    {
        public const string level      = "l";
        public const string value      = "v";
        public const string category1  = "st1";
        public const string category2  = "st2";
        public const string category3  = "st3";
    }

    /// <summary>
    /// Master switch: each logging method checks it, directly or through the overload it forwards
    /// to, and returns early while it is false.
    /// </summary>
    public bool enable              = false;
    public bool enableMetalytics    = false;
    public string metalyticsAppName;
    public bool aggressiveUploads   = false;
    public bool verbose             = false;

    /// <summary>
    /// Set in Awake, so the AnalyticsManager that woke most recently is the one returned by
    /// instance.
    /// </summary>
    static AnalyticsManager _instance;
    static bool wasWarned = false;
    static bool loaded = false;

    /// <summary>
    /// Static, so every caller shares these values and they persist until ClearSpecialParameters
    /// resets them; an empty string means addCategoryParameters leaves that category out.
    /// </summary>
    static string _category1 = string.Empty;
    static string _category2 = string.Empty;
    static string _category3 = string.Empty;

    static public string category1
    {
        get { return _category1; }
        set { _category1 = value; }
    }
    
    static public string category2
    {
        get { return _category2; }
        set { _category2 = value; }
    }

    static public string category3
    {
        get { return _category3; }
        set { _category3 = value; }
    }

    /// <summary>
    /// Zero means no value: addValueParameters writes the v key only when this is non-zero.
    /// </summary>
    static int _eventValue = 0;

    static public int eventValue
    {
        get { return _eventValue; }
        set { _eventValue = value; }
    }

    /// <summary>
    /// Runs at the end of each logged event, so categories set for one event do not carry over into
    /// the next.
    /// </summary>
    static public void ClearSpecialParameters()
    {
        _category1 = string.Empty;
        _category2 = string.Empty;
        _category3 = string.Empty;
        _eventValue = 0;
    }

	/// <summary>
	/// Dictionary.Add throws ArgumentException if udid or ugdid is already present, so call this
	/// once per dictionary.
	/// </summary>
	static public void AddDeviceIdentifiersToDictionary(Dictionary<string, string> opts)
	{
		opts.Add("udid", UniqueDeviceIdentifier.instance.deviceIdentifier);
        opts.Add("ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
		
	}
	
	/// <summary>
	/// Hashtable counterpart of the method above, with the same two keys; Hashtable.Add also throws
	/// when a key already exists.
	/// </summary>
	static public void AddDeviceIdentifiersToHashable(Hashtable opts)
	{
		opts.Add("udid", UniqueDeviceIdentifier.instance.deviceIdentifier);
        opts.Add("ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
		
	}
	
    /// <summary>
    /// Renames the GameObject after the class and keeps it across scene loads; when disabled it
    /// only writes a verbose log line.
    /// </summary>
    void Start()
    {
        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);
        
        if(enable == false)
        {
            if( verbose ) Debug.Log("Not enabled; not starting up.");
            return;
        }
    }

    public void applicationPausing()
    {
    }

    public void applicationResuming()
    {
    }

    public void trackRevenue(int amountInCents, string sku)
    {
    }

    /// <summary>
    /// Always true, so the device checks in the logging methods never stop an event.
    /// </summary>
    private bool isValidDevice
    {
        get
        {
            return true;
        }
    }

    public void logEvent(string eventName)
    {
        logEvent(eventName, false);
    }

    /// <summary>
    /// When enabled, the device check only writes a verbose line and does not return; the method
    /// ends by clearing the static categories and value, so set them immediately before each call.
    /// </summary>
    public void logEvent(string eventName, bool isTimed)
    {
        if(enable == false)
        {
            if(verbose) Debug.Log("analytics manager disabled, not logging event " + eventName);
            return;
        }        

        if(isValidDevice == false && verbose) Debug.Log("analytics manager not running on valide device, not logging event " + eventName);
        
        if(verbose) Debug.Log("logEvent '" + eventName + "'; isTimed = " + ((isTimed) ? "true" : "false") + ".");
        if (enableMetalytics)
        {
            if (verbose) Debug.LogWarning("Metalytics is not yet implemented!");
        }

        ClearSpecialParameters();
    }

    private void DebugCategories()
    {
        if (verbose) Debug.Log(category1 + "/" + category2 + "/" + category3 + ":" + eventValue);
    }
    

    /// <summary>
    /// Unlike logEvent, returns without logging when disabled; with verbose on it reads
    /// parameters.Count, so parameters must not be null. Ends by clearing the static categories and
    /// value.
    /// </summary>
    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        if(enable == false) 
            return;

        if(isValidDevice == false) 
            return;

        if(verbose) Debug.Log("logEventWithParameters '" + eventName + "'; parameters = " + parameters.Count.ToString() + "; isTimed = " + ((isTimed) ? "true" : "false") + ".");
        if (enableMetalytics)
        {
            if (verbose) Debug.LogWarning("Metalytics is not yet implemented!");
        }        

        ClearSpecialParameters();
    }

    /// <summary>
    /// Forwards with isTimed false; the target overload repeats the enable check.
    /// </summary>
    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters)
    {
        if(enable == false) return;
        logEventWithParameters(eventName, parameters, false);
    }

    /// <summary>
    /// Converts every int value to its string form first, e.g. {count: 1200} becomes {count:
    /// "1200"}, then logs as not timed.
    /// </summary>
    public void logEventWithParameters(string eventName, Dictionary<string, int> parameters)
    {
        if(enable == false) 
            return;

        logEventWithParameters(eventName, convertStringIntToStringString(parameters), false);
    }

    /// <summary>
    /// Writes only a verbose log line; unlike the logEvent family it leaves the static categories
    /// and value untouched.
    /// </summary>
    public void endTimedEvent(string eventName)
    {
        if(enable == false) return;


        if(verbose) Debug.Log("endTimedEvent '" + eventName + "'.");
    }

    /// <summary>
    /// Reads parameters.Count when verbose is on, so a null dictionary throws there.
    /// </summary>
    public void endTimedEvent(string eventName, Dictionary<string, string> parameters)
    {
        if(enable == false) return;

        if(verbose) Debug.Log("endTimedEvent '" + eventName + "'; parameters = " + parameters.Count.ToString() + ".");
        if (enableMetalytics)
        {
            if (verbose) Debug.LogWarning("Metalytics is not yet implemented!");
        }
    }

    public void endTimedEvent(string eventName, Dictionary<string, int> parameters)
    {
        if(enable == false) return;

        endTimedEvent(eventName, convertStringIntToStringString(parameters));
    }

    /// <summary>
    /// Builds a new dictionary and leaves the input unchanged: keys are copied and values become
    /// their ToString text, e.g. 42 becomes "42". A null input throws when enumerated.
    /// </summary>
    public static Dictionary<string, string> convertStringIntToStringString(Dictionary<string, int> dictionary)
    {
        Dictionary<string, string> d = new Dictionary<string, string>();

        foreach( KeyValuePair<string, int> item in dictionary)
        {
            d.Add(item.Key, item.Value.ToString());
        }

        return d;
    }

    #region Instance copmatibility

    /// <summary>
    /// Searches the scene with FindObjectOfType only while nothing is cached; returns null when no
    /// AnalyticsManager exists, which callers test with if(instance).
    /// </summary>
    static public AnalyticsManager instance
    {
        get
        {
            if (_instance == null)
            {
                AnalyticsManager testSingleton = FindObjectOfType(typeof(AnalyticsManager)) as AnalyticsManager;
                if (testSingleton != null)
                {
                    _instance = testSingleton;
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Awake runs before any Start, so other objects can use instance from their own Start methods.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    #endregion

    #region Configuration

    /// <summary>
    /// Adds the player's level bucket under key l; Add throws if l is already present, so call
    /// removeLevelParameters before reusing a dictionary.
    /// </summary>
    void addLevelParameters(Dictionary<string, string> parameters)
    {
        string level = PlayerData.instance.levelBucket.ToString();
        parameters.Add(CustomParameters.level, level);
    }

    void removeLevelParameters(Dictionary<string, string> parameters)
    {
        if(parameters.ContainsKey(CustomParameters.level))
            parameters.Remove(CustomParameters.level);
    }

    /// <summary>
    /// Writes v only for a non-zero eventValue: 3 adds "3", while 0 adds nothing.
    /// </summary>
    void addValueParameters(Dictionary<string, string> parameters)
    {
        if(eventValue != 0)
        {
            parameters.Add(CustomParameters.value, eventValue.ToString());
        }
    }

    void removeValueParameters(Dictionary<string, string> parameters)
    {
        if(parameters.ContainsKey(CustomParameters.value))
            parameters.Remove(CustomParameters.value);
    }

    /// <summary>
    /// Compares against string.Empty, so only empty categories are skipped; each non-empty one goes
    /// under st1, st2 or st3.
    /// </summary>
    void addCategoryParameters(Dictionary<string, string> parameters)
    {
        if(category1 != string.Empty)
            parameters.Add(CustomParameters.category1, category1);
        
        if(category2 != string.Empty)
            parameters.Add(CustomParameters.category2, category2);

        if(category3 != string.Empty)
            parameters.Add(CustomParameters.category3, category3);
    }

    /// <summary>
    /// Removes only the category keys that are present and leaves every other entry alone.
    /// </summary>
    void removeCategoryParameters(Dictionary<string, string> parameters)
    {
        if(parameters.ContainsKey(CustomParameters.category1))
            parameters.Remove(CustomParameters.category1);

        if(parameters.ContainsKey(CustomParameters.category2))
            parameters.Remove(CustomParameters.category2);

        if(parameters.ContainsKey(CustomParameters.category3))
            parameters.Remove(CustomParameters.category3);
    }
   
   /// <summary>
   /// Stores the three folder names and the count in the static fields, then calls logEvent, which
   /// clears them again. For example, send("ui", "score", "brag", 5, "x") logs x with categories
   /// ui/score/brag and value 5. Does nothing when no AnalyticsManager is found.
   /// </summary>
   public void send(string mainCategoryFolder, string categoryFolder, string folder, int events, string eventName)
	{
		if(instance)
		{
			category1 = mainCategoryFolder;
			category2 = categoryFolder;
			category3 = folder;
			
			eventValue = events;
			
            logEvent(eventName);
			
			if(verbose) Debug.Log("AnalyticsManager::send " + mainCategoryFolder + "/" + categoryFolder + "/" + folder + 
                                " event=" + events + " named=" + eventName);
		}
	}

    #endregion
}
