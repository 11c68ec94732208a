/*
 * Serves as the shared base for play scenes. ScAwake creates the per-level objects (action
 * manager, mouse helper, level instance and result, decor, tutorial) and computes the HUD button
 * rectangles. Start then reads the level's parameters from m_LvlInstance.m_Pto, so ScAwake must
 * have run first. Start configures the static line-history settings and the info level type, then
 * calls the virtual ScStart. Unity's Update, FixedUpdate, OnGUI and OnDestroy forward to the
 * virtual Sc* hooks that subclasses override, and run the history manager, the tutorial and the
 * zero check around them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScPlayBase : ScBase {
  public GamingStatsMgr m_GamingStatMrg;

  public MouseUtil m_MouseUtil;

  public ActionMgr m_ActionMgr;

  public MthDecor m_MthDecor;

  public MthTutoMgr m_TutoMgr;

  public MthLevelInst m_LvlInstance;

  public MthLevelResult m_LvlResult;

  /// <summary>
  /// Points to the most recently awakened play scene; it is set in ScAwake.
  /// </summary>
  public static ScPlayBase m_CurrentScene = null;

  /// <summary>
  /// Undo and replay sizes come from their textures and are scaled by 1.5 on small screens before
  /// being adapted to the screen.
  /// </summary>
  protected int m_WidthUndo;

  protected int m_HeightUndo;

  protected int m_WidthReplay;

  protected int m_HeightReplay;

  public int m_CurrentLevelIntIdx;

  public string m_CurrentLevelStringId = string.Empty;

  public MthCardLineHist m_MyHistMgr;

  protected ActionAnimX m_ActionAnimX;

  /// <summary>
  /// While true, Update calls LockZero every frame; Start sets it back to true.
  /// </summary>
  public bool m_CheckZeroLock = true;

  public void Start() {
    // History is active for every mode except No, and m_CheckLine is true only for the three
    // NextLine modes.
    MthCardLineHist.m_Activated = (m_LvlInstance.m_Pto.m_HistoryMode != MthLevelPto.HistoryMode.No);
    MthCardLineHist.m_HistMode = m_LvlInstance.m_Pto.m_HistoryMode;
    MthCardLineHist.m_CheckLine = MthCardLineHist.m_HistMode == MthLevelPto.HistoryMode.NextLineAutomatic || MthCardLineHist.m_HistMode == MthLevelPto.HistoryMode.NextLineCorrection || MthCardLineHist.m_HistMode == MthLevelPto.HistoryMode.NextLineHighlighted;
    m_MyHistMgr = new MthCardLineHist(this);
    // Without guidance, every rule loses its auto flag and the level type is GameNoHelp.
    if (!m_LvlInstance.m_Pto.m_Guidance) {
      ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.GameNoHelp;
      foreach (RlRuleMgr.RuleInfo lRI in m_LvlInstance.m_Pto.m_LRule) {
        lRI.m_Auto = false;
      }
    } else {
      ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
    }
    // In NextLineCorrection mode without guidance, the level type goes back to Game, but the rules
    // keep their auto flag cleared.
    if ((!m_LvlInstance.m_Pto.m_Guidance) && m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.NextLineCorrection) {
      ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
    }
    m_CheckZeroLock = true;

    ScStart();
  }

  public void Update() {
    // When DoUpdate returns true, the history is killed and the scene cleanup runs instead of the
    // frame's logic.
    if (DoUpdate()) {
      m_MyHistMgr.Kill();
      ScOnDestroy();
      return;
    }
    // TouchCount is reset every frame and takes the master finger's tap count. It stays 0 when no
    // touch matches that finger.
    ScPlayBase.TouchCount = 0;
    foreach (Touch lT in Input.touches) {
      if (lT.fingerId == MouseFingerAdv.m_MasterFinger) {
        ScPlayBase.TouchCount = lT.tapCount;
      }
    }
    ScUpdate();
    if (MthCardLineHist.m_Activated) {
      m_MyHistMgr.Update();
    }
    if (m_CheckZeroLock) {
      LockZero();
    }
  }

  /// <summary>
  /// On each side of the equation, if the only card is a number whose absolute value equals the
  /// zero card and it is not yet locked, an ActionBlockAloneZero is queued for it. The sides must
  /// be MthCardGroupAdd for the casts to succeed.
  /// </summary>
  public void LockZero() {
    MthCardGroupAdd lLeft = (MthCardGroupAdd)m_LvlInstance.GetEqtLine().m_LeftSide;
    MthCardGroupAdd lRight = (MthCardGroupAdd)m_LvlInstance.GetEqtLine().m_RightSide;
    List<MthCardBase> lLChild = new List<MthCardBase>();
    lLeft.GetAllChildRecus(ref lLChild);
    if (lLChild.Count == 1 && lLChild[0] is MthCardEltNum && lLChild[0].CompareAbsoluteValue(MthCardBk.m_CardZero) == 0 && !((MthCardEltStr)lLChild[0]).m_Locked) {
      m_ActionMgr.Add(new ActionBlockAloneZero(lLChild[0]));
    }
    // The list is cleared so that the right side's count is not mixed with the left side's cards.
    lLChild.Clear();
    lRight.GetAllChildRecus(ref lLChild);
    if (lLChild.Count == 1 && lLChild[0] is MthCardEltNum && lLChild[0].CompareAbsoluteValue(MthCardBk.m_CardZero) == 0 && !((MthCardEltStr)lLChild[0]).m_Locked) {
      m_ActionMgr.Add(new ActionBlockAloneZero(lLChild[0]));
    }
  }

  public void FixedUpdate() {
    // The scene, action and level steps run only while a tutorial exists and is not blocking. The
    // tutorial itself ticks even while blocking, and ActionAnimX runs in every case.
    if (m_TutoMgr != null) {
      if (!m_TutoMgr.IsBlocking()) {
        ScFixedUpdate();
        m_ActionMgr.FixedUpdate();
        m_LvlInstance.FixedUpdate();
        m_LvlInstance.FixedUpdateEnd();
      }
      m_TutoMgr.FixedUpdate();
    }
    if (m_ActionAnimX != null) {
      m_ActionAnimX.DoAction();
    }
  }

  protected override void OnGUI() {
    base.OnGUI();
    DebugMgr.OnGUI();
    // ActionAnimX draws nothing while the tutorial is blocking.
    if (!m_TutoMgr.IsBlocking() && m_ActionAnimX != null) {
      m_ActionAnimX.OnGUI();
    }
    ScOnGUI();
    if (MthCardLineHist.m_Activated) {
      m_MyHistMgr.OnGUI();
    }
    // OnGUI runs for several events per frame, so the front camera is rendered only on Repaint.
    if (Event.current.type.Equals(EventType.Repaint)) {
      FrontCameraMgr.Render();
    }
    if (PrefMgr.m_EditorMode == PrefMgr.EditorMode.Debug) {
      m_MouseUtil.OnGui();
    }
    if (m_LvlInstance != null) {
      m_LvlInstance.m_Reader.OnGUI();
      m_LvlInstance.m_Recoder.OnGUI();
    }
  }

  public void OnDestroy() {
    ScOnDestroy();
  }

  /// <summary>
  /// The level result is created after the level instance because its constructor takes that
  /// instance.
  /// </summary>
  public override void ScAwake() {
    base.ScAwake();
    m_CurrentScene = this;
    m_GamingStatMrg = GamingStatsMgr.GetInstance();
    m_ActionMgr = new ActionMgr();
    m_ActionMgr.Start();
    m_MouseUtil = new MouseUtil();
    m_MouseUtil.AdaptToScreen();
    m_LvlInstance = new MthLevelInst(this);
    m_LvlResult = new MthLevelResult(m_LvlInstance);
    MthCardBk.Start();
    MthCardCardBank.Start();
    m_MthDecor = new MthDecor();
    m_TutoMgr = new MthTutoMgr(this);
    m_TexReplayButtonUp = (Texture2D)Resources.Load("Images/HUD/RestartBtnU");
    m_TexReplayButtonDown = (Texture2D)Resources.Load("Images/HUD/RestartBtnD");
    m_TexUndoButtonUp = (Texture2D)Resources.Load("Images/HUD/UndoBtnU");
    m_TexUndoButtonDown = (Texture2D)Resources.Load("Images/HUD/UndoBtnD");
    m_TexHintButton = (Texture2D)Resources.Load("Images/Fx/BTN05");
    m_WidthUndo = m_TexUndoButtonUp.width;
    m_HeightUndo = m_TexUndoButtonUp.height;
    m_WidthReplay = m_TexReplayButtonUp.width;
    m_HeightReplay = m_TexReplayButtonUp.height;
    // On small screens the button sizes grow by half; for example, 64 pixels becomes 96.
    if (PrefMgr.m_Screen == PrefMgr.Screen.Small) {
      m_WidthUndo = (int)(m_WidthUndo * 1.5f);
      m_HeightUndo = (int)(m_HeightUndo * 1.5f);
      m_WidthReplay = (int)(m_WidthReplay * 1.5f);
      m_HeightReplay = (int)(m_HeightReplay * 1.5f);
    }
    // Both buttons start at the reference screen's right edge minus the replay width. Undo is then
    // shifted left by its own width, and hint sits a further 1.2 undo widths to the left, which
    // leaves a gap of 0.2 width. With an adapted width of 50, hint.x is undo.x minus 60.
    m_RButtonReplay = GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x - m_WidthReplay, 0, m_WidthReplay, m_HeightReplay));
    m_RButtonUndo = GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x - m_WidthReplay, 0, m_WidthUndo, m_HeightUndo));
    m_RButtonUndo.x = m_RButtonUndo.x - m_RButtonUndo.width;
    m_RButtonHint = m_RButtonUndo;
    m_RButtonHint.x = m_RButtonHint.x - (m_RButtonHint.width * 1.2f);
  }

  public virtual void ScStart() {
    Resources.UnloadUnusedAssets();
    DebugMgr.Clear();
    CreateScBackButton(string.Empty);
    m_MthDecor.Start(m_CurrentLevelIntIdx);
    FrontCameraMgr.SetFrontCamera("CameraFront");
    // The animation is built from the level's radar setting, so m_LvlInstance.m_Pto must already
    // be loaded.
    m_ActionAnimX = new ActionAnimX(m_LvlInstance.m_Pto.m_FxRadar);
  }

  public virtual void ScRestartLevel() {
    ButtonMgr.getSingleton().ClearAllBt();
    ButtonMgr.getSingleton().ClearCache();
  }

  public virtual void ScUpdate() {
    // When event rectangles are forced, every area that should take input is gathered and handed
    // to MouseFingerAdv. This covers visible cards on both sides, the deck, the rule rectangles,
    // the buttons and the bracket kill zones.
    if (MouseFingerAdv.m_EventRectForced) {
      List<Rect> lLST = new List<Rect>();
      lLST.AddRange(((MthCardGroupBase)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).GetLRectVisible());
      lLST.AddRange(((MthCardGroupBase)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).GetLRectVisible());
      lLST.AddRange(MthLevelInst.m_Instance.m_CardGroupDeck.GetLRectVisible());
      MthLevelInst.m_Instance.m_RuleMgr.GetLEventRect(ref lLST);
      for (int i = 0; i < ButtonMgr.getSingleton().m_BtList.Count; ++i)
        lLST.Add(ButtonMgr.getSingleton().m_BtList[i].GetTrueRect2());
      MthCardFunc_Bracket lBracket = MthCardFunc_Bracket.GetInstance();
      lLST.AddRange(lBracket.GetLKilZone(lBracket.GetListBracket(1)));
      MouseFingerAdv.SetLEventRect(lLST);
    }
    m_MouseUtil.Update();
    if (MouseFinger.m_IsMultiTouch) {
      MouseFingerAdv.UpdateToucheSlide();
    }
    if (LeavingScene()) {
      return;
    }
    if (m_TutoMgr != null) {
      // The tutorial advances only while it is blocking or when a drag has just ended.
      if ((m_TutoMgr.IsBlocking() || m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)) {
        m_TutoMgr.Update();
      }
    }
  }

  public virtual void ScFixedUpdate() {
    m_MthDecor.FixedUpdate();
  }

  public virtual void ScOnGUI() {
    if (LeavingScene()) {
      return;
    }
  }

  /// <summary>
  /// Called from OnDestroy and also from the DoUpdate branch of Update.
  /// </summary>
  public virtual void ScOnDestroy() {
    ButtonMgr.getSingleton().ClearAllBt();
    ButtonMgr.getSingleton().ClearCache();
  }

  /// <summary>
  /// The base versions only play the click sound; subclasses add the actual behaviour.
  /// </summary>
  protected virtual void OnReplayButtonClicked() {
    ScBase.PlayClickButtonSound();
  }

  protected virtual void OnUndoMoveClicked() {
    ScBase.PlayClickButtonSound();
  }

  public virtual void SetAvatarState(MthDecorAvatar.State _state, MthCardBase _Card = null) {
  }

  public static int TouchCount;
}
