/*
 * Builds the challenge list screen from the server's challenge data as pooled row objects, and
 * handles nudging the other player from a row. RefillChallengeList starts CreateListItems, which
 * clears the old rows, may wait for a Facebook login, clears active challenges and reloads from
 * the server when needed. It then builds three groups in order, each sorted by GameID and stacked
 * 45 units apart. The static flags completedChallenge and NewChallengeSoReloadChallengeList let
 * other code force the next reload. The static NudgePlayer reaches the instance stored in Awake,
 * so it needs an awakened instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DataContracts;

public class PopulateChallengeList : MonoBehaviour {
    public GameObject challengeListObject;
    public GameObject challengeList;
    public GameObject panelNudge;
    public GameObject bumperTop;
    public GameObject bumperBottom;
    public GameObject splash2;
    /// <summary>
    /// Set to true when active challenges exist; CreateListItems reads it to force a server reload
    /// and clears it when the reload starts.
    /// </summary>
    public static bool completedChallenge=false;
    /// <summary>
    /// Setting this to true ends a running ShowNudgePanel loop on its next frame, which moves the
    /// panel back to where it was.
    /// </summary>
    private bool _hideNudgePanel = true;
    private static bool _newChallengeSoReloadChallengeList = false;
    public static bool NewChallengeSoReloadChallengeList {
        get {return _newChallengeSoReloadChallengeList;}
        set {_newChallengeSoReloadChallengeList = value;}
    }
    private ServerInteractions _serverInteractions;
    private List<RetrieveChallenge> _displayedChallengeList;
    /// <summary>
    /// Zero means the list has not been loaded from the server yet, which forces the first reload.
    /// </summary>
    private float _lastChallengeListLoadTime = 0.0f;
    /// <summary>
    /// Captured in Start; splash2 is moved over this object while server calls run and then
    /// returned here.
    /// </summary>
    private Vector3 _splash2HomePosition;
    /// <summary>
    /// Set in Awake, so the most recently awakened instance handles the static NudgePlayer calls.
    /// </summary>
    static PopulateChallengeList mInstance;
	
	public void Awake() {
	    mInstance = this;
	}

    public void Start() {
        _serverInteractions = GameObject.Find("Game State Object").GetComponent<ServerInteractions>();
        _splash2HomePosition = splash2.transform.position;
    }

    /* Functions */
    public void RefillChallengeList() {
        // Active challenges mean results may have changed on the server, so the next build is
        // forced to reload.
        if(ChallengeManager.GetActiveChallengesCount() > 0) {
            completedChallenge = true;                
        }
        StartCoroutine(CreateListItems());
    }

    /// <summary>
    /// Static entry point for row buttons; it forwards to the stored instance and needs Awake to
    /// have run first.
    /// </summary>
    public static void NudgePlayer(RetrieveChallenge challenge, Transform transform) {
        mInstance.NudgeThisPlayer(challenge, transform);
    }

    public void ClearListItemsOnHide() {
        StartCoroutine(ClearListItems());
    }

    IEnumerator CreateListItems() {
        // Old rows are fully removed before any new ones are built, so the two sets never mix
        // under challengeList.
        yield return StartCoroutine(ClearListItems());
        // User haven't set up their facebook information
        if (ServerInteractions.LocalUserInfo.PlayerGUID == null || ServerInteractions.LocalUserInfo.PlayerGUID == "0") {
            Vector3 pos = this.transform.FindChild("FacebookPopupPosition").transform.position;
            UIToolTipFacebook.ShowText("[A1C9DF]Facebook Login[-] \n\nLogging into Facebook will enable Challenge and Co-op matches with your Facebook friends.\n\nLog into Facebook and we will give you \n30 FREE POWER UPS!\n\n\n\nOr Tap Here to Close", pos, "FacebookBlock");
            yield return new WaitForSeconds(0.25f);
            while(UIToolTipFacebook.toolTipDisplayed) {
                yield return null;
            }
            yield return new WaitForSeconds(0.25f);
            while(!WebInteractions.loginComplete) {
                yield return null;
            }
        }

        // Load the challenges
        if(ServerInteractions.LocalUserInfo.PlayerGUID != null && ServerInteractions.LocalUserInfo.PlayerGUID != "0") {
            // Active challenges are cleared on the server before the list is fetched, with splash2
            // covering the list during the wait.
            if(ChallengeManager.GetActiveChallengesCount() > 0) {
                splash2.transform.position = this.transform.position;
                completedChallenge = true;
                yield return StartCoroutine(ChallengeManager.RemoveAllActiveChallenges());
                splash2.transform.position = _splash2HomePosition;
            }

            // Reloads from the server on the first opening, when more than 180 seconds
            // have passed since the last load, after a finished challenge, or when a new challenge
            // was flagged. && binds tighter than ||, so each time test pairs with its own
            // condition. Example: last load at Time.time 100 reloads once Time.time passes 280.
            if(_lastChallengeListLoadTime == 0.0f || _lastChallengeListLoadTime != 0.0f && _lastChallengeListLoadTime < Time.time - 180.0f || completedChallenge || NewChallengeSoReloadChallengeList) {
                splash2.transform.position = this.transform.position;
                completedChallenge = false;
                NewChallengeSoReloadChallengeList = false;
                yield return StartCoroutine(WebInteractions.RetrieveChallenge());
                _lastChallengeListLoadTime = Time.time;
                splash2.transform.position = _splash2HomePosition;
                _lastChallengeListLoadTime = Time.time;
            }

            if(ServerInteractions.ChallengeList != null && ServerInteractions.ChallengeList.Count > 0) {
                float returnYVal = 0.0f;
                // Group one holds open challenges sent by other players. Group two holds open
                // challenges the local player created. Group three holds all completed or
                // cancelled ones. returnYVal carries the next row's y from one group to the next.
                List<RetrieveChallenge> workWithList = ServerInteractions.ChallengeList.FindAll(delegate(RetrieveChallenge c) { return (!c.IsCreatorPlayer && c.GameStatus != "Completed" && c.GameStatus != "Cancelled"); });
                workWithList.Sort(SortByGameID);
                returnYVal = BuildListItems(workWithList, returnYVal);

                workWithList = ServerInteractions.ChallengeList.FindAll(delegate(RetrieveChallenge c) { return (c.IsCreatorPlayer && c.GameStatus != "Completed" && c.GameStatus != "Cancelled" ); });
                workWithList.Sort(SortByGameID);
                returnYVal = BuildListItems(workWithList, returnYVal);

                workWithList = ServerInteractions.ChallengeList.FindAll(delegate(RetrieveChallenge c) { return (c.GameStatus == "Completed" || c.GameStatus == "Cancelled" ); });
                workWithList.Sort(SortByGameID);
                returnYVal = BuildListItems(workWithList, returnYVal);

                float pos = returnYVal;
                // Turns the last row's y into a scroll limit. Example: 3 rows end at -135, so pos
                // = 135 - 40 = 95. If the panel's y is above 95, it is reset.
                pos = (pos * -1.0f) - 40;
                if (challengeList.transform.parent.localPosition.y > pos) {
                    challengeList.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition(); ;
                }
            }
        }
    }

    IEnumerator ClearListItems() {
        // Each pass starts a removal 0.05 seconds later for every current child, then waits 0.1
        // seconds and checks the child count again.
        while(challengeList.transform.childCount > 0) {
            foreach(Transform t in challengeList.transform) {
                StartCoroutine(RemoveListItems(t, 0.05f));
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    IEnumerator RemoveListItems(Transform t, float time) {
        yield return new WaitForSeconds(time);
        ObjectPoolManager.DestroyPooled(t.gameObject);
    }

    /// <summary>
    /// Places one pooled row per challenge, starting at posYStart and stepping down 45 units, and
    /// returns the y for the next row. Example: posYStart 0 with 3 challenges gives rows at 0, -45
    /// and -90, and returns -135.
    /// </summary>
    float BuildListItems(List<RetrieveChallenge> challenges, float posYStart) {
        Vector3 tempPos = challengeList.transform.position;
        Vector3 listPos = new Vector3(0.0f, 0.0f, 0.0f);
        listPos.y = posYStart;
        
        foreach(RetrieveChallenge rC in challenges) {
            GameObject g = ObjectPoolManager.CreatePooled(challengeListObject, tempPos, Quaternion.identity);
            g.name = "Item";
            // Time since the last nudge; 12 hours or more makes the Nudge label and button
            // available on the creator's own open rows.
            TimeSpan ts = DateTime.Now - rC.LastNudged;

            // Row parts are found by their child names, so renaming a child in the row prefab
            // leaves that part unset.
            Transform[] gos = g.GetComponentsInChildren<Transform>();
            foreach(Transform t in gos) {
                if(t.name == "Label (From)") {
                    if(rC.IsCreatorPlayer) {
                        t.GetComponent<UILabel>().text = "To " + rC.ReceivingUser;
                    } 
                    else {
                        t.GetComponent<UILabel>().text = "[99FF32]" + "From " + rC.SendingUser + "[-]";
                    }
                }
                else if(t.name == "Label (Summary 1)") {
                    if(rC.GameStatus == "Completed") {
                        t.GetComponent<UILabel>().text = "COMPLETED " + rC.GameType;
                    } else if (rC.GameStatus == "Cancelled") {
                        t.GetComponent<UILabel>().text = "CANCELLED " + rC.GameType;
                    }
                    else {
                        t.GetComponent<UILabel>().text = rC.GameType + " in " + rC.GameMode + " Mode";
                    }
                }
                else if(t.name == "Label (Summary 2)") {
                    if(rC.GameStatus == "Completed") {
                        // The local player counts as the sending user when IsCreatorPlayer is true
                        // and as the receiving user otherwise, matching the To/From label above.
                        if((String.Compare(rC.Winner, rC.SendingUser) == 0 && rC.IsCreatorPlayer)
                        || (String.Compare(rC.Winner, rC.ReceivingUser) == 0 && !rC.IsCreatorPlayer)) {
                            t.GetComponent<UILabel>().text = "YOU WON " + rC.CoinsToWinner + " Coins";
                        } else {
                            t.GetComponent<UILabel>().text = "YOU LOST ";
                        }
                    }
                    else if(rC.GameType == "Challenge") {
                        t.GetComponent<UILabel>().text = "Beat " + rC.RequiredToWin + " for " + rC.CoinsToWinner + " coins!";
                    }
                    else {
                        t.GetComponent<UILabel>().text = "Get " + rC.RequiredToWin + " for " + rC.CoinsToWinner + " coins!";
                    }
                }
                else if(t.name == "Label (Play)") {
                    // The Play label is blank on finished rows, "Nudge" on the creator's rows once
                    // 12 hours have passed, and "Play" on rows received from others.
                    if(rC.GameStatus == "Completed" || rC.GameStatus == "Cancelled") {
                        t.GetComponent<UILabel>().text = String.Empty;
                    }
                    else if(rC.IsCreatorPlayer) {
                        if (ts.TotalHours >= 12) {
                            t.GetComponent<UILabel>().text = "[FFFF00]Nudge[-]";
                        }
                        else {
                            t.GetComponent<UILabel>().text = String.Empty;
                        }
                    }
                    else {
                        t.GetComponent<UILabel>().text = "[99FF32]Play[-]";
                    }
                }
                else if(t.name == "PlayerPhoto") {
                    // Shows the other player's photo: when PlayerFacebookID is the local user's
                    // own ID, the friend's ID is used instead.
                    if(rC.PlayerFacebookID == ServerInteractions.LocalUserInfo.FacebookID) {
                       StartCoroutine(t.GetComponent<PlayerFacebookPhoto>().GetFacebookPhoto(rC.FriendFacebookID));
                    }
                    else {
                       StartCoroutine(t.GetComponent<PlayerFacebookPhoto>().GetFacebookPhoto(rC.PlayerFacebookID));
                    }
                    t.GetComponent<MenuBlockHandler>().bumperTop = this.bumperTop.transform;
                    t.GetComponent<MenuBlockHandler>().bumperBottom = this.bumperBottom.transform;
                    t.GetComponent<MenuBlockHandler>().uiScale = this.transform.GetComponent<UIButtonScaleOnEnablePanel>();
                    t.GetComponent<PlayerFacebookPhoto>().uiScale = this.transform.GetComponent<UIButtonScaleOnEnablePanel>();
                }
                else if(t.name == "Button (Play)") {
                    // Finished rows get a fully inactive button. On the creator's rows only
                    // nudging is possible, after 12 hours. On received rows only playing is
                    // possible, and the tween targets this object.
                    if(rC.GameStatus == "Completed" || rC.GameStatus == "Cancelled") {
                        t.GetComponent<UIButtonTween>().enabled = false;
                        t.GetComponent<PlaySelectedChallenge>().enabled = false;
                        t.GetComponent<NudgePlayer>().enabled = false;
                        t.GetComponent<BoxCollider>().enabled = false;
                    }
                    else if(rC.IsCreatorPlayer) {
                        t.GetComponent<UIButtonTween>().enabled = false;
                        t.GetComponent<PlaySelectedChallenge>().enabled = false;
                        t.GetComponent<NudgePlayer>().challenge = rC;
                        t.GetComponent<PlaySelectedChallenge>().challenge = null;
                        if (ts.TotalHours >= 12) {
                            t.GetComponent<NudgePlayer>().enabled = true;
                            t.GetComponent<BoxCollider>().enabled = true;
                        }
                        else {
                            t.GetComponent<NudgePlayer>().enabled = false;
                            t.GetComponent<BoxCollider>().enabled = false;
                        }
                    }
                    else {
                        t.GetComponent<UIButtonTween>().enabled = true;
                        t.GetComponent<PlaySelectedChallenge>().enabled = true;
                        t.GetComponent<NudgePlayer>().enabled = false;
                        t.GetComponent<BoxCollider>().enabled = true;
                        t.GetComponent<PlaySelectedChallenge>().challenge = rC;
                        t.GetComponent<NudgePlayer>().challenge = null;
                        t.GetComponent<UIButtonTween>().tweenTarget = this.gameObject;
                    }
                }
            }

            // Parenting comes before the local scale and position are set, so those values apply
            // relative to challengeList.
            g.transform.parent = challengeList.transform;
            g.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            g.transform.localPosition = listPos;
            listPos.y -= 45.0f;
        }
        return listPos.y;
    }

    /// <summary>
    /// Orders challenges by ascending GameID; equal IDs return 0.
    /// </summary>
    int SortByGameID(RetrieveChallenge x, RetrieveChallenge y) {
        if(x.GameID < y.GameID) {
            return -1;
        } else if (x.GameID > y.GameID) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Builds the nudge request from the local user's info and the challenge. It sends the request
    /// only if 12 hours have passed since the last nudge, but always shows the nudge panel and
    /// disables the row's button.
    /// </summary>
    void NudgeThisPlayer(RetrieveChallenge challenge, Transform button) {
        SendData sendData = new SendData();
        sendData.RequestType = RequestType.NudgeFriend;
        sendData.FacebookID = ServerInteractions.LocalUserInfo.FacebookID;
        sendData.PlayerGUID = ServerInteractions.LocalUserInfo.PlayerGUID;
        sendData.Name = ServerInteractions.LocalUserInfo.Name;

        NudgeFriend friend = new NudgeFriend();
        friend.PlayerFacebookID = ServerInteractions.LocalUserInfo.FacebookID;
        friend.FriendFacebookID = challenge.FriendFacebookID;
        friend.GameID = challenge.GameID;
        TimeSpan ts = DateTime.Now - challenge.LastNudged;
        if (ts.TotalHours >= 12) {
            StartCoroutine(_serverInteractions.NudgeFriend(sendData, friend));
            // Kept on the listed challenge too, so the rows built again from it offer no nudge.
            challenge.LastNudged = DateTime.Now;
        }
        // Ends any panel showing from an earlier nudge before the new one starts. The new routine
        // reads the panel's hidden position only after its 0.1 second wait, by which point the
        // earlier one has moved the panel back.
        _hideNudgePanel = true;
        StartCoroutine(ShowNudgePanel());
        // Searches below the transform passed by the row, so the label and button must be that
        // transform or its descendants to be reset.
        Transform[] gos = button.GetComponentsInChildren<Transform>();
        foreach (Transform t in gos) {
            if (t.name == "Label (Play)") {
                t.GetComponent<UILabel>().text = String.Empty;
            }
            else if (t.name == "Button (Play)") {
                t.GetComponent<UIButtonTween>().enabled = false;
                t.GetComponent<PlaySelectedChallenge>().enabled = false;
                t.GetComponent<NudgePlayer>().challenge = null;
                t.GetComponent<PlaySelectedChallenge>().challenge = null;
                t.GetComponent<NudgePlayer>().enabled = false;
            }
        }
    }

    IEnumerator ShowNudgePanel() {
        // Plays a sound, then waits 0.1 seconds before clearing _hideNudgePanel so an earlier run
        // can end first.
        GameObject.Find("GameCamPrefab").GetComponent<SoundController>().SoundNewBlock();
        yield return new WaitForSeconds(0.1f);
        _hideNudgePanel = false;
        Vector3 showPos = new Vector3(0.0f, 170.0f, -1.1f);
        // The panel's current position is stored as its hidden place; it is shown for at most one
        // second, or less if _hideNudgePanel is set, and then moved back.
        Vector3 hidePos = panelNudge.transform.localPosition;
        panelNudge.transform.localPosition = showPos;
        float time = 1.0f;
        while (time > 0.0f && !_hideNudgePanel) {
            time -= Time.deltaTime;
            yield return null;
        }
        panelNudge.transform.localPosition = hidePos;
    }
}
