/*
 * Builds a scrolling score table of 90 tracks on a foreground prefab and lets the player drag it
 * vertically. ShowThem hides the level-selection menu, switches touch handling to SCORETABLE, and
 * builds the foreground and rows only while m_Foreground is null. TouchBegin, TouchMove and
 * TouchEnd share the drag fields to move m_MainButtonLayer within the limits InitItems computed.
 * The close button returns touch to LEVEL_SELECTION and destroys the foreground, after which
 * Unity's null check lets a later ShowThem rebuild it.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class ScoreTable : MonoBehaviour {
	
	// ---------------------------------
	
	public void Init(){
		Debug.Log("Init Score Table at: "+Time.time);
	}
	
	// ---------------------------------
	
	//for screen resize
	private float[] m_ScreenShiftArray = new float[4];
	
	GameObject m_Foreground;
	
	Camera m_OrhtoCam;
	
	GameObject m_MainButtonLayer;
	
	/// <summary>
	/// Scroll limits for the layer's y: TopY is the starting y and the lower limit, and BottomY
	/// ends above it by the content height less 6.5 (see InitItems).
	/// </summary>
	float m_ButtonLayerTopY;
	float m_ButtonLayerBottomY;
	
	/// <summary>
	/// Last touch y in screen pixels; -1 marks a touch that began on a named object, and TouchMove
	/// scrolls only while this is above 0.
	/// </summary>
	float m_MoveBeginPosInScreen_y;
	float m_MoveBeginPosInWorld_y;
	bool m_ScreenShiftIsEnd = false;
	
	/// <summary>
	/// Extra travel allowed past either limit; at 0, moves clamp exactly at the limits.
	/// </summary>
	float m_ButtonLayerMaxOversize = 0f;
	
	float m_TouchOverTime = 0f;
	float m_MoveInertia;
	
	public void ShowThem(){
		Debug.Log("Show The Score Table at: "+Time.time);
		
		LevelSelectionManager.GetInstance().HideMenu(true);
		TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.SCORETABLE);
		
		if(m_Foreground == null){
			InitForeground();
			InitItems();
		}
	}
	
	void InitForeground(){
		
		m_Foreground = GameObject.Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/_GUI_SHOP/AchForeground", typeof(GameObject)))as GameObject;
		m_Foreground.transform.parent = GameObject.Find("#InfoManager").transform;
		m_Foreground.name = "AchMenu";
		
		m_OrhtoCam = InfoManager.GetInstance().GetOrthoCam();
		
		var item = m_Foreground.transform.FindChild("top").gameObject;
		Vector3 _pos = m_OrhtoCam.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth()*0.5f, InfoManager.GetInstance().GetScreenHeight(), 0f));
		item.transform.position = _pos;
		
		item = m_Foreground.transform.FindChild("top").transform.FindChild("gui_bar_coins").gameObject;
		Vector3 _ex = item.renderer.bounds.extents * 2f;
		_pos = m_OrhtoCam.ScreenToWorldPoint(new Vector3(0f, InfoManager.GetInstance().GetScreenHeight(), 0f));
		// Places the coin bar with its corner 0.55 of its size in from the top-left, then hides
		// it.
		_pos.x += _ex.x* 0.55f;
		_pos.y -= _ex.y * 0.55f;
		item.transform.position = _pos;	
		item.active = false;
		
		item = m_Foreground.transform.FindChild("down").gameObject;
		_pos = m_OrhtoCam.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth()*0.5f, 0f, 0f));
		Bounds _bgBounds = m_Foreground.transform.FindChild("down").transform.FindChild("gui_panel_bottom").renderer.bounds;
		_ex = _bgBounds.extents*2f;
		// Lowered by a quarter of the bottom panel's height.
		_pos.y -= _ex.y * 0.25f;
		item.transform.position = _pos;
		
		item = m_Foreground.transform.FindChild("down").transform.FindChild("close_ach").gameObject;
		// Renamed so that TouchEnd's "close_scoreTable" case matches hits on it.
		item.name = "close_scoreTable";
		item.transform.localScale = Vector3.one * 1.45f;
		// Top-left corner: adding its extents keeps it fully inside the left and top edges.
		item.transform.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.up * Screen.height) + 
			Vector3.right * item.renderer.bounds.extents.x + Vector3.down * item.renderer.bounds.extents.y;
		
		var epBar = m_Foreground.transform.FindChild("top").transform.FindChild("gui_bar_episodename").transform;
		var _lsEpi = GameObject.Find("#LevelSelection").transform.FindChild("gui_bar_episodename(Clone)").transform;
		_pos = _lsEpi.transform.position;
		_pos.z = -1.5f;
		// Copies the level-selection episode bar position, brought to z -1.5 and capped at y 4.23.
		_pos.y = _pos.y > 4.23f ? 4.23f : _pos.y;
		epBar.position = _pos;
		epBar.localScale = Vector3.one * 1.548f;
		
		var epWord = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.ACHIEVEMENTS),
			TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
		epWord.transform.parent = m_Foreground.transform.FindChild("top").transform.FindChild("gui_bar_episodename").transform;
		epWord.transform.localPosition = new Vector3(-0.01f, 0.017f, 0.01f);
		epWord.transform.localScale = Vector3.one * 0.19f;
		
		
	}
	
	void InitItems()
	{
		// The dim-screen child is reused as the scrolling layer that holds every row.
		m_MainButtonLayer = m_Foreground.transform.FindChild("_DimmScreen").gameObject;
		m_MainButtonLayer.active = true;
		m_MainButtonLayer.transform.localScale = new Vector3(10,30,10);
		Vector3 _pos, _ex;
		_pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth()*0.5f, InfoManager.GetInstance().GetScreenHeight(), 0f));
		_ex = m_MainButtonLayer.renderer.bounds.extents * 2f;
		// Moving down half its height puts the layer's top edge at the screen top.
		_pos.y -= _ex.y * .5f;// half
		_pos.z = 0f; 
		m_MainButtonLayer.transform.position = _pos;
		
		// Both limits start at the initial y; BottomY is raised after the rows are laid out.
		m_ButtonLayerTopY = _pos.y;
		m_ButtonLayerBottomY = _pos.y;
		
		m_TouchOverTime = 0f;
		
		// Rows start 0.1 in front of the layer and 1.5 below its top edge.
		_pos.z -= 0.1f;
		_pos.y += (_ex.y *.5f - 1.5f);// to top
		
		float _topPosY = _pos.y;
		
		string _tempName;
		InfoManager.ScoreT _tempRd;
		int _tempScore;
		int _tempStars;
		
		// There are 90 tracks, and text keys are taken in order from LEVELN_NAME_0. Rows advance
		// 0.35 each, with an extra 0.2 after every fifth row and 0.5 after every fifteenth.
		for(var _i = 0; _i < 90; _i++)
		{
			_tempName = TextsFile.GetText(StringConst.STR_KEY.LEVELN_NAME_0+_i);
			_tempRd = InfoManager.GetInstance().GetSTRecord(_i);
			_tempScore = _tempRd.m_HighScoore;
			_tempStars = _tempRd.m_TopStarScore;
			
			_pos = InitRow(_i+1, _tempName, _tempScore, _tempStars, _pos);
			
			if((_i+1)%15==0)
				_pos.y -= 0.5f;
			else if((_i+1)%5==0)
				_pos.y -= 0.2f;
		}
		 
		// Total row height, which is negative: 90 × 0.35 = 31.5, plus 6 × 0.5 at rows 15 to 90 and
		// 12 × 0.2 at the other fifth rows, gives -36.9, so BottomY becomes start + 36.9 - 6.5 =
		// start + 30.4.
		_topPosY = _pos.y - _topPosY;
		m_ButtonLayerBottomY -= (_topPosY + 6.5f);
	}
	
	Vector3 InitRow(int _i, string _name, int _score, int _stars, Vector3 _topPos)
	{
		// Vector3 is a struct, so setting _pos.x per column leaves _topPos untouched; the return
		// value changes only in y.
		Vector3 _pos = _topPos;
		Vector3 _ex;
		
		var _num = TextManager.GetInstance().GetWord(string.Empty +_i+ ".",
			TextManager.TextSkin.F_Normal, TextManager.Align.ARight);
		
		_num.transform.localScale = Vector3.one * 1.4f;
		_num.transform.parent = m_MainButtonLayer.transform;
		// Columns sit at fixed screen-width fractions: number right-aligned at 15%, name
		// left-aligned at 20%, score right-aligned at 80%, stars at 85%.
		_ex = m_OrhtoCam.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * 0.15f, 0f, 0f));
		_pos.x = _ex.x;
		_num.transform.position = _pos;
		
		var _nme = TextManager.GetInstance().GetWord(_name,
			TextManager.TextSkin.F_White, TextManager.Align.ALeft);
		
		_nme.transform.localScale = Vector3.one * 1.4f;
		_nme.transform.parent = m_MainButtonLayer.transform;
		_ex = m_OrhtoCam.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * 0.2f, 0f, 0f));
		_pos.x = _ex.x;
		
		_nme.transform.position = _pos;
		
		var _gold = TextManager.GetInstance().GetWord(string.Empty + _score,
			TextManager.TextSkin.F_Normal, TextManager.Align.ARight);
		
		_gold.transform.localScale = Vector3.one * 1.4f;
		_gold.transform.parent = m_MainButtonLayer.transform;
		_ex = m_OrhtoCam.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * 0.8f, 0f, 0f));
		_pos.x = _ex.x;
		_gold.transform.position = _pos;
		
		var _starString = string.Empty;
		
		// A star count of 0 or less gives an empty string and no star word.
		for(var _j = 0; _j < _stars; _j++)
		{
			_starString += "*";
		}
		
		if(_starString.Length > 0){
			var _goldstar = TextManager.GetInstance().GetWord(_starString,
				TextManager.TextSkin.F_Normal, TextManager.Align.ALeft);
			_goldstar.transform.localScale = Vector3.one * 1.4f;
			_goldstar.transform.parent = m_MainButtonLayer.transform;
			_ex = m_OrhtoCam.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * 0.85f,0f, 0f));
			_pos.x = _ex.x;
			_goldstar.transform.position = _pos;
		}
		
		//next row
		_topPos.y -= 0.35f;
		
		return _topPos;
	}
	
	// ---------------------------------
	
	public void TouchBegin(string _rayName, Vector2 _pos){
		// A null ray name means the touch hit no named object, which starts a drag; clearing the
		// history makes inertia reflect only this drag.
		if(_rayName == null){
			m_MoveBeginPosInScreen_y = _pos.y;
			m_MoveBeginPosInWorld_y = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(_pos.x, _pos.y, 0f)).y;
			m_TouchOverTime = Time.time;
			
			m_ScreenShiftIsEnd = false;
			
			for(var _i = 0; _i < m_ScreenShiftArray.Length; _i++){
				m_ScreenShiftArray[_i] =0;
			}
		}else{
			// Blocks scrolling until the next empty-space touch; a touch at screen y 0 also fails
			// TouchMove's > 0 check.
			m_MoveBeginPosInScreen_y = -1;
		}
	}
	
	public	void TouchMove(string _rayName, Vector2 _pos){
		if(m_MoveBeginPosInScreen_y > 0){
			m_TouchOverTime = Time.time;
			
			Vector3 _pos2 = m_MainButtonLayer.transform.position;
			
			float _pos2_y = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(_pos.x, _pos.y, 0f)).y;
			// World-space finger movement since the last event; subtracting it from the layer y
			// makes the layer follow the finger.
			float _shift = m_MoveBeginPosInWorld_y-_pos2_y;
			m_MoveBeginPosInWorld_y = _pos2_y;
			
			m_MoveBeginPosInScreen_y = _pos.y;
			
			var _power = 1f;
			// Beyond either limit, a move counts only 30%.
			if(_pos2.y > m_ButtonLayerBottomY || _pos2.y < m_ButtonLayerTopY){
				_power *= .3f;
			}
			
			_pos2.y -= _shift * _power;
			
			var tot_inertia = 0f;
			
			// The total counts the new delta and the three before it, and is divided by 4.
			for(var _i = m_ScreenShiftArray.Length - 1; _i>0; _i--){
				tot_inertia += m_ScreenShiftArray[_i-1];
				m_ScreenShiftArray[_i] = m_ScreenShiftArray[_i-1];
			}
			m_ScreenShiftArray[0] = _shift * _power;
			tot_inertia +=m_ScreenShiftArray[0];
			
			m_MoveInertia = tot_inertia / m_ScreenShiftArray.Length;
			
			// Clamps the layer to the limits widened by m_ButtonLayerMaxOversize.
			if(_pos2.y > m_ButtonLayerBottomY + m_ButtonLayerMaxOversize){
				_pos2.y = m_ButtonLayerBottomY + m_ButtonLayerMaxOversize;
			}else if(_pos2.y < m_ButtonLayerTopY - m_ButtonLayerMaxOversize){
				_pos2.y = m_ButtonLayerTopY - m_ButtonLayerMaxOversize;
			}
			
			m_MainButtonLayer.transform.position = _pos2;
		}
	}
	public	void TouchEnd(string _rayName, Vector2 _pos){
		
		// Only the close button is handled, and it returns before m_TouchOverTime is reset; other
		// names fall through.
		if(_rayName != null){
			switch (_rayName) {
				case "close_scoreTable":
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.AchievementsReturn);
					
					InfoManager.GetInstance().SetVisibility(LevelSelectionManager.GetInstance().m_GUIMenu.transform, true);
					
					Close();
					
					PopupManager.playCancelSound();
					
					return;
			}
		}else if(m_MoveBeginPosInScreen_y > 0){
			m_ScreenShiftIsEnd = true;
		}
		
		m_TouchOverTime = 0f;
	}
	
	void Close(){
		LevelSelectionManager.GetInstance().HideMenu(false);
		TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.LEVEL_SELECTION);		
		
		// Unparenting first removes it from #InfoManager's children at once, since Destroy takes
		// effect only at the end of the frame.
		m_Foreground.transform.parent = null;
		Destroy(m_Foreground);
	}
}
