using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Record all mouse inputs.
/// </summary>
public class MthLevelRecorder {
	/// <summary>
	/// Replayer of the recorder.
	/// </summary>
	public class InputInfoReader {
		/// <summary>
		/// The lvl inst.
		/// </summary>
		public MthLevelInst m_LvlInst;
		/// <summary>
		/// The tempo time.
		/// </summary>
		public float m_TempoTime = 2.0f;
		/// <summary>
		/// The time stamp.
		/// </summary>
		public float m_PauseTimeStamp;
		/// <summary>
		/// The start decal.
		/// </summary>
		public float StartDecal;
		/// <summary>
		/// The m_LInIf.
		/// </summary>
		private List<InputInfo> m_LInIf;
		/// <summary>
		/// The m_LEvt.
		/// </summary>
		private List<MouseUtil.Evt> m_LEvt;
		/// <summary>
		/// The index of the current.
		/// </summary>
		public int m_CurrentIndex;
		/// <summary>
		/// Enable/disable cursor showing.
		/// </summary>
		public bool m_ShowCursor;
		/// <summary>
		/// Is the replay on pause?
		/// </summary>
		public bool m_IsOnPause;
		/// <summary>
		/// The texture of the play down.
		/// </summary>
		public Texture2D m_TxtPlay;
		/// <summary>
		/// The texture of the pause down.
		/// </summary>
		public Texture2D m_TxtPause;
		/// <summary>
		/// The texture of the stop down.
		/// </summary>
		public Texture2D m_TxtStop;
		/// <summary>
		/// The texture of the hand drag.
		/// </summary>
		public Texture2D m_TxtHandDrag;
		/// <summary>
		/// The texture of the hand clic.
		/// </summary>
		public Texture2D m_TxtHandClic;

		/// <summary>
		/// The texture of the hand normal.
		/// </summary>
		public Texture2D m_TxtHand;

		/// <summary>
		/// The button play or pause.
		/// </summary>
		public Button m_BtPlayPause;
		/// <summary>
		/// The button sto
		/// </summary>
		public Button m_BtStop;

		/// <summary>
		/// Is Solution Tester on
		/// </summary>
		public static bool m_SolutionTester = false;

		/// <summary>
		/// Solution replay confirm button.
		/// </summary>
		public ActionPopupSolution m_ActionPopUpReplay;


		public bool m_HasFinishDemo = false;
		/// <summary>
		/// Initializes a new instance of the <see cref="InputInfoReader"/> class.
		/// </summary>
		/// <param name='_lvlinst'>
		/// Lvlinst.
		/// </param>
		public InputInfoReader(MthLevelInst _lvlinst) {
			m_LvlInst = _lvlinst;
			m_IsOnPause = false;
			//load the textures
			m_TxtPlay = Resources.Load<Texture2D>("Images/HUD/play");
			m_TxtPause = Resources.Load<Texture2D>("Images/HUD/pause");
			m_TxtStop = Resources.Load<Texture2D>("Images/HUD/stop");

			m_TxtHandDrag = Resources.Load<Texture2D>("Images/Tutorial/HandDrag");
			m_TxtHandClic = Resources.Load<Texture2D>("Images/Tutorial/HandClick");
			m_TxtHand = Resources.Load<Texture2D>("Images/Tutorial/HandPoint");


			// The play/pause button is sized from the play texture but starts showing the pause
			// texture, because the replay begins running.
			m_BtPlayPause = new Button("PlayPause", new Vector2(0.93f, 0.05f), new Vector2(m_TxtPlay.width, m_TxtPlay.height), m_TxtPause, null, null);
			//inset correction so the button textures bottom-rights are visible
			m_BtPlayPause.m_BtPixelInset.x -= m_TxtPlay.width;
			m_BtPlayPause.m_SelfDraw = false;
			m_BtPlayPause.InputDown += Pause;
			// Added after Pause, so the texture is chosen from the pause state that Pause has just
			// toggled.
			m_BtPlayPause.InputDown += () => {
				if (m_IsOnPause)
					m_BtPlayPause.m_Texture = m_TxtPlay;
				else
					m_BtPlayPause.m_Texture = m_TxtPause;
			};

			m_BtStop = new Button("Stop", new Vector2(0.93f, 0.05f), new Vector2(m_TxtStop.width, m_TxtStop.height), m_TxtStop, null, null);
			m_BtStop.m_SelfDraw = false;
			m_BtStop.InputDown += Stop;
			// Both buttons stay inactive until Start activates them for a replay.
			m_BtPlayPause.m_Activated = false;
			m_BtStop.m_Activated = false;

			// Buttons with the same names are removed first, so building a new reader does not
			// leave a second copy of each button registered.
			ButtonMgr.getSingleton().RemoveBt(m_BtPlayPause.m_BtName);
			ButtonMgr.getSingleton().RemoveBt(m_BtStop.m_BtName);

			ButtonMgr.getSingleton().ClearCache();
			ButtonMgr.getSingleton().AddBouton(m_BtPlayPause);
			ButtonMgr.getSingleton().AddBouton(m_BtStop);

			m_ActionPopUpReplay = null;
		}

		//--------------------------------------------------------------------------

		public delegate void VoidFunc();
		/// <summary>
		/// Occurs when m_ stop event.
		/// </summary>
		public event InputInfoReader.VoidFunc m_StopEvent;


		/// <summary>
		/// Start replay.
		/// </summary>
		/// <param name='_LInIf'>
		/// _L in if.
		/// </param>
		public bool Start(List<InputInfo> _LInIf) {
			// A missing record ends any replay in progress and reports failure to the caller.
			if (_LInIf == null) {
				StopRead();
				return false;
			}
			m_LInIf = _LInIf;

			// Init must run before Read, because Read indexes into the events that Init builds.
			Init(m_LInIf);
			m_CurrentIndex = 0;
			// The first Read runs at once; its result decides whether the level is in replay mode.
			m_LvlInst.m_ReadMode = Read();
			m_BtPlayPause.m_Activated = true;
			m_BtStop.m_Activated = true;
			m_BtPlayPause.m_Texture = m_TxtPause;
			m_LvlInst.m_EqtLineList.Start((MthCardLine) m_LvlInst.m_Pto.m_EqtLine.Clone());

			return true;
		}



		/// <summary>
		/// Inits this instance.
		/// </summary>
		public void Init(List<InputInfo> _LInIf) {
			// Rebuilt on every start, so times shifted by an earlier replay or pause never carry
			// over.
			m_LEvt = new List<MouseUtil.Evt>();
			for (int i = 0; i < _LInIf.Count; i++) {

				m_LEvt.Add(InputInfo.ToEvt(_LInIf[i]));

				//Shift the recorded times to the current time
				m_LEvt[m_LEvt.Count - 1].m_Time += Time.time;
				m_LEvt[m_LEvt.Count - 1].m_RecordTime += Time.time;
			}
		}
	

		public bool InitFromLvlScPlayHelp() {
			string lvlId = (MthChapterMgr.m_ChapterCurrentID + 1).ToString();
			// Chapter ids are zero-based and the file names use two-digit, one-based numbers.
			// Example: chapter index 0 and level 3 give "Ch01-Lvl3".
			if (lvlId.Length == 1) { lvlId = "0" + lvlId; }
			string lvlFile = "Ch" + lvlId + "-Lvl" + ((ScPlayHelp)m_LvlInst.m_ScRoot).m_CurrentLevelIntIdx;

			string lvlDB = GameDataMgr.Instance.SelectedLevelDesignLoaderKey();
			switch (lvlDB) 
			{
				case "AppStore": lvlDB = "LevelAppStore"; break;
				case "AppDB2": lvlDB = "LevelDB2"; break;
				case "Practice": lvlDB = "LevelPractice"; break;
			}

			string loadFile = lvlDB + "/Records/" + lvlFile;

			return Start(m_LvlInst.m_Recoder.Load(loadFile, false));

		}

		//--------------------------------------------------------------------------
		#region PlayControl
		//--------------------------------------------------------------------------
		/// <summary>
		/// Restart this instance.
		/// </summary>
		public void ReStart() {
			//hide items
			m_LvlInst.m_ScRoot.ScRestartLevel();
			//set input
			m_LvlInst.m_Reader.m_LInIf = m_LInIf;
			m_LvlInst.m_Reader.m_CurrentIndex = 0;
			m_LvlInst.m_Reader.m_ActionPopUpReplay = null;
			m_LvlInst.m_Reader.Start(m_LvlInst.m_Reader.m_LInIf);
		}



		/// <summary>
		/// Pause this instance.
		/// </summary>
		public void Pause() {
			m_IsOnPause = !m_IsOnPause;
			if (m_IsOnPause) {
				m_PauseTimeStamp = Time.time;
			} else {
				//adapte to the  time lost on pause
				float _TimeDelta = Time.time - m_PauseTimeStamp;
				// Only events not yet played are pushed back by the paused time. Example: a 3 s
				// pause moves an event due at 12.0 to 15.0.
				for (int i = m_CurrentIndex; i < m_LEvt.Count; i++) {
					m_LEvt[i].m_RecordTime += _TimeDelta;
					m_LEvt[i].m_Time += _TimeDelta;
				}
			}
		}

		/// <summary>
		/// Stop this instance.
		/// </summary>
		public void Stop() {
			StopRead();
			// Replay state is cleared before the stop event fires, so handlers see a stopped
			// reader.
			if (m_StopEvent != null)
				m_StopEvent();

			//remove all the buttons, (but let a way to stop the view on pause)
			if (ScPlayBase.m_CurrentScene is ScPlayHelp) {
				// All buttons are cleared only in the help scene; other scenes keep theirs.
				ButtonMgr.getSingleton().ClearAllBt();
			}
			ButtonMgr.getSingleton().ClearCache();

			//hide items
			m_LvlInst.m_ScRoot.ScRestartLevel();
		}

		public void StopRead() {
			m_LvlInst.m_ReadMode = false;
			m_BtPlayPause.m_Activated = false;
			m_BtStop.m_Activated = false;
			m_IsOnPause = false;
			m_ActionPopUpReplay = null;
			ScPlayHelp.m_IsShowingSolution = false;
		}
		#endregion

		//--------------------------------------------------------------------------
		//--------------------------------------------------------------------------
		/// <summary>
		/// Read the record from frame to frame for play mode.
		/// </summary>
		public bool Read() {
			// Index equal to Count means every event has been played; it leads to the end-of-demo
			// handling, not to Stop.
			if (m_CurrentIndex <= m_LEvt.Count) {
				// Nothing advances while paused or while the replay popup is waiting for an
				// answer.
				if (!m_IsOnPause && m_ActionPopUpReplay == null) {
					// The popup is created once, because m_ActionPopUpReplay stays set until
					// ReStart or Stop clears it.
					if (m_CurrentIndex >= m_LEvt.Count) {
						m_ShowCursor = false; //hide the hand
						if (!m_SolutionTester) {
							ActionSerie _ActionSerie = new ActionSerie();
							// Waits m_TempoTime seconds (2 by default) after the last action
							// before offering a replay.
							_ActionSerie.AddAction(new ActionWait(m_TempoTime));
							m_ActionPopUpReplay = new ActionPopupSolution(TextMgr.Get("Solution.Replay"), delegate {
								ReStart();
							}, delegate {
								Stop();
							});
							_ActionSerie.AddAction(m_ActionPopUpReplay);
							m_LvlInst.m_ScRoot.m_ActionMgr.Add(_ActionSerie);
							m_BtPlayPause.m_Activated = false;
							m_BtStop.m_Activated = false;
						} else {
							// The solution tester gets no popup; it only sets this flag.
							m_HasFinishDemo = true;
						}
					} else {
						MouseUtil.Evt _Evt = m_LEvt[m_CurrentIndex];

						//Skip in case of Lag
						while (m_CurrentIndex + 1 < m_LEvt.Count//preventing error : remind that [m_CurrentIndex]>0 at this time
						       && Time.time > _Evt.m_RecordTime//checks if the current event is late
						       && (!(m_LInIf[m_CurrentIndex].m_DoEmit)//checks if the event must call SendMessage fonction
						           && Time.time > m_LEvt[m_CurrentIndex + 1].m_RecordTime))//checks if the next action should be met
						{
							m_CurrentIndex++;
							_Evt = m_LEvt[m_CurrentIndex];
						}

						//Event incoming
						if (Time.time >= _Evt.m_RecordTime) {
							if (_Evt.m_Type == MouseUtil.Type.DragStart) {
								//dont play in frame times 
								ResetTime();
							}
							m_LvlInst.UpdateWaiting_LL(_Evt, m_LInIf[m_CurrentIndex].m_DoEmit);
							m_ShowCursor = true;
							m_CurrentIndex++;
						}
					}
				}
				return true;
			} else {
				//NO MORE ACTION TO READ
				Stop();
				return false;
			}
		}

		/// <summary>
		/// Restart the time bench and origine.
		/// </summary>
		public void ResetTime() {
			// Only m_RecordTime of later events is shifted; their m_Time keeps the original
			// schedule.
			float time = Time.time;
			// Example: an event due at 11.0 played at 11.4 gives a delta of 0.4, so every later
			// event becomes due 0.4 s earlier.
			float _delta = time - m_LEvt[m_CurrentIndex].m_Time;
			m_LEvt[m_CurrentIndex].m_Time = Time.time;
			m_LEvt[m_CurrentIndex].m_RecordTime = Time.time;

			for (int i = m_CurrentIndex + 1; i < m_LEvt.Count; i++) {
				m_LEvt[i].m_RecordTime -= _delta;
			}
		}


		//--------------------------------------------------------------------------
		//----------------------------------------------------------------------
		public void OnGUI() {
			if (m_LvlInst != null && m_LvlInst.m_ReadMode) {
				//soluce hand
				if (m_LEvt != null
				    && m_CurrentIndex < m_LEvt.Count
				    && m_ShowCursor) {
					Texture2D _Txt = null;
					// The hand texture follows the event about to be played, not the one just
					// played.
					switch (m_LEvt[m_CurrentIndex].m_Type) {
					case MouseUtil.Type.Clic:
						_Txt = m_TxtHandClic;
						break;
					case MouseUtil.Type.DoubleClic:
						_Txt = m_TxtHandClic;
						break;
					case MouseUtil.Type.DragMove:
						_Txt = m_TxtHandDrag;
						break;
					default:
						_Txt = m_TxtHand;
						break;
					}
					// A waiting state always shows the plain pointing hand, whatever the event
					// type.
					if (m_LEvt[m_CurrentIndex].m_State == MouseUtil.State.Waiting) {
						_Txt = m_TxtHand;
					}

					Vector2 _Pos = new Vector2(m_LEvt[m_CurrentIndex].m_Pos.x, m_LEvt[m_CurrentIndex].m_Pos.y);
					// The hand is drawn at half its texture size and moved up and left by a sixth
					// of the full size. Example: a 128 px texture gives a 64 px rect shifted by 21
					// px, because the division is integer.
					Rect _Rct = new Rect(_Pos.x, _Pos.y, _Txt.width / 2f, _Txt.height / 2f);
					_Rct.x -= _Txt.width / 6;
					_Rct.y -= _Txt.height / 6;
					GUI.DrawTexture(GUIUtil.AdaptToScreenR(_Rct), _Txt);

					// The solution tester draws no controls.
					if (!m_SolutionTester) {
						m_BtPlayPause.Draw();
						m_BtStop.Draw();
					}


				}
			}
		}

	}
	//--------------------------------------------------------------------------

	/// <summary>
	/// Input info.
	/// </summary>
	[Serializable]
	public class InputInfo {
		public InputInfo() {}

		public InputInfo(Dictionary<string, object> _inputData) {
			// Values arrive as JSON types, so the numbers below go through ToString and
			// float.Parse rather than a direct cast.
			m_DoEmit = (bool) _inputData["DoEmit"];

			// Enums are matched by name; a name with no match leaves the default value.
			foreach (MouseUtil.State foreachValue in Enum.GetValues(typeof(MouseUtil.State))) {
				if (foreachValue.ToString().Equals(_inputData["State"].ToString())) {
					m_State = foreachValue;
				}
			}
			foreach (MouseUtil.Type foreachValue in Enum.GetValues(typeof(MouseUtil.Type))) {
				if (foreachValue.ToString().Equals(_inputData["Type"].ToString()))
				{
					m_Type = foreachValue;
				}
			}
			m_Pos_X = float.Parse(_inputData["PosX"].ToString());
			m_Pos_Y = float.Parse(_inputData["PosY"].ToString());
			m_StartPos_X = float.Parse(_inputData["StartPosX"].ToString());
			m_StartPos_Y = float.Parse(_inputData["StartPosY"].ToString());
			m_Time= float.Parse(_inputData["Time"].ToString());
			m_RecordTime= float.Parse(_inputData["RecordTime"].ToString());
		}

		/// <summary>
		/// Copies the current event with absolute times; Record makes them relative before storing.
		/// </summary>
		public InputInfo(MouseUtil _mouseUtil) {
			m_DoEmit = _mouseUtil.m_DoEmit;
			m_State = _mouseUtil.m_CurrentEvt.m_State;
			m_Type = _mouseUtil.m_CurrentEvt.m_Type;
			m_Pos_X = _mouseUtil.m_CurrentEvt.m_Pos.x;
			m_Pos_Y = _mouseUtil.m_CurrentEvt.m_Pos.y;
			m_StartPos_X = _mouseUtil.m_CurrentEvt.m_StartPos.x;
			m_StartPos_Y = _mouseUtil.m_CurrentEvt.m_StartPos.y;
			m_Time = _mouseUtil.m_CurrentEvt.m_Time;
			m_RecordTime = _mouseUtil.m_CurrentEvt.m_RecordTime;
		}

		public bool m_DoEmit;

		public MouseUtil.State m_State;
		public MouseUtil.Type m_Type;
		public float m_Pos_X;
		public float m_Pos_Y;
		public float m_StartPos_X;
		public float m_StartPos_Y;

		//datas when the record have begun 
		public float m_Time;
		public float m_RecordTime;

		/// <summary>
		/// The mouse positions are zeroed; replay uses only m_Pos and m_StartPos.
		/// </summary>
		public static MouseUtil.Evt ToEvt(InputInfo _IpIf) {
			MouseUtil.Evt _evt = new MouseUtil.Evt();
			_evt.m_State = _IpIf.m_State;
			_evt.m_Type = _IpIf.m_Type;
			_evt.m_MousePos = new Vector2(0, 0);
			_evt.m_MouseStartPos =  new Vector2(0, 0);

			_evt.m_Pos = new Vector2(0, 0);
			_evt.m_Pos.x = _IpIf.m_Pos_X;
			_evt.m_Pos.y = _IpIf.m_Pos_Y;
			_evt.m_StartPos = new Vector2(0, 0);
			_evt.m_StartPos.x = _IpIf.m_StartPos_X;
			_evt.m_StartPos.y = _IpIf.m_StartPos_Y;
			_evt.m_Time = _IpIf.m_Time;
			_evt.m_RecordTime = _IpIf.m_RecordTime;

			//variables useless for recorded evts
			_evt.m_FingerID = 0;
			_evt.m_IsCancelled = false;

			return _evt;
		}

		public Dictionary<string, object> ToJson() {
			Dictionary<string, object> serializedData = new Dictionary<string, object>();
			serializedData.Add("State", m_State.ToString());
			serializedData.Add("Type", m_Type.ToString());
			serializedData.Add("PosX", m_Pos_X);
			serializedData.Add("PosY", m_Pos_Y);
			serializedData.Add("StartPosX", m_StartPos_X);
			serializedData.Add("StartPosY", m_StartPos_Y);
			serializedData.Add("Time", m_Time);
			serializedData.Add("RecordTime", m_RecordTime);
			serializedData.Add("DoEmit", m_DoEmit);
			return serializedData;
		}

		public override string ToString() {
			string _S = "";
			_S += "State :" + m_State.ToString() + "\n";
			_S += "Type :" + m_Type.ToString() + "\n";
			_S += "PosX :" + m_Pos_X.ToString() + "\n";
			_S += "PosY :" + m_Pos_Y.ToString() + "\n";
			_S += "StartX :" + m_StartPos_X.ToString() + "\n";
			_S += "StartY :" + m_StartPos_Y.ToString() + "\n";
			_S += "Time :" + m_Time.ToString() + "\n";
			_S += "RecordTime :" + m_RecordTime.ToString() + "\n";
			return _S;
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>
	/// Recording state.
	/// </summary>
	public enum RecordState {
		STOP,
		RECORDING
	}

	/// <summary>
	/// The texture of recording.
	/// </summary>
	public Texture2D m_TxtRecord0;
	/// <summary>
	/// The texture of recording.
	/// </summary>
	public Texture2D m_TxtRecord1;
	/// <summary>
	/// The texture rectangle.
	/// </summary>
	public Rect m_RctRecordTxt;

	//--------------------------------------------------------------------------

	/// <summary>
	/// The m_ mouse util observer.
	/// </summary>
	public MouseUtil m_MouseUtil;
	/// <summary>
	/// The m_L input info.
	/// </summary>
	public List<InputInfo> m_LInputInfo;
	/// <summary>
	/// The m_ state.
	/// </summary>
	public RecordState m_State;
	/// <summary>
	/// The m_ time start.
	/// </summary>
	private float m_TimeStart;

	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	/// <summary>
	/// Initializes a new instance of the <see cref="MthLevelRecorder"/> class.
	/// </summary>
	/// <param name='_mouseUtil'>
	/// Mouse util observer.
	/// </param>
	public MthLevelRecorder(MouseUtil _mouseUtil) {
		m_MouseUtil = _mouseUtil;
		m_LInputInfo = new List<InputInfo>();
		
		m_TxtRecord0 = Resources.Load<Texture2D>("Images/Fx/Recording0");
		m_TxtRecord1 = Resources.Load<Texture2D>("Images/Fx/Recording1");
		// Fixed rect in design units, scaled to the screen by AdaptToScreenR when drawn.
		m_RctRecordTxt = new Rect(50, 50, 128, 64);
	}

	/// <summary>
	/// Update the record info.
	/// </summary>
	public void Update() {
		if (m_State == RecordState.RECORDING) {
			Record();
		}
	}

	/// <summary>
	/// Starts the record.
	/// </summary>
	public void StartRecord() {
		m_TimeStart = Time.time;
		m_State = RecordState.RECORDING;
		// The list is cleared before the first sample, so that sample takes the always-kept
		// first-entry path.
		m_LInputInfo.Clear();
		Record();
	}

	/// <summary>
	/// Stops the record.
	/// </summary>
	public void StopRecord() {
		m_State = RecordState.STOP;
	}

	/// <summary>
	/// Record this instance.
	/// </summary>
	public void Record() {
		InputInfo _IptIf = new InputInfo(m_MouseUtil);

		//general case contains the first frame
		bool _CaseOk = false;
		if (m_LInputInfo.Count == 0) {
			_CaseOk = true;
		}

		//avoids the draggs too close one to another :  2 Frames or 0.05 seconds
		if (!_CaseOk) {
			// Stored times are already relative, so the start time is removed from the new sample
			// before comparing.
			float _intervalTime = _IptIf.m_RecordTime - m_TimeStart - m_LInputInfo[m_LInputInfo.Count - 1].m_RecordTime;
			// Example: samples 0.03 s apart are dropped unless a rule below keeps them.
			_CaseOk = _intervalTime > 0.05f; //Time minimal between 2 saved Frames duration : (Cf: 2 Frames)
			if (!_CaseOk) {
				//Keep the states that are neither moves nor waits
				bool IsNotMoveType = (_IptIf.m_Type != MouseUtil.Type.DragMove);
				bool IsNotMove = _IptIf.m_State != MouseUtil.State.Waiting;
				_CaseOk = (IsNotMoveType) && (IsNotMove);
				if (!_CaseOk) {
					// lose the addtional info if the user wait to long : with this test the next info saved after DragMoves if is the main info : another DragStart or DragEnd
					_CaseOk = _IptIf.m_Type != (m_LInputInfo[m_LInputInfo.Count - 1].m_Type);
					if (!_CaseOk)
					{
						// A close sample of the default type with the same type as the last one is
						// kept only when it emits.
						if (_IptIf.m_Type == default(MouseUtil.Type))
						{
							if (_IptIf.m_DoEmit)
							{
								_CaseOk = true;
							}
						}
					}
				}
			}
		}

		if (_CaseOk) {			
			//increment by the time start to get a record time minus time
			_IptIf.m_Time -= m_TimeStart;
			_IptIf.m_RecordTime -= m_TimeStart;

			m_LInputInfo.Add(_IptIf);
		}
	}

	/// <summary>
	/// Draws a GUI object
	/// </summary>
	public void OnGUI() {
		if (m_State == RecordState.RECORDING)
		{
			// sin(5t) changes sign every pi/5 s (about 0.63 s), so the two textures alternate in a
			// blink about 1.26 s long.
			if (Mathf.Sin(Time.time * 5) > 0) {
				GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RctRecordTxt), m_TxtRecord0);
			} else {
				GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RctRecordTxt), m_TxtRecord1);
			}
		}
	}

	#region savingParts
	/// <summary>
	/// Loads from target.
	/// </summary>
	/// <returns>
	/// The from target.
	/// </returns>
	/// <param name='_name'>
	/// _name.
	/// </param>
	public List<InputInfo> LoadFromTarget(string _name) {
		// Reads from the Target folder next to the data path, where Save writes.
		if (File.Exists(Application.dataPath + (string) "/../Target/Records/" + _name + ".txt")) {
			return Load_LL(File.ReadAllText(Application.dataPath + (string) "/../Target/Records/" + _name + ".txt"));
		}
		return null;
	}


	/// <summary>
	/// Save the specified _name.
	/// </summary>
	/// <param name='_name'>
	/// Name of the file .
	/// </param>
	public void Save(string _name) { 
		List<object> serializedList = new List<object>();
		for (int i = 0; i < m_LInputInfo.Count; i++) {
			serializedList.Add(m_LInputInfo[i].ToJson());
		}
		File.WriteAllText(FileUtil.GetExternDataPath() + "/../Target/Records/" + _name + ".txt", Json.Serialize(serializedList, false));
	}

	/// <summary>
	/// Load the specified _name.
	/// </summary>
	/// <param name='_name'>
	/// </param>
	public List<InputInfo> Load(string _name, bool _useRecordSufix = true) { 
		// Resources paths carry no file extension.
		TextAsset datastemp = Resources.Load(_name) as TextAsset;
		if (datastemp == null)
			return null;
		return Load_LL(datastemp.text);
	}

	/// <summary>
	/// Load the List Input Info Serie(text).
	/// </summary>
	/// <param name='_text'>
	/// _text.
	/// </param>
	public List<InputInfo> Load_LL(string _text) {
		List<InputInfo> _LInptInf = new List<InputInfo>();
		// The text must be a JSON array of objects, as Save writes it; anything else fails on
		// these casts.
		List<object> _JsnList = (List<object>) Json.Deserialize(_text);
		for(int i = 0; i < _JsnList.Count; i++)
		{
			_LInptInf.Add(new InputInfo((Dictionary<string, object>) _JsnList[i]));
		}
		return _LInptInf;
	}
	#endregion

}
