/*
 * Wraps Unity's Social API in a component that GetInstance creates on first use, on a new
 * GameObject named "SocialGame". Awake starts authentication and gives leaderboard_lista a fixed
 * id. On success, the callback sets isLoggedIn and loads the achievements already reported,
 * logging each one. Reporting progress or scores and showing the achievements or leaderboard UI
 * each check Social.localUser.authenticated first, so calls made before login are dropped.
 * scoresBoard loads the scores for a leaderboard id and logs them as text.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;


//-------------------------------Social Game
public class SocialGame : SocialNet
{
	/// <summary>
	/// Only GetInstance sets this, and Awake does not, so a SocialGame added any other way is not
	/// stored and GetInstance would create a second one.
	/// </summary>
	private static SocialGame _instance;
    private double ach1;
    private double ach2;
    private double ach3;
    private double ach4;
	public bool isLoggedIn;

	protected int withButtonSocial;
	protected int heightButtonSocial;

	protected ILeaderboard leaderboard_lista;

	protected ILeaderboard leaderboard_valmedor;


	public static SocialGame GetInstance()
	{
		if(_instance == null)
		{
			_instance = new GameObject("SocialGame").AddComponent<SocialGame>();
		}
		
		return _instance;
	}
	
    private void Awake()
    {
		withButtonSocial = 100;
		heightButtonSocial = 50;
		// Stays false until the authentication callback reports success, and nothing sets it back
		// to false afterwards.
		isLoggedIn = false;

        //-------Logueo de la red social
		Social.localUser.Authenticate(HandleAuthenticated);
		leaderboard_lista = Social.CreateLeaderboard();

        //---- declaracion del leaderboard con el id
        leaderboard_lista.id = "Test_score";

        ProcessGameCenterAuthentication(true);
    }
	

	private void Start()
	{
	}
	
	private void Update()
	{

	}

    /*----------------Inicio de sesion en la red social-------------*/

    private void HandleAuthenticated(bool success)
    {
        if (success)
        {
            isLoggedIn = success;
            Social.LoadAchievements(HandleAchievementsLoaded);
        }
    }

    private void HandleAchievementsLoaded(IAchievement[] achievements)
    {
        //Provides an array with the achievements already reported.
        foreach (IAchievement achievement in achievements)
        {
                Debug.Log("*   achievement = " + achievement);
        }
    }

   

    #region ACHIEVEMENTS

    public void ReportProgress(string achievementId, double progress)
    {

        // Checks the platform's live authentication state rather than isLoggedIn.
        if (Social.localUser.authenticated)
        {
            Social.ReportProgress(achievementId, progress, HandleProgressReported);
        }
    }

    private void HandleProgressReported(bool success)
    {
        Debug.Log("*** HandleProgressReported: success = " + success);
    }

    public void ProcessGameCenterAuthentication(bool success)
    {
    }

    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    #endregion

	#region LEADERBOARD


	public void ReportScoreLeaderboard(string leaderboardId, long score)
    {

        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardId, HandleScoreReported);
        }
        
	}

    public void HandleScoreReported(bool success)
    {
    }

    public void ShowLeaderboard()
	{
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
	}


    protected void scoresBoard(string current_Leaderbord)
    {
        // The callback runs when the scores arrive, so scoresBoard returns before anything is
        // logged.
        Social.LoadScores(current_Leaderbord, delegate (IScore[] scores)
        {
            //----validamos si se cargaron los datos
            if (scores.Length > 0)
            {
                Debug.Log("Tienes :: " + scores.Length + " scores");
                string l_scores = "Leaderboard:\n";
                foreach (IScore score in scores)
                {
                    // Each score adds one line: a tab, then the user id, formatted value and date,
                    // separated by spaces.
                    l_scores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                }
                Debug.Log(l_scores);
            }
            else
            {
                Debug.Log(" No hay scores ");
            }
        });
    }
    #endregion

    private int buttonWidth = 120;
	private int buttonHeight = 50;
	private int buttonGap = 10;	

    long score1 = 1000;
    long score2 = 200;
    long score3 = 300;



}
