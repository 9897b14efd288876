using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;

public class MapLevel : MonoBehaviour
{
	/// <summary>
	/// Reference to the script that handles level info UI.
	/// </summary>
	public UIMapLevelView MapLevelView;

	public RectTransform FbFriendsParent;

	public UIMapFbFriend MapFbFriendPrefab;
    public GameObject CurrentLevelParticles;

    /// <summary>
    /// Indicates the level number for this level.
    public int Level;

    /// <summary>
    /// Environment in which player will be running.
    public MapEnvironments Environment;

	/// <summary>
	/// The track's difficulty.
	/// </summary>
	public MapDifficulty TrackDifficulty;

    /// <summary>
    /// The minimum level of difficulty.
    public int MinLevelDificulty;
    /// <summary>
    /// The maximum level of difficulty.
    public int MaxLevelDificulty;

    /// <summary>
    /// The main target score for complete track.
    public int TargetScore;

    /// <summary>
    /// List of sub missions for any level
    public LevelTask[] Missions;

    /// <summary>
    /// The spline path associated with this track.
    public SplinePath Path;

    /// <summary>
    /// Max player speed for current level
    public float MaxLevelSpeed = 15;

    /// <summary>
    /// Amount of time required to walk the track path at maxspeed
    public float PathTime = 1f;

    /// <summary>
    /// Indicates if the correct prev level complete the current level is active.
    /// </summary>
    protected bool LevelActive = false;

    public GameObject ui;

    /// <summary>
    /// Tracks spawned friend markers so CleanFbFriends can destroy them.
    /// </summary>
    protected List<UIMapFbFriend> FBFriends = new List<UIMapFbFriend>();

    protected virtual void Start()
    {        
        ActiveSeasonUI();
    }

    private void OnDrawGizmos()
    {
        // Path must be assigned, or drawing gizmos in the editor throws.
        Path.DrawGizmos();
    }

    /// <summary>
    /// Let us know is a level is moveable to with player
    /// </summary>
    /// <returns>level state</returns>
    public bool isLevelActive(){
		return LevelActive;
	}

	public void AddFbFriend (string fbID)
	{
		UIMapFbFriend friend = Instantiate(MapFbFriendPrefab);
		// Passing false keeps the prefab's local layout instead of its world position under the UI
		// parent.
		friend.transform.SetParent(FbFriendsParent, false);
		friend.SetData(fbID);
		FBFriends.Add(friend);
	}

	public void CleanFbFriends ()
	{
		foreach (var item in FBFriends)
		{
			Destroy(item.gameObject);
		}
		// A new list replaces the old one, because the old list is being iterated above and cannot
		// be cleared during the loop.
		FBFriends = new List<UIMapFbFriend>();
	}

    protected virtual void ActiveSeasonUI()
    {
        if (MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar == (int) TrackSeasonSubItem.Hallowen)
        {
            // Includes inactive children so hidden season decorations can be found and switched
            // on.
            SeasonUI[] items = transform.GetComponentsInChildren<SeasonUI>(true);
            foreach (SeasonUI item in items)
            {
                if (item.Type == SeasonUIType.Hallowen)
                {
                    item.gameObject.SetActive(true);
                }
            }

        }
        else if (MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar == (int) TrackSeasonSubItem.Valentine)
        {
            SeasonUI[] items = transform.GetComponentsInChildren<SeasonUI>(true);
            foreach (SeasonUI item in items)
            {
                if (item.Type == SeasonUIType.Valentine)
                {
                    item.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Set the data to the prefab.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="stars">Stars earned on level.</param>
    /// <param name="active">If set to <c>true</c> active.</param>
    public void SetData(int level, int stars, bool active)
	{
		Level = level;
		MapLevelView.LevelLabel.text = level.ToString();
        
        // Stars of -1 mark the active unplayed level; level 30 is always highlighted when active,
        // whatever its stars.
        if ((stars == -1 && active) || (level == 30 && active))
		{
            MapLevelView.Background.sprite = Resources.Load<Sprite>("Map/LevelActive");
		    CurrentLevelParticles.SetActive(true);
		}
		else
		{
            MapLevelView.Background.sprite = Resources.Load<Sprite>("Map/LevelInactive");
		    CurrentLevelParticles.SetActive(false);
        }
		MapLevelView.SetStars(stars);

		LevelActive = active;

		// Friend markers are removed after a logout so stale friends are not shown.
		if (!FB.IsLoggedIn && FBFriends.Count > 0)
		{
			CleanFbFriends();
		}
	}

    /// <summary>
    /// Public method to move a character along the spline.
    /// </summary>
    public void PlayPath(Transform PlayerLocation, System.Action PathEndCB)
    {
        StartCoroutine(PlayPathRoutine(PlayerLocation, PathEndCB));
    }

    /// <summary>
    /// Player transform to assign positions
    /// </summary>
    protected IEnumerator PlayPathRoutine(Transform PlayerLocation, System.Action PathEndCB)
    {
        float t = 0;
        // Each segment gets an equal share of PathTime; with PathTime 1 and 4 segments, each takes
        // 0.25 s.
        float segmentTime = this.PathTime / Path.SegmentCount;

        for (int i = 0; i < Path.SegmentCount; ++i)
        {
            t = 0;
            while (t < 1f)
            {
                // t can pass 1 on the last frame, so the point evaluated may sit slightly beyond
                // the segment end.
                t += Time.deltaTime / segmentTime;
                // Points are evaluated in path space and turned into world positions through
                // WorldReference.
                PlayerLocation.position = Path.WorldReference.TransformPoint(Path.EvaluatePoint(i + t));
                yield return 0;
            }
        }

        // The callback is optional and runs only after every segment has been walked.
        if (PathEndCB != null)
            PathEndCB();
    }

    /// <summary>
    /// Open the levelSelector windw comonent
    /// </summary>
    public void OnLevelClick()
    {
		// Clicks on inactive levels do nothing.
		if (LevelActive) 
		{
			MonoSingleton<MapManager>.Instance.OpenLevelSelectorView (this);
		}
    }
}
