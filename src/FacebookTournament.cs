/*
 * Builds and runs a weekly tournament leaderboard screen. When a Facebook session counts as
 * connected, begin may first ask for publish permission and then fetches the current user and
 * friends' scores. OnScoreResponse merges those scores with the local weekly best, can add the
 * builder's generated users, sorts by score and renders rows whose pictures download in
 * coroutines. Without a session, fillWithSoloTourneyData ranks the local player among the
 * builder's users. The loading property gates the button container and the one-shot scroll that
 * Update makes to the player's row through currentUserIndex. The screen also shows a countdown to
 * a weekly reset date kept in PlayerPrefs, records friend-count analytics and sends nudges limited
 * to one per friend per 24 hours.
 */
using UnityEngine;
#pragma warning disable 0219
#pragma warning disable 0162
using System;
using System.Collections;
using System.Collections.Generic;

public class FacebookTournament : MonoBehaviour, GameScreen
{
    public bool verbose = true;
    public SinglePlayerTournamentListBuilder singleTournamentBuilder;
    public GameObject soloFBTournamentPrefab;
    public UIScrollList fbTournamentScrollList;
    public EZUIPanel fbScreenPanel;
    public GameObject soloFBConnectButton;
    public EZUIButton challengeFBButton;
    public SpriteText countdownText;
    private bool _loading = true;
    public GameObject fbButtonContainer;
    public SpriteText loadingText;
    private int FBfriendCount;

    // for comparison
    private static bool _isFacebookConnected = false;
    /// <summary>
    /// Starting far below zero makes the first read of isFacebookConnected recompute, since
    /// Time.time minus -1000 is already past the three-second window.
    /// </summary>
    private static float _lastFacebookCheck = -1000;

    // for faster test of connection
    // only update variable if above 3 seconds
    public static bool isFacebookConnected
    {
        get
        {
            // A missing facade reports not connected without touching the cache or its timestamp.
            if (FacebookFacade.instance == null)
            {
                return false;
            }
            if (Time.time - _lastFacebookCheck > 3)
            {
                // Between refreshes every caller gets the cached value, even if the session or
                // network changed in the meantime.
                _isFacebookConnected = Device.isInternetCapable() && FacebookFacade.instance.IsSessionValid();
                _lastFacebookCheck = Time.time;
            }
            return _isFacebookConnected;
        }
    }

    private static FacebookTournament _instance = null;

    public static FacebookTournament instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Going through the property hides the button container and shows the loading text before
        // any data arrives.
        loading = true;
        _instance = this;
        fbScreenPanel.AddTempTransitionDelegate(TransitionCompleteDelegate);
    }   

    private void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition)
    {

    }

    private void refreshTransitionDelegate()
    {
        fbScreenPanel.AddTempTransitionDelegate(TransitionCompleteDelegate);
    }

    public void begin()
    {
        if (isFacebookConnected)
        {
            // When publish permission is missing and has not been asked for, begin itself is the
            // callback and this call returns, so the whole method runs again after
            // reauthorization; once HasAskedForPublishPermission is true the prompt is skipped.
            if ( !FacebookFacade.instance.HasPublishPermissions && !FacebookFacade.instance.HasAskedForPublishPermission )
            {
                FacebookFacade.instance.ReauthorizeWithPublishPermissions( begin );
                return;
            }

            // With no cached user, the user-info request chains into the score request through
            // OnCurrentUserLoaded; otherwise scores are requested directly. Both paths end in
            // OnScoreResponse.
            if (FacebookHighscores.instance.currentUser == null)
            {
                Log("0) User is null");
                FacebookHighscores.instance.requestCurrentUserInfo(OnCurrentUserLoaded);
            }
            else
            {
                Log("Requesting scores...");
                FacebookHighscores.instance.requestScores(OnScoreResponse);
            }

            // The connect button is hidden by moving it along z; loading stays true until
            // OnScoreResponse clears it.
            Vector3 localPos = soloFBConnectButton.transform.localPosition;
            localPos.z = 1000; // off-screen
            soloFBConnectButton.transform.localPosition = localPos;
        }
        else
        {
            // Without a session the list is filled synchronously from local data, so loading can
            // be cleared at once, and the challenge button is the one hidden.
            fillWithSoloTourneyData();
            loading = false;

            Vector3 localPos = soloFBConnectButton.transform.localPosition;
            localPos.z = -50;
            soloFBConnectButton.transform.localPosition = localPos;

            localPos = challengeFBButton.transform.localPosition;
            localPos.z = 1000; // off-screen
            challengeFBButton.transform.localPosition = localPos;
        }

        // The countdown refresh is started on both paths.
        StartCoroutine("UpdateCountdownText");
    }

    /// <summary>
    /// Besides storing the flag, toggles the loading label and moves the button container between z
    /// 10000 and z -1; Update reads the flag to hold back the scroll until rows exist.
    /// </summary>
    private bool loading
    {
        get
        {
            return _loading;
        }
        set
        {
            _loading = value;
            loadingText.gameObject.SetActive(value);

            if (_loading)
            {
                Vector3 localPos = fbButtonContainer.transform.localPosition;
                localPos.z = 10000; // off-screen
                fbButtonContainer.transform.localPosition = localPos;
            }
            else
            {
                Vector3 localPos = fbButtonContainer.transform.localPosition;
                localPos.z = -1; // frontmost
                fbButtonContainer.transform.localPosition = localPos;
            }
        }
    }

    /// <summary>
    /// Places the local player's prepared row at the next rank. position is incremented through ref
    /// so the caller's later rows continue after it, and ranks 1 to 3 get empty number text,
    /// leaving only the badge from GetBadgeForPosition.
    /// </summary>
    private void addLocalPlayer(SoloTournamentListItem self, GameObject playerObject, ref int position)
    {
        position++;
        UIListItemContainer selfListItem = playerObject.GetComponent<UIListItemContainer>();
        fbTournamentScrollList.AddItem(selfListItem);
        self.SetBadge(singleTournamentBuilder.GetBadgeForPosition(position));
        self.position.Text = (position > 3) ? position.ToString() : string.Empty;
    }

    // currently only used when there are no facebook users
    private void fillWithSoloTourneyData()
    {
        GameObject selfObject = Instantiate(soloFBTournamentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        SoloTournamentListItem self = selfObject.GetComponent<SoloTournamentListItem>();
        int currentScore = FacebookHighscores.thisWeekHighScore;

        self.scoreText.Text = currentScore.ToString("n0");
        self.userName.Text = "YOU";
        self.icon.renderer.material.mainTexture = singleTournamentBuilder.face_player;
        self.backgroundButton.Color = new Color(1f, 0.3f, 0f, 1f);
        self.tournament = this;
        self.HideTauntButton();

        bool hasInsertedLocalPlayer = false;

        List<SinglePlayerTournamentUser> users = singleTournamentBuilder.users;

        currentUserIndex = 0;
        int position = 0;
        foreach (SinglePlayerTournamentUser userData in users)
        {
            GameObject listItem = Instantiate(soloFBTournamentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            SoloTournamentListItem item = listItem.GetComponent<SoloTournamentListItem>();
            UIListItemContainer listContainer = listItem.GetComponent<UIListItemContainer>();
            item.tournament = this;
            item.InitializeWithUser(userData);

            // The local row goes in just before the first user with a strictly lower score, so
            // ties rank ahead of the player. Example: user scores 500, 300, 100 and a weekly best
            // of 350 give 500 at rank 1, YOU at 2, 300 at 3, 100 at 4, with currentUserIndex
            // ending at 1, the zero-based index of the player's row.
            if (userData.score < currentScore && !hasInsertedLocalPlayer)
            {
                hasInsertedLocalPlayer = true;
                addLocalPlayer(self, selfObject, ref position);
            }
            else if (!hasInsertedLocalPlayer)
            {
                // Counts the rows placed before the player, which is the index Update later
                // scrolls to.
                currentUserIndex++;
            }
            position++;
            fbTournamentScrollList.AddItem(listContainer);
            item.SetBadge(singleTournamentBuilder.GetBadgeForPosition(position));
            item.position.Text = (position > 3) ? position.ToString() : string.Empty;
            
        }
        // If no user scored lower, including when the user list is empty, the player is appended
        // last and currentUserIndex equals the number of users.
        if (!hasInsertedLocalPlayer)
        {
            addLocalPlayer(self, selfObject, ref position);
        }
    }

    private IEnumerator UpdateCountdownText()
    {
        while (true)
        {
            // Runs for the life of the component, rewriting the label only when the formatted text
            // changes; a missing countdownText is skipped.
            if (countdownText && countdownText.Text != timeUntilResetText)
            {
                countdownText.Text = timeUntilResetText;
            }
            yield return new WaitForSeconds(1);
        }
    }

    public void reStart()
    {
        loading = true;
        // Clears the list before begin refills it; OnScoreResponse clears it again when scores
        // arrive.
        fbTournamentScrollList.ClearList(true);
        begin();
    }

    /// <summary>
    /// Returns the suffix given as the second format argument; only the five languages listed first
    /// get an 's', for any count other than one, including zero.
    /// </summary>
    private string pluraldays(int days)
    {
        switch (Translations.Language)
        {
            case LanguageId.en:
            case LanguageId.fr:
            case LanguageId.it:
            case LanguageId.de:
            case LanguageId.es:
                return (days == 1) ? "" : "s";
            case LanguageId.jp:
            case LanguageId.ru:
            case LanguageId.id:
            case LanguageId.th:
            case LanguageId.pt:
            case LanguageId.kp:
            case LanguageId.cn:
            default:
                return "";
        }
    }

    public string timeUntilResetText
    {
        get
        {
            // Each unit subtracts the larger ones and truncates. Example: 1 day 2 h 3 min 4 s
            // gives TotalDays 1.085 → 1, TotalHours 26.05 - 24 → 2, TotalMinutes 1563.07 - 120 -
            // 1440 → 3, TotalSeconds 93784 - 180 - 7200 - 86400 → 4.
            TimeSpan timeLeft = timeUntilReset;
            int daysLeft = (int)timeLeft.TotalDays;
            int hoursLeft = (int)(timeLeft.TotalHours - daysLeft * 24);
            int minutesLeft = (int)(timeLeft.TotalMinutes - hoursLeft * 60 - daysLeft * 24 * 60);
            int secondsLeft = (int)(timeLeft.TotalSeconds - minutesLeft * 60 - hoursLeft * 60 * 60 - daysLeft * 24 * 60 * 60);

            // The translated "days" entry receives days, plural suffix, hours, minutes and seconds
            // as format arguments 0 to 4.
            return string.Format(Translations.Xlat("days"), daysLeft, pluraldays(daysLeft), hoursLeft, minutesLeft, secondsLeft);
        }
    }

    public TimeSpan timeUntilReset
    {
        get
        {
            // Negative once the stored reset moment has passed; the casts in timeUntilResetText
            // then truncate toward zero, giving zero or negative parts.
            return new TimeSpan(nextTournamentReset.Ticks - System.DateTime.Now.Ticks);
        }
    }

    private DateTime _cachedResetTime;
    private bool _timeCached = false;

    public DateTime nextTournamentReset
    {
        get
        {
            // The date is read from PlayerPrefs once per component and then served from the cache,
            // so later changes to the key are not seen by this instance.
            if (!_timeCached)
            {
                if (!PlayerPrefs.HasKey("NextTournamentReset"))
                {
                    // Written only when the key is absent, so once stored the same date stays in
                    // use. ToLongDateString keeps the date without a time, so parsing it back
                    // yields midnight of that day; both steps use the current culture.
                    DateTime targetWeekday = FacebookHighscores.NextDay(System.DateTime.Now, DayOfWeek.Monday);
                    PlayerPrefs.SetString("NextTournamentReset", targetWeekday.ToLongDateString());
                }

                // now for cache
                _cachedResetTime = System.DateTime.Parse(PlayerPrefs.GetString("NextTournamentReset"));
                _timeCached = true;
            }

            return _cachedResetTime;
        }
    }

    private void OnCurrentUserLoaded(object obj)
    {
        // Forwards the user info to the stats screen when one exists, then requests scores so this
        // path also ends in OnScoreResponse.
        if (PlayerStatsScreen.instance)
        {
            PlayerStatsScreen.instance.OnCurrentUserLoaded(obj);
        }

        FacebookHighscores.instance.requestScores(OnScoreResponse);
    }

    /// <summary>
    /// Analytics event names and PlayerPrefs keys for the friend-count tracking in
    /// sendFBanalyticsPWF.
    /// </summary>
    private string fbConnect = "FB_Connect";
    private string fbFriends = "Friends_Connected";
    private string fbDAUupdate = "DAU_Update";
    private string fbOnConnect = "On_Connection";
    private string fbSocialGraph = "Social_Graph_Growth";
    private string fbFriendTime = "FBfriendTime";
    private string fbFriendLast = "FBfriendLast";
    private string fbFriendOrig = "FBfriendOrig";
    private string fbFriendNow = "FBfriendNow";

    private string findFriendRange()
    {
        // Buckets FBfriendCount for analytics. A negative count, which data.Count - 1 yields for
        // an empty list, matches no bucket and reaches the final return.
        if (FBfriendCount == 0)
        {
            return "0";
        }
        else if (FBfriendCount == 1)
        {
            return "1";
        }
        else if (FBfriendCount == 2)
        {
            return "2";
        }
        else if (FBfriendCount >= 3 && FBfriendCount <= 5)
        {
            return "3-5";
        }
        else if (FBfriendCount >= 6 && FBfriendCount <= 10)
        {
            return "6-10";
        }
        else if (FBfriendCount >= 11 && FBfriendCount <= 20)
        {
            return "11-20";
        }
        else if (FBfriendCount >= 21 && FBfriendCount <= 30)
        {
            return "21-30";
        }
        else if (FBfriendCount >= 31 && FBfriendCount <= 50)
        {
            return "31-50";
        }
        else if (FBfriendCount >= 51 && FBfriendCount <= 100)
        {
            return "51-100";
        }
        else if (FBfriendCount >= 101)
        {
            return "101+";
        }

        return "wtf";
    }

    private void sendFBanalyticsPWF()
    {
        DateTime now = System.DateTime.Now;
        // The first call on a device stores the start time, the last-measured time and the count
        // as both original and current, and sends an on-connect event; later calls report at most
        // about once a day.
        if (PlayerPrefs.HasKey(fbFriendTime))
        {
            // if we've passed 24 hours
            DateTime lastMeasured = System.DateTime.Parse(Persistence.GetString(fbFriendLast));
            // Whole hours past the 24-hour mark, truncated, so 25 hours must pass before a report:
            // 24.5 h gives 0 and nothing is sent, 25.2 h gives 1.
            int dayDifference = (int)(now - lastMeasured.AddHours(24)).TotalHours;
            if (dayDifference > 0)
            {
                if (AnalyticsManager.instance)
                {
                    // Total growth is measured against the first stored count, daily growth
                    // against the count saved at the last report.
                    int totalGrowth = FBfriendCount - PlayerPrefs.GetInt(fbFriendOrig);
                    int dailyGrowth = FBfriendCount - PlayerPrefs.GetInt(fbFriendNow);
                    TimeSpan timeSinceBeginning = now - System.DateTime.Parse(PlayerPrefs.GetString(fbFriendTime));
                    // Measured from the first connection on this device.
                    int numberDays = timeSinceBeginning.Days;

                    // The last-measured time and count advance only when a report is sent, so
                    // without an AnalyticsManager the window keeps growing.
                    PlayerPrefs.SetInt(fbFriendNow, FBfriendCount);
                    PlayerPrefs.SetString(fbFriendLast, now.ToString());

                    AnalyticsManager.instance.send(fbConnect, fbFriends, fbDAUupdate, FBfriendCount, findFriendRange());
                    AnalyticsManager.instance.send(fbConnect, fbFriends, fbSocialGraph, totalGrowth, "total_growth");
                    AnalyticsManager.instance.send(fbConnect, fbFriends, fbSocialGraph, dailyGrowth, "daily_growth");
                    AnalyticsManager.instance.send(fbConnect, fbFriends, fbSocialGraph, numberDays, "days_since_connection");
                }
            }
        }
        else
        {
            PlayerPrefs.SetString(fbFriendTime, now.ToString());
            PlayerPrefs.SetString(fbFriendLast, now.ToString());
            PlayerPrefs.SetInt(fbFriendOrig, FBfriendCount);
            PlayerPrefs.SetInt(fbFriendNow, FBfriendCount);

            if (AnalyticsManager.instance)
            {
                AnalyticsManager.instance.send(fbConnect, fbFriends, fbOnConnect, FBfriendCount, findFriendRange());
            }
        }
    }

    void OnScoreResponse(object obj)
    {
        Log("FacebookTournament::OnScoreResponse");
        // Cleared first so the button container comes back even when the response proves invalid.
        loading = false;

        FBfriendCount = 0;

        fbTournamentScrollList.ClearList(true);

        Vector3 localPos = soloFBConnectButton.transform.localPosition;
        localPos.z = 1000; // off-screen
        soloFBConnectButton.transform.localPosition = localPos;

        localPos = challengeFBButton.transform.localPosition;
        localPos.z = -50;
        challengeFBButton.transform.localPosition = localPos;

        Dictionary<string, object> responseDict = obj as Dictionary<string, object>;
        // Only a dictionary whose "data" value is a List<object> is processed; anything else,
        // including null, is logged as an error and the loading label is reused to show a
        // translated message.
        if (responseDict != null && responseDict.ContainsKey("data") && responseDict["data"] is List<object>)
        {
            List<object> data = responseDict["data"] as List<object>;

            // cache the most accurate version
            // I.E. do not send old results to FB
            long currentScore = FacebookHighscores.thisWeekHighScore;

            Log("current user id: " + FacebookHighscores.instance.currentUserID);
            foreach (object entry in data)
            {
                Dictionary<string, object> entryData = entry as Dictionary<string, object>;
                if (entryData != null && entryData.ContainsKey("user"))
                {
                    Dictionary<string, object> userData = entryData["user"] as Dictionary<string, object>;
                    if (userData != null && userData.ContainsKey("id"))
                    {
                        Log("list user id: " + (string)userData["id"]);
                        if (entryData.ContainsKey("score"))
                        {
                            // Scores must be boxed longs here and in
                            // generateCombinedMultiplayerTournamentList; a boxed int would throw
                            // InvalidCastException on the unboxing cast.
                            long entryScore = (long)entryData["score"];
                            // The player's own entry is raised to the local weekly best only when
                            // that best is nonzero and higher, and only while a multiplayer local
                            // player with properties exists; otherwise the stored score is written
                            // back unchanged.
                            if (MultiplayerManager.instance != null && MultiplayerManager.instance.localPlayer != null && MultiplayerManager.instance.localPlayer.properties != null && FacebookHighscores.instance != null && (((string)userData["id"] == FacebookHighscores.instance.currentUserID && currentScore > entryScore && currentScore != 0)))
                            {
                                // if it is the user -- make sure we use the current score
                                entryData["score"] = currentScore;
                                Log("1) lastScore:" + currentScore);
                            }
                            else
                            {                                
                                // otherwise just use their score
                                entryData["score"] = entryScore;
                                Log("2) entryScore:" + entryScore);                                
                            }
                        }
                        else
                        {
                            Log("3) no score exists from FB, creating default score of 0");
                            // Adds a long zero so every entry with a user id carries a score the
                            // later casts can unbox.
                            entryData.Add("score", 0L);
                        }
                    }
                }
            }

            // The list builder reads entry["user"]["id"] from every entry without the checks
            // above, so each entry must carry a user dictionary with an id or it throws.
            generateCombinedMultiplayerTournamentList(data);
            
            //FB sends me too
            FBfriendCount = data.Count - 1;
            // FBfriendCount must be set before this call because the analytics read it.
            sendFBanalyticsPWF();
        }
        else
        {
            if (AnalyticsManager.instance)
            {
                AnalyticsManager.category1 = "errors";
                AnalyticsManager.category2 = "facebookconnect";
                AnalyticsManager.instance.logEvent((responseDict != null) ? responseDict.ToString() : "null");
            }

            loadingText.Text = Translations.Xlat("sharepop");
            loadingText.gameObject.SetActive(true);
        }
    }

    public struct TournamentCellSorter : IComparer<SinglePlayerTournamentUser>
    {
        public int Compare(SinglePlayerTournamentUser x, SinglePlayerTournamentUser y)
        {
            // Sorts by score, highest first; equal scores compare as 0 and have no stable order.
            return y.score.CompareTo(x.score);
        }
    }

    // must invoke a delayed scroll as the list will not be initialised
    // until the next frame.
    // Gross and inefficient, I realize.
    private int currentUserIndex = -1;

    void Update()
    {
        // Waits until rows have been shown and the flow is on the panel named "Tournament Screen";
        // resetting the index to -1 makes the scroll happen once per list build.
        if (!loading && FlowManager.instance.currentPanelName == "Tournament Screen")
        {
            if (currentUserIndex != -1)
            {
                Log("Scrolling to my score!");
                fbTournamentScrollList.ScrollToItem(currentUserIndex, 1.5f, EZAnimation.EASING_TYPE.CircularOut);
                currentUserIndex = -1;
            }
        }
    }

    // added download of textures ---------------------
    private void assignTexture(SoloTournamentListItem item, Texture2D tex)
    {
        item.icon.renderer.material.mainTexture = tex;
    }

    IEnumerator loadImage(SoloTournamentListItem item, string url)
    {
        WWW www = new WWW(url);

        // Polls every 0.1 s for up to 10 seconds; an unfinished download or one with an error
        // leaves the row's existing icon and logs the same warning.
        float stop = Time.time + 10.0f;
        while (!www.isDone && stop > Time.time)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (www != null && www.isDone && www.error == null)
        {
            Texture2D tex = new Texture2D(50, 50, TextureFormat.ARGB32, false);
            tex.wrapMode = TextureWrapMode.Clamp;
            www.LoadImageIntoTexture(tex);
            assignTexture(item, tex);
        }
        else
        {
            Debug.LogWarning("timeout when trying to load texture from url: " + url);
        }
    }

    private string abbreviateLastInitialOfFacebookName(string name)
    {
        // Keeps the first and last space-separated parts: "First Middle Last" becomes "First L.",
        // and a single word is returned unchanged.
        string[] components = name.Split(' ');
        string firstName = components[0];
        string lastInitial = String.Empty;
        if (components.Length > 1)
        {
            lastInitial = components[components.Length - 1];
            lastInitial = " " + lastInitial.Substring(0, 1) + ".";
        }

        return firstName + lastInitial;
    }
    
    
    private void generateCombinedMultiplayerTournamentList(List<object> data)
    {
        // Starts at 0 rather than -1, so if no row is marked as the player, Update scrolls to the
        // top row.
        currentUserIndex = 0;
        int position = 0;
        List<SinglePlayerTournamentUser> results = new List<SinglePlayerTournamentUser>();

        foreach (object entry in data)
        {
            SinglePlayerTournamentUser spt = new SinglePlayerTournamentUser();
            
            Dictionary<string, object> entryData = entry as Dictionary<string, object>;
            Dictionary<string, object> user = entryData["user"] as Dictionary<string, object>;
            
            if (user.ContainsKey("name"))
            {
                string name = user["name"] as string;
                spt.name = abbreviateLastInitialOfFacebookName(name);
            }
            
            // test if the current user
            if (FacebookHighscores.instance != null && (string)user["id"] == FacebookHighscores.instance.currentUserID)
            {
                // The player's row starts from the local weekly best and is raised below if the
                // response holds a higher score.
                spt.fbUserType = USER_TYPE.kFB_USER_SELF;
                spt.score = FacebookHighscores.thisWeekHighScore;
            }
            else
            {
                spt.fbUserType = USER_TYPE.kFB_USER_REAL;

                if (entryData.ContainsKey("score"))
                {
                    spt.score = (int)((long)entryData["score"]);
                }
            }

            string snid = (string)user["id"];

            // if at least 2Gish use a more expensive picture
            spt.texturePath = ( Device.isInternetDetermined() && Device.isInternetFast() ) ? "http://graph.facebook.com/v2.2/" + snid + "/picture?type=normal" : "http://graph.facebook.com/v2.2/" + snid + "/picture";         

            // reserved for viewing a stats for a particular user
            spt.userId = snid;

            // Runs for every row, including the player's, whose row keeps the local weekly best
            // when the score stored in the response is lower.
            if (entryData.ContainsKey("score"))
            {
                spt.score = Math.Max(spt.score, (int)((long)entryData["score"]));
            }
            results.Add(spt);
        }

        // Generated users from the builder join the same sort as the real entries.
        if ( PlayerData.instance.alwaysShowFakeTournamentUsers )
        {
            List < SinglePlayerTournamentUser > users = singleTournamentBuilder.users;
            results.AddRange( users );
        }

        // Rank numbers and badges below follow this sorted order, not the order of the response.
        results.Sort(new TournamentCellSorter());

        // render all tournament cells
        foreach (SinglePlayerTournamentUser userData in results)
        {
            GameObject listItem = (GameObject)Instantiate(soloFBTournamentPrefab, Vector3.zero, Quaternion.identity);
            SoloTournamentListItem item = listItem.GetComponent<SoloTournamentListItem>();
            UIListItemContainer listContainer = listItem.GetComponent<UIListItemContainer>();
            item.tournament = this;
            item.InitializeWithUser(userData);

            fbTournamentScrollList.AddItem(listContainer);
            
            // position is still zero-based here, so every second row gets the blue tint; the
            // player's row is recoloured orange below.
            if (position % 2 != 0)
            {
                item.backgroundButton.Color = new Color(0.380f, 0.840f, 0.985f, 1.0f);
            }

            position++;
            item.SetBadge(singleTournamentBuilder.GetBadgeForPosition(position));
            item.position.Text = (position > 3) ? position.ToString() : string.Empty;

            // Server-type users carry a ready texture; every other row starts its own download
            // coroutine.
            if (userData.fbUserType == USER_TYPE.kFB_USER_SERVER)
            {
                item.icon.renderer.material.mainTexture = userData.texture;
            }
            else
            {
                StartCoroutine(loadImage(item, userData.texturePath));
                if (userData.fbUserType == USER_TYPE.kFB_USER_SELF)
                {
                    // position was just made one-based, so position - 1 is this row's index in the
                    // scroll list.
                    currentUserIndex = position - 1;
                    item.backgroundButton.Color = new Color(1.0f, 0.3f, 0.0f, 1.0f);
                }
            }
        }
    }

    public void showStatsScreenWithRemoteUserId(string id)
    {
        FlowManager.instance.statsScreenPanel.BringIn();
        FlowManager.instance.pushPanel(FlowManagerPanels.StatsScreen);
    }

    public bool CanTaunt(string playerID)
    {
        if (!isFacebookConnected)
        {
            return false;
        }
        
        // A player may not nudge their own row.
        if (playerID != null && FacebookHighscores.instance.currentUser != null && FacebookHighscores.instance.currentUser.ContainsKey("id") && (string)FacebookHighscores.instance.currentUser["id"] == playerID)
        {
            return false;
        }
        
        // Blocks only when the stored stamp lies within the past 24 hours; a stamp older than a
        // day, or one in the future, allows a nudge again.
        if ( playerID != null && PlayerPrefs.HasKey("LastNudge-" + playerID))
        {
            // test the timestamps -- have more than 24 hours passed?
            System.DateTime cachedTime = System.DateTime.Parse(PlayerPrefs.GetString("LastNudge-" + playerID));
            System.DateTime currentTime = System.DateTime.Now;
            if (cachedTime > currentTime.AddHours(-24) && cachedTime <= currentTime)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return true;
    }

    void NudgePlayer(SoloTournamentListItem item)
    {
        string playerID = item.playerID;

        // analytics
        PlayerPrefs.SetString("LastNudge-" + playerID, System.DateTime.UtcNow.ToString("r"));                                    
        if (AnalyticsManager.instance)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("TargetPlayerID", playerID);
            if (FacebookHighscores.instance.currentUser != null && FacebookHighscores.instance.currentUser.ContainsKey("id"))
            {
                parameters.Add("SourcePlayerID", (string)FacebookHighscores.instance.currentUser["id"]);
            }
            AnalyticsManager.category1 = "social";
            AnalyticsManager.category2 = "tournament";
            // "lower" when the player's weekly best exceeds the target's score, otherwise
            // "higher".
            AnalyticsManager.category3 = (FacebookHighscores.thisWeekHighScore > item.score) ? "lower" : "higher";
            AnalyticsManager.instance.logEventWithParameters("click_nudge", parameters);
        }

        // generic message
        TellAFriendMessage message = new TellAFriendMessage();
        message.to = playerID;

        // The score message needs both bests nonzero; its {high} and {highest} placeholders take
        // the weekly and all-time bests with group separators.
        if (FacebookHighscores.thisWeekHighScore != 0 && FacebookHighscores.allTimeHighScore != 0)
        {
            string text = Translations.Xlat("iscoredtournament");
            text = text.Replace("{high}", FacebookHighscores.thisWeekHighScore.ToString("n0"));
            message.body = text.Replace("{highest}", FacebookHighscores.allTimeHighScore.ToString("n0"));
        }
        else
        {
            message.body = Translations.Xlat("implayingtournament");
        }

        message.frictionless = true;
        TellAFriend.sendMessage(TellAFriendMethods.FacebookMessage, message);
    }

    public void attemptToTauntUserWithRemoteUserId(SoloTournamentListItem item)
    {
        NudgePlayer(item);
    }

    public void userPressedEscape()
    {
        FlowManager.instance.resetWithPlayScreen();
    }

    public void appEnteredForeground()
    {
    }

    public void servePanel()
    {
    }

    public void unservePanel()
    {
    }

    private void Log(string msg)
    {
        // Output is gated by the inspector flag verbose, which defaults to true.
        if (verbose)
        {
            Debug.Log(msg);
        }
    }
}
