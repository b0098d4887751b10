/*
 * Controls the top-scores window and fetches its data. ShowTopscores picks one of four requests
 * from topscoresFilter (global or friends) and topscoresMode (highscores or ranking). Each request
 * is queued on Client.Instance.requestQueue with a success handler and a RequestSent callback that
 * shows a loading overlay. The handlers hide the overlay, store the player's realRank in
 * PlayerProfile.positionInRanking when the reply includes it, and draw the rows. Friends
 * highscores are also cached in PlayerProfile, and a background fetch of them leaves the overlay
 * and the list alone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZENVINIA {
    
public class RankingWindowControl : WindowControl
{
    public RankingWindowView rankingWindowView;

    public enum TopscoresMode { Highscores, Ranking };
    public enum TopscoresFilter { Global, Friends };
    public enum RankingType { Overall, Daily, Weekly, Monthly };
    
    /// <summary>
    /// ShowTopscores reads the mode, filter and period on each call; rankingType affects only
    /// global rankings.
    /// </summary>
    [HideInInspector]
    public TopscoresMode topscoresMode = TopscoresMode.Highscores;
    [HideInInspector]
    public TopscoresFilter topscoresFilter = TopscoresFilter.Global;
    [HideInInspector]
    public RankingType rankingType = RankingType.Overall;

    bool _focusedOnPlayer = false;
    public bool focusedOnPlayer
    {
        get { return _focusedOnPlayer; }
        set { _focusedOnPlayer = value; }
    }

    public void Show()
    {
        Init();
        if (!base.Show())
            return;

        ShowTopscores();
    }
    
    public void Init()
    {
        if (isInitialized)
            return;

        base.Init();

        rankingWindowView = gameObject.GetComponent<RankingWindowView>();

        isInitialized = true;
    }

    public void BackButton()
    {
        Hide();
    }

    public void ShowTopscores(int? to = null, int? from = null)
    {
        // A checked category of "open" is replaced with the id of the first configured category
        // when categories are in use.
        if (ZENVINIAManager.Instance.categoriesUsed && ZENVINIAManager.Instance.checkedCategory == "open")
            ZENVINIAManager.Instance.checkedCategory = ConfigurationManager.GetCategories()[0].categoryId;
        
        // from is raised to 1 only when both bounds are given, so to 10 with from 0 becomes from
        // 1. A missing to means MultiplayerSettings.topScores rows.
        if (to.HasValue && from.HasValue)
        {
            if (from.HasValue && from.Value<1)
                from = 1;
        }
        
        if (topscoresFilter == TopscoresFilter.Global)
        {
            if (topscoresMode == TopscoresMode.Highscores)
                GetGlobalHighscoresRequest(ZENVINIAManager.Instance.checkedCategory, !to.HasValue ? MultiplayerSettings.topScores : to.Value, from);
            else
                GetGlobalRankingsRequest(!to.HasValue ? MultiplayerSettings.topScores : to.Value, from, rankingType);
        }            
        else
        {
            // Friends requests take no paging bounds.
            if (topscoresMode == TopscoresMode.Highscores)
                GetFriendsHighscoresRequest(ZENVINIAManager.Instance.checkedCategory);
            else
                GetFriendsRankingsRequest();
        }
    }

    public void ShowFriendsHighscores(string category)
    {
        if (ZENVINIAManager.Instance.categoriesUsed && ZENVINIAManager.Instance.checkedCategory == "open")
            ZENVINIAManager.Instance.checkedCategory = ConfigurationManager.GetCategories()[0].categoryId;        
        if (topscoresMode == TopscoresMode.Highscores)
            GetFriendsHighscoresRequest(ZENVINIAManager.Instance.checkedCategory);
        else
            GetFriendsRankingsRequest();
    }
    
    public void GetGlobalHighscoresRequest(string category, int top, int? from = null)
    {
        Request request = ZENVINIARequests.GetGlobalHighscores(GetGlobalHighscoresSuccesful, category, top, from);
        request.type = Request.Type.GetGlobalHighscores;
        // The loading overlay is attached as the request's RequestSent callback rather than shown
        // here.
        request.RequestSent =
            () => ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Show("RetrievingGlobalHighscore", "RETRIEVING GLOBAL HIGHSCORES...");
        Client.Instance.requestQueue.Add(request);
    }

    public void GetGlobalRankingsRequest(int top, int? from = null, RankingType rankingType = RankingType.Overall)
    {
        // Overall leaves the period null, while Daily, Weekly and Monthly map to "day", "week" and
        // "month".
        string period = null;
        if (rankingType == RankingType.Daily)
            period = "day";
        else
            if (rankingType == RankingType.Weekly)
                period = "week";
            else
                if (rankingType == RankingType.Monthly)
                    period = "month";
        Request request = ZENVINIARequests.GetGlobalRankings(GetGlobalRankingsSuccesful, top, from, period);
        request.type = Request.Type.GetGlobalRankings;
        request.RequestSent =
            () => ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Show("RetrievingGlobalRanking", "RETRIEVING GLOBAL RANKINGS...");
        Client.Instance.requestQueue.Add(request);
    }
    
    public void GetFriendsHighscoresRequest(string category, bool getFriendsHighscoresInBackground = false)
    {
        // The background flag is captured in the lambda so the success handler knows whether to
        // touch the overlay and the list.
        Request request = ZENVINIARequests.GetFriendsHighscores((x, y) => GetFriendsHighscoresSuccesful(x, y, getFriendsHighscoresInBackground), category);
        // Background fetches show no loading overlay, and their success handler leaves the overlay
        // and the list alone.
        if (!getFriendsHighscoresInBackground)
            request.RequestSent =
            () => ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Show("RetrievingFriendsHighscore", "RETRIEVING FRIENDS HIGHSCORES");
        request.type = Request.Type.GetFriendsHighscores;
        Client.Instance.requestQueue.Add(request);
    }

    public void GetFriendsRankingsRequest()
    {
        Request request = ZENVINIARequests.GetFriendsRankings(GetFriendsRankingSuccesful);
        request.RequestSent =
            () => ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Show("RetrievingFriendsRanking", "RETRIEVING FRIENDS RANKINGS...");
        request.type = Request.Type.GetFriendsRankings;
        Client.Instance.requestQueue.Add(request);
    }

    public void GetGlobalHighscoresSuccesful(Ranking[] rankingsArray, Ranking userRanking, int totalRecordsCount, int? timeToReset, int? week)
    {
        // Hides the overlay from RequestSent, then records the player's rank if the reply includes
        // it.
        ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Hide();

        if (userRanking != null)
            PlayerProfile.positionInRanking = userRanking.realRank;

        rankingWindowView.ShowRankings(rankingsArray);
        
        Debug.Log("ZENVINIA Manager: Get Global Highscores Successful!");
    }
    
    public void GetFriendsHighscoresSuccesful(Ranking[] rankingsArray, Ranking userRanking, bool getFriendsHighscoresInBackground)
    {
        if (userRanking != null)
            PlayerProfile.positionInRanking = userRanking.realRank;

        // Copies the rows into a new list held in PlayerProfile, so the cache is updated for
        // background fetches too.
        PlayerProfile.currentFriendsHighscores = new List<Ranking>(rankingsArray);

	    foreach (Ranking currentRank in PlayerProfile.currentFriendsHighscores)
	    {
		    Sprite sprite = currentRank.sprite;
	    }

        Debug.Log("ZENVINIA Manager: Get Friends Highscores Successful!");

        if (getFriendsHighscoresInBackground)
            return;
        ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Hide();
        rankingWindowView.ShowRankings(rankingsArray);
    }
    
    public void GetGlobalRankingsSuccesful(Ranking[] rankingsArray, Ranking userRanking, int? secondsToEnd)
    {
        Debug.Log("ZENVINIA Manager: Get Global RAnkings Successful!");

        // Each success handler hides the overlay before drawing, matching the overlay its request
        // showed.
        ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Hide();

        if (userRanking != null)
            PlayerProfile.positionInRanking = userRanking.realRank;

        rankingWindowView.ShowRankings(rankingsArray);
    }

    public void GetFriendsRankingSuccesful(Ranking[] rankingsArray, Ranking userRanking)
    {
        ZENVINIASingleton<ScreenControl>.Instance.loadingWindowControl.Hide();

        if (userRanking != null)
            PlayerProfile.positionInRanking = userRanking.realRank;

        rankingWindowView.ShowRankings(rankingsArray);
    }
}
}
