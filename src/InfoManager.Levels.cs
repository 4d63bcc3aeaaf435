/*
 * Holds the level-progress half of a lazily created singleton component. It keeps a registry of
 * levels, keyed both by name and by sequential index, along with the score and star rules, level
 * and episode unlocking, and a few recursive transform helpers. Levels are registered in order
 * through AddScore and AddBalls, then read and rewritten by index or name. Each record is a
 * struct, so every change is copied out, edited and stored back. SetTopStarScore is the main write
 * path: it rates a finished level, unlocks the next one, may unlock an episode and then saves.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class InfoManager : MonoBehaviour
{
    /// <summary>
    /// Depth-first search for a Transform by exact name. With no root it scans loaded GameObjects
    /// and returns only a top-level one; FindObjectsOfType skips inactive objects, so an inactive
    /// root is not found. With a root, children are checked in order, each child's name before its
    /// subtree, so a match deep under child 0 is returned before child 1 is looked at. Returns null
    /// when nothing matches.
    /// </summary>
    public Transform GetRootTransform(string name, Transform root = null)
	{
		if (root == null) {
			foreach (object o in Object.FindObjectsOfType(typeof(GameObject))) {
				GameObject go = (GameObject)o;
				if (go.transform.parent == null && go.name == name) {
					return go.transform;
				}
			}
		} else {
			Transform found = null;
			for (int i = 0; i < root.childCount; i++) {
				if (root.GetChild(i).name == name) {
					return root.GetChild(i);
				}
				found = GetRootTransform( name, root.GetChild(i) );
				if (found != null) return found;
			}
		}
		return null;
	}

	public void SetCurrentEpisode(int no) {
		m_CurrentEpisode = no;
	}
	
	/// <summary>
	/// Applies the layer to the whole subtree, children before the node itself.
	/// </summary>
	public void SetLayer(Transform what, int layer) {
		for (int i = 0; i < what.childCount; i++) {
			SetLayer(what.GetChild(i), layer);
		}
		what.gameObject.layer = layer;
	}

	/// <summary>
	/// Turns the whole subtree on or off through the legacy active flag; a null transform is
	/// ignored.
	/// </summary>
	public void SetVisibility( Transform what, bool state ) {
		if (what == null) return;
		for (int i = 0; i < what.childCount; i++) {
			SetVisibility(what.GetChild(i), state);
		}
		what.gameObject.active = state;
	}
	
	/// <summary>
	/// Sets "_TintColor" on every renderer in the subtree. Reading renderer.material gives each
	/// renderer its own material instance, so objects sharing the original material keep their
	/// colour.
	/// </summary>
	public void SetTintColor( Transform what, Vector4 color ) {
		if (what == null) return;
		for (int i = 0; i < what.childCount; i++) {
			SetTintColor(what.GetChild(i), color);
		}
		if (what.renderer != null) {
			what.renderer.material.SetColor("_TintColor", color);
		}
	}
	
	public void SetRendererVisibility(Transform what, bool state) {
		for (int i = 0; i < what.childCount; i++) {
			SetRendererVisibility(what.GetChild(i), state);
		}
		if (what.renderer != null) {
			what.renderer.enabled = state;
		}
	}

	void AddScore(string name) {
	}
	/// <summary>
	/// Registers a level under a unique name with the next sequential index, so m_HashList maps 0,
	/// 1, 2, ... back to names in registration order. A duplicate name is logged and ignored. The
	/// name is remembered for a following AddBalls call.
	/// </summary>
	void AddScore(string _name, ScoreT _score) {

		if (m_ScoreList.ContainsKey(_name)) {
			Debug.Log ("Level[" + _name + "] already exist! Can not duplicate!)");
			return ;
		}
		_score.m_Index = m_ScoreIndex;
		
		m_ScoreList [_name] = _score;
		m_HashList [m_ScoreIndex] = _name;
		m_lastAddName = _name;
		m_ScoreIndex++;
	}
	/// <summary>
	/// Replaces the ball list of the most recently registered level, keeping the given order, so it
	/// must come straight after its AddScore. E.g. after AddScore("level_4_6", new ScoreT(2, 4))
	/// the four Normal balls become Impact, Impact, Normal, Impact.
	/// </summary>
	void AddBalls(params BallType[] balls) {
		if (m_lastAddName != null && m_ScoreList.ContainsKey(m_lastAddName)) {
			// add balls
			List<BallType> lBalls = new List<BallType>();
			for(int i =0; i < balls.Length; i++) {
				lBalls.Add(balls[i]);
			}
			ScoreT scoreT = m_ScoreList[m_lastAddName];
			scoreT.m_Balls = lBalls;
			m_ScoreList[m_lastAddName] = scoreT;
		}
	}


	public bool WouldLevelImplode() {
		return true;
	}
	public void SetPreviousLevelIndex(int index) {
		m_PreviousLevelIndex = index;
	}
	public int GetPreviousLevelIndex() {
		return m_PreviousLevelIndex;
	}
	/// <summary>
	/// Level captions are consecutive text keys starting at LEVELN_NAME_0, so index 3 reads
	/// LEVELN_NAME_0 + 3; the index is not checked against the level count.
	/// </summary>
	public string GetLevelCaption(int index) {
		if (m_HashList == null) Init();
		return TextsFile.GetText( (StringConst.STR_KEY)( (int)StringConst.STR_KEY.LEVELN_NAME_0 + index ) );
	}
	
	/// <summary>
	/// Returns -1 for an unregistered name, such as a scene that is not a level.
	/// </summary>
	public int GetLevelIndex(string name) {
		if (m_ScoreList == null) Init();
		if (!m_ScoreList.ContainsKey(name)) {
			return -1;
		}
		return m_ScoreList[name].m_Index;
	}
	
	/// <summary>
	/// An unknown index falls back to the first registered level's name.
	/// </summary>
	public string GetLevelName(int index) {
		if (m_HashList == null) Init();
		if (m_HashList.ContainsKey(index)) {
			return m_HashList[index];
		} else {
			return m_HashList[0];
		}
	}
	
	public int GetLevelsCount() {
		// Needs Init to have run; unlike the neighbouring getters it does not call Init itself.
		return m_HashList.Count;
	}
	
	/// <summary>
	/// Creates the holder GameObject and component on first use; Init is not called here.
	/// </summary>
	public static InfoManager GetInstance() {
		if (m_Singleton == null) {
			m_GameObject = new GameObject("#InfoManager");
			m_Singleton = m_GameObject.AddComponent<InfoManager>();
		}
		return m_Singleton;
	}
	
	// BEWARE!!! it is not really "unlocked" flag.. but IS the level availible and can be played..
	public bool IsUnlocked(int id) {
		// A level counts as playable only when it is registered, has a non-zero three-star ball
		// count and carries the unlocked flag.
		if (m_ScoreList == null) Init();
		if (!m_HashList.ContainsKey(id)) {
			return false;
		}
		string levelName = GetLevelName(id);
		if (levelName == null) {
			return false;
		}

		InfoManager.ScoreT scoreT = m_ScoreList[levelName];
		if (scoreT.m_3StarsBalls == 0) { 
			return false;
		}
		
		return m_ScoreList[levelName].m_IsUnlocked;
	}
	public bool Unlock(int id) {
		return Unlock( GetLevelName(id) );
	}
	/// <summary>
	/// Returns true only when the flag actually changes; false for null or an already unlocked
	/// level.
	/// </summary>
	public bool Unlock(string levelName) {
		if (levelName == null) {
			return false;
		}
		ScoreT scoreT;
		m_ScoreList.TryGetValue(levelName, out scoreT);
		if (scoreT.m_IsUnlocked) return false;
		scoreT.m_IsUnlocked = true;
		m_ScoreList[levelName] = scoreT;
		return true;
	}
	public int GetTopStarScore(int id) {
		if (m_ScoreList == null) Init();
		string levelName = GetLevelName(id);
		if (levelName == null) {
			return 0;
		}
		return m_ScoreList[levelName].m_TopStarScore;
	}
	
	
	/// <summary>
	/// Walks levels from index 0 while they are unlocked. At the first locked level it returns that
	/// index minus 2, e.g. levels 0–2 unlocked and 3 locked gives 1, and level 0 locked gives -2.
	/// When every level is unlocked it returns the level count.
	/// </summary>
	public int GetHighestPlayedLevelId() {
		int id = 0;
		string name;
		ScoreT record;
		while (id < m_HashList.Count) {
			name = m_HashList[ id ];
			record = m_ScoreList[ name ];
			if (record.m_IsUnlocked) {
				id++;
			} else {
				return id - 2;
			}
		}
		return id;
	}

	/// <summary>
	/// levelId is one-based here: level 1 reads the caption at index 0, and a caption equal to
	/// UNDER_CONSTR shows a popup and blocks loading.
	/// </summary>
	public bool IsPossibleToLoad(int levelId) {
		
		if (GetLevelCaption( levelId - 1) == UNDER_CONSTR) {
			PopupManager.GetInstance().CreateOkPopup(StringConst.STR_KEY.UNDER_CONSTRUCTION, string.Empty, 0);
			return false;
		}

		return true; // all is OK..
	}
	
	public bool AddAchievementValue( Achievments.bigEvent achie, float _value, bool _overideOnlyIfMore = false)
	{
		return m_Achievements.AddPoints(achie, _value, _overideOnlyIfMore);
	}
	public Achievments GetAchievmentsManager() {
		return m_Achievements;
	}
	/// <summary>
	/// Creates the score table as a child of this object on first request and initialises it once.
	/// </summary>
	public ScoreTable GetScoreTable() {
		if (m_ScoreTable == null) {
			m_ScoreTable = new GameObject("#ScoreTable").AddComponent<ScoreTable>();
			m_ScoreTable.transform.parent = this.gameObject.transform;
			m_ScoreTable.Init();
		}
		return m_ScoreTable;
	}

	/// <summary>
	/// Runs once, guarded by m_UsedHints. The loop's pre-increment adds one false flag for each
	/// integer from (int)THREE_STARS up to 6.
	/// </summary>
	public void InitRandomHints() {
		if (m_UsedHints != null) {
			return ;
		}
		m_UsedHints = new List<StringConst.STR_KEY>();
		m_LastTenHints = new List<StringConst.STR_KEY>();
		m_UsedAllFromCategorie = new List<bool>();
		for(int i = (int)RewardAnimation.hintState.THREE_STARS - 1; ++i < 7 ;) {
			m_UsedAllFromCategorie.Add(false);
		}
	}
	public void SetLevelInitTimeStamp() {
		m_LevelInitTimeStamp = Time.time;
	}
	/// <summary>
	/// Captions are looked up by the enum's integer value, so m_ButtonTypeCaption must stay in
	/// ButtonType order. The from_location is the current scene's level index, -1 when it is not a
	/// registered level.
	/// </summary>
	public void ButtonPressed( InfoManager.ButtonType which ) {
		AnalyticsInterface.LogAnalyticsEventWithContext("navigation_action", 
		                                     ("button_pressed," + m_ButtonTypeCaption[(int)which] + 
		                                     ",from_location," + GetInstance().GetLevelIndex( Application.loadedLevelName ) + 
		                                     ",to_location,,target_url,"));
	}

	/// <summary>
	/// The old current flag moves into the previous flag before the new value is stored.
	/// </summary>
	public void SetCurrentLevelRestarted( bool isRestart ) {
		m_IsPreviousLevelRestarted = m_IsThisLevelRestarted;
		m_IsThisLevelRestarted = isRestart;
	}
	public void SetCurrentLevelFailed( bool failed ) {
		m_IsPreviousLevelLost = failed;		
	}
	public void RestoreTransactions() {
		AnalyticsInterface.AndroidRecoverPastTransactions();
	}
	/// <summary>
	/// Rates a finished level and stores progress. Top stars and high score only ever rise. The
	/// next level is then unlocked, episodes are rechecked only when stars improved, m_PlayerExp is
	/// bumped so Save writes full level data, and the computed maximum is returned.
	/// </summary>
	public int SetTopStarScore(string _levelName, int _scoore, int _aliens)
	{
		ScoreT scoreT;
		m_ScoreList.TryGetValue(_levelName, out scoreT);
		// Maximum is the alien value, plus BALLS_COST for each ball beyond the three-star count,
		// plus 15000, raised to the actual score if that is higher. E.g. a ScoreT(2, 4) level with
		// four balls adds 2 × BALLS_COST.
		int maxScore = (_aliens * ScoreManager.ALIEN_COST) + ((GetBallCount(_levelName, 1) - scoreT.m_3StarsBalls) * ScoreManager.BALLS_COST ) + 15000;
		if (_scoore > maxScore) maxScore = _scoore;
		int stars = GetEarnedStars( _scoore, maxScore, _aliens);
		
		bool newStars = false;
		bool threeStars = false;
		if (scoreT.m_TopStarScore < stars) {
			scoreT.m_TopStarScore = stars;
			newStars = true;
			if (stars >= 3) {
				threeStars = true; // we have new achie
			}
		}
		if (scoreT.m_HighScoore == 0 && !m_IsThisLevelRestarted) { // zero hightscore at level means that this is the firescore.. not that pre one restarted
			m_Achievements.AddPoints(Achievments.bigEvent.ORACLE, 1);
		}
		if (scoreT.m_HighScoore < _scoore) {
			// OldHiScore gets the previous best (0 when it was just beaten) and the signed
			// difference from it.
			ScoreManager.GetInstance().OldHiScore(0, _scoore - scoreT.m_HighScoore);
			scoreT.m_HighScoore = _scoore;
		} else {
			ScoreManager.GetInstance().OldHiScore(scoreT.m_HighScoore, _scoore - scoreT.m_HighScoore);
		}
		m_ScoreList[_levelName] = scoreT;
		m_LastScoredLevel = m_ScoreList[_levelName].m_Index;
		m_Achievements.CheckLevelsProgress(m_CurrentEpisode);
		int nextLevelId = GetLevelIndex(_levelName) + 1;
		if (nextLevelId < GetLevelsCount()) {
			Unlock(nextLevelId);
		}
		
		if (newStars && CheckIfUnlockEpisode(QickCountAllStar(), -1f) > 0) { // final check for episode unlock..
			ScoreManager.GetInstance().ShowNewEpisodePopupAfterAnimationDone();
		}
		if (threeStars) { // 3 stars reached
			m_Achievements.CheckForPerfectOneAch(m_CurrentEpisode);
		}
		m_PlayerExp ++;
		Save();
		
		return maxScore;
	}
	/// <summary>
	/// Thresholds: 3 stars at 99 % of maxScore, 2 stars at the alien value plus 10000, 1 star at
	/// the alien value. With no aliens and maxScore 15000 that means 3 stars from 14850, 2 from
	/// 10000, and 1 for any score of 0 or more.
	/// </summary>
	public int GetEarnedStars(int _score, int _maxScore, int _aliens) {
		if (_score >= _maxScore * 0.99f) {
			return 3;
		}
		if (_score >=  ((_aliens * ScoreManager.ALIEN_COST) + 5000 + 5000) ) {
			return 2;
		}
		if (_score >= (_aliens * ScoreManager.ALIEN_COST) ) {
			return 1;
		}
		return 0;
	}
	public int GetHighScore(string _levelName) {
		if (m_ScoreList.ContainsKey(_levelName)) {
			return m_ScoreList[_levelName].m_HighScoore;
		}
		return 0;
	}
	public ScoreT GetSTRecord(int id) {
		return m_ScoreList[ m_HashList[ id ] ];
	}
	/// <summary>
	/// Sums each level's top stars, capped at 3, over indices 0 to Count-1 through m_HashList. This
	/// relies on the contiguous indices AddScore assigns.
	/// </summary>
	public int QickCountAllStar() {
		int stars = 0;
		int value = 0;
		for (int i = 0; i < m_ScoreList.Count; i++) {
			value = m_ScoreList[ m_HashList[i] ].m_TopStarScore;
			stars += (value <= 3 ? value : 3);
		}
		return stars;
	}
	public void AddPlayerExp(float _add) {
		m_PlayerExp += _add;
	}
}

public partial class InfoManager
{

	const string UNDER_CONSTR = "UNDER\nCONSTR.";
}
