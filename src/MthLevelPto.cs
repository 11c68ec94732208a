/*
 * Holds one level of an equation card game and converts it to and from the nested dictionaries
 * that MiniJSON reads and writes. SetDataFromJson wraps the level's config dictionary in the
 * private JsonLevelData decoder. That decoder throws when a required key is missing or has the
 * wrong type, and falls back to defaults for optional keys. The decoded string and position lists
 * are then turned into card groups for the equation line and the best solution. DataToJson writes
 * the same keys back under a root holding "levelId" and "config". CopyTo makes a deep copy by
 * serializing that output to text and decoding it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using MiniJSON;
using UnityEngine;

/// equation with number and letter
/// 
public class MthLevelPto // Json + Level, because all of its fields are used by both decoder and encoders
{
    private static Logger m_Logger = LogManager.getLogger(typeof(MthLevelPto), Level.Error);

    /// <summary>
    /// One equation element. m_Txt is the card text from JSON, m_Pos comes from "position"
    /// (best-solution entries leave it at zero), and m_IsPositiv and m_Meeb are filled by
    /// MthCardDecoder.Decode from m_Txt.
    /// </summary>
    public class StringPos
    {
        public string m_Txt;
        public Vector2 m_Pos;
        public bool m_IsPositiv;
        public MthCardBase m_Meeb;
    }

    /// <summary>
    /// Decoded by matching the enum names exactly against the "historyMode" string, so numeric
    /// values never appear in JSON. NoHelp takes the implicit value 5.
    /// </summary>
    public enum HistoryMode
    {
        No = 0
        , NextLineAutomatic = 1
        , NextLineHighlighted = 2
        , NextLineCorrection = 3
        , NextLineNoCorrection = 4
        ,NoHelp
    }
    public enum DeckMode
    {
        All = 0
        , Board
        , Selected
    }

    /// <summary>
    /// Immutable timer settings. When the level has no "timer" object, m_InUse is false and
    /// m_TimeMax is -1 from DecodeTimer, or 0 from CreateEmptyLvlPto.
    /// </summary>
    public class TimerData
    {
        public readonly bool m_InUse;
        public readonly int m_TimeMax;// in seconds
        public readonly bool m_IsVisible;

        internal TimerData(bool _InUse, int _TimeMax, bool _TimerIsVisible)
        {
            m_InUse = _InUse;
            m_TimeMax = _TimeMax;
            m_IsVisible = _TimerIsVisible;
        }
    }

    /// <summary>
    /// Reads one level config dictionary. Required lookups throw "Missing &lt;name&gt;" when the
    /// key is absent, and the As* helpers throw when a present value has another type. A null value
    /// skips the type check, so AsList and AsString return null for it.
    /// </summary>
    private class JsonLevelData
    {
        private IDictionary<string, object> m_LevelData;

        internal JsonLevelData(IDictionary<string, object> _LevelData)
        {
            m_LevelData = _LevelData;
        }

        /// <summary>
        /// Returns null, not string.Empty, when "introTuto" is absent.
        /// </summary>
        internal string IntroTuto()
        {
            string _Ret = DecodeOptionalString("introTuto", null);
            return _Ret;
        }
        /// <summary>
        /// The expression decoders and DecodeDeck append to the given list without clearing it,
        /// unlike DecodeRules. Decoding into an object that already holds elements therefore adds
        /// to them.
        /// </summary>
        internal void DecodeExpressionLeft(List<StringPos> _LStringPos)
        {
            DecodeExpression(_LStringPos, "expressionLeft");
        }

        internal void DecodeExpressionRight(List<StringPos> _LStringPos)
        {
            DecodeExpression(_LStringPos, "expressionRight");
        }

        private void DecodeExpression(List<StringPos> _LStringPos, string _ExpressionName)
        {
            List<object> _Elements = RequiredListObjectField(m_LevelData, _ExpressionName);
            JsonDecodeExpression(_LStringPos, _Elements);
        }

        /// <summary>
        /// Each rule's "config" string sets two flags. An empty string means unused. "auto" means
        /// used and automatic. Any other non-empty value, such as "notauto" written by DataToJson,
        /// means used but not automatic. Every element must be a dictionary, or the foreach cast
        /// throws.
        /// </summary>
        internal void DecodeRules(List<RlRuleMgr.RuleInfo> _LRules)
        {
            List<object> _Elements = (List<object>)m_LevelData["rules"];
            if (_Elements == null)
            {
                throw new Exception("Missing rules");
            }
            _LRules.Clear(); // _LRules.Capacity don't change
            foreach (IDictionary<string, object> _data in _Elements)
            {
                RlRuleMgr.RuleInfo _rule = new RlRuleMgr.RuleInfo();
                _rule.m_Txt = RequiredStringField(_data, "name");
                string _Auto = RequiredStringField(_data, "config");
                _rule.m_Used = _Auto != string.Empty;
                _rule.m_Auto = _Auto == "auto";
                _LRules.Add(_rule);
            }
        }
        /// <summary>
        /// Each element must be a dictionary holding "elt" (card text) and "position", a list whose
        /// index 0 is x and index 1 is y. Both coordinates must unbox as int. The card text is
        /// decoded here, so card types must be set up before this runs.
        /// </summary>
        private void JsonDecodeExpression(List<StringPos> _LStringPos, List<object> _Elements)
        {
            foreach (object _object in _Elements)
            {
                IDictionary<string, object> _data = (IDictionary<string, object>)_object;
                StringPos _expression = new StringPos();
                _expression.m_Txt = (string)_data["elt"];
                List<object> _Pos = (List<object>)_data["position"];
                _expression.m_Pos.x = (int)_Pos[0];
                _expression.m_Pos.y = (int)_Pos[1];
                _expression.m_Meeb = MthCardDecoder.Decode(ref _expression.m_IsPositiv, _expression.m_Txt);

                _LStringPos.Add(_expression);
            }

        }

        /// <summary>
        /// "timer" is optional, but once present both "duration" (seconds) and "visible" are
        /// required. A value that is not a dictionary fails the cast.
        /// </summary>
        internal TimerData DecodeTimer()
        {
            IDictionary<string, object> _data = (IDictionary<string, object>)OptionalField(m_LevelData, "timer", null);
            if (_data != null)
            {
                int _DurationInSeconds = RequiredIntField(_data, "duration");
                bool _Visible = RequiredBooleanField(_data, "visible");
                TimerData _Ret = new TimerData(true, _DurationInSeconds, _Visible);
                return _Ret;
            }
            else
            {
                return new TimerData(false, -1, false);
            }
        }

        /// <summary>
        /// Copies the "deck" strings in order. The foreach casts each element to string, so a
        /// non-string element throws InvalidCastException.
        /// </summary>
        internal void DecodeDeck(List<string> _LStrings)
        {
            List<object> _Strings = (List<object>)m_LevelData["deck"];
            if (_Strings == null)
            {
                throw new Exception("Missing deck");
            }
            JsonDecodeStringList(_LStrings, _Strings);
        }

        private void JsonDecodeStringList(List<string> _LStrings, List<object> _Strings)
        {
            foreach (string _s in _Strings)
            {
                _LStrings.Add(_s);
            }
        }

        /// <summary>
        /// Checks presence only. A key that is present with a null value returns null rather than
        /// throwing.
        /// </summary>
        private static object RequiredField(IDictionary<string, object> _Data, string _Name)
        {
            if (_Data.ContainsKey(_Name))
            {
                return _Data[_Name];
            }
            else
            {
                throw new Exception("Missing " + _Name);
            }
        }

        /// <summary>
        /// The type test runs only for non-null values. A boxed int passes, and any other boxed
        /// type throws with the field name.
        /// </summary>
        private static int AsInt(string _Name, object b)
        {
            if (b != null)
            {
                if (!(b is int))
                {
                    throw new Exception("Expected " + _Name + " of type int");
                }
            }
            return (int)b;
        }
        private static bool AsBool(string _Name, object b)
        {
            if (b != null)
            {
                if (!(b is bool))
                {
                    throw new Exception("Expected " + _Name + " of type bool but was " + b.GetType());
                }
            }
            return (bool)b;
        }
        private static List<object> AsList(string _Name, object b)
        {
            if (b != null)
            {
                if (!(b is List<object>))
                {
                    throw new Exception("Expected " + _Name + " of type List<object> but was " + b.GetType());
                }
            }
            return (List<object>)b;
        }
        private static string AsString(string _Name, object b)
        {
            if (b != null)
            {
                if (!(b is string))
                {
                    throw new Exception("Expected " + _Name + " of type String but was " + b.GetType());
                }
            }
            return (string)b;
        }

        /// <summary>
        /// The Required* helpers chain a presence check and a type check, so a missing key and a
        /// wrongly typed key give different messages.
        /// </summary>
        private static int RequiredIntField(IDictionary<string, object> _Data, string _Name)
        {
            return AsInt(_Name, RequiredField(_Data, _Name));
        }
        private static bool RequiredBooleanField(IDictionary<string, object> _Data, string _Name)
        {
            return AsBool(_Name, RequiredField(_Data, _Name));
        }
        private List<object> RequiredListObjectField(IDictionary<string, object> _Data, string _Name)
        {
            return AsList(_Name, RequiredField(_Data, _Name));
        }
        private string RequiredStringField(IDictionary<string, object> _Data, string _Name)
        {
            return AsString(_Name, RequiredField(_Data, _Name));
        }
        /// <summary>
        /// The default is used only when the key is absent. A key present with a null value yields
        /// null, not the default.
        /// </summary>
        private object OptionalField(IDictionary<string, object> _Data, string _Name, object _DefaultValue)
        {
            if (_Data.ContainsKey(_Name))
            {
                return _Data[_Name];
            }
            else
            {
                return _DefaultValue;
            }
        }
        /// <summary>
        /// The int default is boxed here, so it always passes AsInt's type check.
        /// </summary>
        private int OptionalIntField(IDictionary<string, object> _Data, string _Name, int _DefaultValue)
        {
            return AsInt(_Name, OptionalField(_Data, _Name, _DefaultValue));
        }
        private bool OptionalBooleanField(IDictionary<string, object> _Data, string _Name, bool _DefaultValue)
        {
            return AsBool(_Name, OptionalField(_Data, _Name, _DefaultValue));
        }
        private List<object> OptionalListObjectField(IDictionary<string, object> _Data, string _Name, List<object> _DefaultValue)
        {
            return AsList(_Name, OptionalField(_Data, _Name, _DefaultValue));
        }
        private string OptionalStringField(IDictionary<string, object> _Data, string _Name, string _DefaultValue)
        {
            return AsString(_Name, OptionalField(_Data, _Name, _DefaultValue)); ;
        }

        /// <summary>
        /// The match is exact and case-sensitive. DataToJson writes
        /// m_PreferedCardType.ToString().ToLower(), so CardType.Letter round-trips as "letter". Any
        /// other text throws.
        /// </summary>
        internal MthCardPto.CardType DecodePreferedCardType()
        {
            string _Raw = RequiredStringField(m_LevelData, "preferedCardType");
            if (_Raw == "transparent")
            {
                return MthCardPto.CardType.Transparent;
            }
            if (_Raw == "letter")
            {
                return MthCardPto.CardType.Letter;
            }
            if (_Raw == "pokemon")
            {
                return MthCardPto.CardType.Pokemon;
            }
            throw new Exception("Unknown preferedCardType: " + _Raw);
        }

        internal bool DecodeFormatInLine()
        {
            return RequiredBooleanField(m_LevelData, "formatInLine");
        }

        internal bool DecodeOptionalBool(string _Name, bool _DefaultValue)
        {
            return OptionalBooleanField(m_LevelData, _Name, _DefaultValue);
        }

        internal int DecodeOptionalInt(string _Name, int _DefaultValue)
        {
            return OptionalIntField(m_LevelData, _Name, _DefaultValue);
        }

        internal string DecodeOptionalString(string _Name, string _DefaultValue)
        {
            return OptionalStringField(m_LevelData, _Name, _DefaultValue);
        }

        /// <summary>
        /// Guidance is on unless the level sets "guidance" to false.
        /// </summary>
        internal bool DecodeGuidance()
        {
            return OptionalBooleanField(m_LevelData, "guidance", true);
        }

        /// <summary>
        /// Absent keys default to "No". Unknown strings also fall back to No instead of throwing.
        /// For example, "NextLineHighlighted" returns the mode with value 2, while "2" or
        /// "nextlinehighlighted" return No.
        /// </summary>
        internal HistoryMode DecodeHistoryMode()
        {
            string _Raw = OptionalStringField(m_LevelData, "historyMode", HistoryMode.No.ToString());


            foreach (HistoryMode _mode in Enum.GetValues(typeof(HistoryMode)))
            {
                if (_mode.ToString().Equals(_Raw))
                {
                    return _mode;
                }
            }


            return HistoryMode.No;
        }
        /// <summary>
        /// Same name lookup as DecodeHistoryMode. Both an absent key and an unknown string give
        /// DeckMode.Selected.
        /// </summary>
        internal DeckMode DecodeDeckMode()
        {
            string _Raw = OptionalStringField(m_LevelData, "deckMode", DeckMode.Selected.ToString());


            foreach (DeckMode _mode in Enum.GetValues(typeof(DeckMode)))
            {
                if (_mode.ToString().Equals(_Raw))
                {
                    return _mode;
                }
            }


            return DeckMode.Selected;
        }
        internal bool DecodeDisplayRemainingMoves()
        {
            return RequiredBooleanField(m_LevelData, "displayRemainingMoves");
        }

        internal int DecodeBestCount()
        {
            return RequiredIntField(m_LevelData, "bestCount");
        }

        internal string DecodeBackgroundImage()
        {
            return RequiredStringField(m_LevelData, "backgroundImage");
        }

        /// <summary>
        /// "bestSolution" is read through the dictionary indexer. Its entries are plain card
        /// strings with no positions.
        /// </summary>
        internal void DecodeBestSolution(List<StringPos> _LBestSolution)
        {
            List<object> _Strings = (List<object>)m_LevelData["bestSolution"];
            DecodeBestSolution(_LBestSolution, _Strings);
        }

        /// <summary>
        /// Any non-string entry aborts the whole decode. Entries that were already appended stay in
        /// the list.
        /// </summary>
        private void DecodeBestSolution(List<StringPos> _LStringPos, List<object> _Elements)
        {
            foreach (object _object in _Elements)
            {
                if (!(_object is string))
                {
                    throw new Exception("Expected BestSolution of type array of string");
                }
                string _data = (string)_object;
                StringPos _expression = new StringPos();
                _expression.m_Txt = _data;
                _expression.m_Meeb = MthCardDecoder.Decode(ref _expression.m_IsPositiv, _expression.m_Txt);
                _LStringPos.Add(_expression);
            }
        }
    }
    // from UI -> to Json

    public string m_FullName;
    /// <summary>
    /// Composite card definitions. SetDataFromJson registers each one into the static
    /// MthCardCardBank.m_LCardCpx before decoding. They are not written by DataToJson, so CopyTo
    /// does not carry them.
    /// </summary>
    public List<MthCardCpxPto> m_LCardCpx = new List<MthCardCpxPto>();
    /// <summary>
    /// Private so that changes go through SetPreferedCardType, which also calls
    /// MthCardBk.CreateLCardNumLetter.
    /// </summary>
    private MthCardPto.CardType m_PreferedCardType;
    public string m_IntroTuto;
    public List<StringPos> m_LLeftEqt = new List<StringPos>();
    public List<StringPos> m_LRightEqt = new List<StringPos>();
    public List<string> m_LDeckCardStr = new List<string>();
    public List<RlRuleMgr.RuleInfo> m_LRule = new List<RlRuleMgr.RuleInfo>();
    /// <summary>
    /// Null until decoded or set by CreateEmptyLvlPto. IsGaugeDisplayed checks for that.
    /// </summary>
    public TimerData m_Timer;
    public bool m_DisplayRemainingMoves;
    public bool m_FormatInLine;
    public bool m_FxShowChains;
    public bool m_FxDrawXParticles;
    public bool m_FxDrawBox;
    public bool m_FxRadar;

    /// <summary>
    /// Fields with initializers keep these values only until SetDataFromJson overwrites them,
    /// either with decoded values or with that method's own defaults.
    /// </summary>
    public bool m_Guidance;
    public bool m_CardHoleMode = false;
    public bool m_OneCardInDeck = false;
    public bool m_FxCrack = false;
    public bool m_SoundCrack = false;
    public bool m_DisplayLeftSideOnly = false;
    public bool m_DisplayHorizontaly = true;
    public HistoryMode m_HistoryMode;
    public int m_BestCountPossible; // min nbr card to validate the level
    public DeckMode m_DeckMode = DeckMode.Selected;
    /// <summary>
    /// Built from m_LBestSolution only when that list is non-empty and equations are created.
    /// Otherwise it stays null.
    /// </summary>
    public MthCardGroupAdd m_BestSolution;
    public List<StringPos> m_LBestSolution = new List<StringPos>();
    public string m_BackgroundImage = string.Empty;

    /// <summary>
    /// CreateEqtLine replaces both sides. CreateEmptyLvlPto replaces the whole line.
    /// </summary>
    public MthCardLine m_EqtLine = new MthCardLine();

    ///// META DATA
    /// 
    public string m_LevelId; // Example "level-23" // metadata
    public int m_NbrStarsRequired = 0; // metadata // Required to unlock the level
    /// <summary>
    /// Held in seconds but stored in JSON as whole milliseconds. For example, 1.25 is written as
    /// 1250 and read back as 1250 / 1000f = 1.25. 0.0015 truncates to 1 and comes back as 0.001.
    /// </summary>
    public float m_DelayBeforeCardApparition = 0f;
    public string m_NewPowerKey = string.Empty;
    public bool m_ShowStarNbCoup = true;
    public bool m_ShowStarYum = true;
    /// <summary>
    /// Filled only by ReadJsonText and drawn by OnGUISeeText.
    /// </summary>
    private string[] m_TheLines;
    private static string m_DefaultPath = "./Target/";

    internal MthLevelPto()
    {
    }

    /// <summary>
    /// Builds a level without JSON. The left side, the right side and the best-solution list each
    /// hold one MthCardBk.m_CardZero. The timer is off and the deck mode is Board. Because the
    /// equation line is built directly here, SetPreferedCardType is not called and m_BestSolution
    /// stays null.
    /// </summary>
    public static MthLevelPto CreateEmptyLvlPto()
    {
        MthLevelPto _ret = new MthLevelPto();
        _ret.m_BackgroundImage = string.Empty;
        _ret.m_BestCountPossible = 0;
        _ret.m_DisplayRemainingMoves = true;
        _ret.m_FormatInLine = false;
        _ret.m_FullName = string.Empty;
        _ret.m_FxDrawBox = true;
        _ret.m_FxDrawXParticles = true;
        _ret.m_FxRadar = true;
        _ret.m_FxShowChains = false;
        _ret.m_Guidance = true;
        _ret.m_HistoryMode = HistoryMode.No;
        _ret.m_IntroTuto = string.Empty;
        _ret.m_LBestSolution = new List<StringPos>();
        _ret.m_CardHoleMode = false; ;
        _ret.m_DeckMode = DeckMode.Board;
        _ret.m_NbrStarsRequired = 0;
        _ret.m_LBestSolution.Add(MthCardBk.m_CardZero.ToStrPos());
        _ret.m_LDeckCardStr = new List<string>();
        _ret.m_LevelId = string.Empty;
        _ret.m_LLeftEqt = new List<StringPos>();
        _ret.m_LLeftEqt.Add(MthCardBk.m_CardZero.ToStrPos());
        _ret.m_LRightEqt = new List<StringPos>();
        _ret.m_LRightEqt.Add(MthCardBk.m_CardZero.ToStrPos());
        _ret.m_LRule = new List<RlRuleMgr.RuleInfo>();
        _ret.m_PreferedCardType = MthCardPto.CardType.Pokemon;
        _ret.m_Timer = new TimerData(false, 0, false);

        MthCardLine _LineEmpty = new MthCardLine();
        _LineEmpty.m_LeftSide = new MthCardGroupAdd(); _LineEmpty.m_LeftSide.Add(MthCardBk.m_CardZero);
        _LineEmpty.m_RightSide = new MthCardGroupAdd(); _LineEmpty.m_RightSide.Add(MthCardBk.m_CardZero);
        _ret.m_EqtLine = _LineEmpty;


        return _ret;
    }


    public static MthLevelPto BuildFromJson(IDictionary<string, object> _LevelData, string _FileName, string _LevelId, bool _DoCreateEquation)
    {
        string _LevelNameForLog = _FileName + "/" + _LevelId;
        MthLevelPto _ret = new MthLevelPto();
        _ret.m_LevelId = _LevelId;
        _ret.m_FullName = _LevelNameForLog;
        _ret.SetDataFromJson(_LevelData, _DoCreateEquation);

        // ToPrettyJson runs on every call, because arguments are evaluated before Debug is
        // entered.
        m_Logger.Debug("Instantiated Level: {0}, {1}", _ret.m_FullName, _ret.ToPrettyJson());
        return _ret;
    }

    private string ToPrettyJson()
    {
        IDictionary<string, object> _data = DataToJson();
        m_Logger.Debug("MyJson: Count {0}", _data.Count);
        return Json.Serialize(_data, true);
    }

    /// to get the name
    public string FullLevelName() 
    {      
        return m_FullName;
    }

    /// <summary>
    /// The parsed top-level object goes straight to SetDataFromJson, so this text must be the
    /// config object itself, not the root with "levelId" and "config". Splitting on '\n' leaves any
    /// '\r' at the end of each line.
    /// </summary>
    internal void ReadJsonText(string _Txt)
    {
        m_TheLines = _Txt.Split('\n');
        IDictionary<string, object> _LevelData = (IDictionary<string, object>)Json.Deserialize(_Txt);

        SetDataFromJson(_LevelData);

    }

    /// <summary>
    /// Positions are floored to ints to match the int casts in JsonDecodeExpression. For example,
    /// 3.7 becomes 3 and -0.5 becomes -1.
    /// </summary>
    private List<IDictionary<string, object>> ExprToJson(List<StringPos> _ExprList)
    {
        List<IDictionary<string, object>> _Ret = new List<IDictionary<string, object>>();
        foreach (StringPos _Expression in _ExprList)
        {
            IDictionary<string, object> _Dict = new Dictionary<string, object>();
            _Dict.Add("elt", _Expression.m_Txt);
            List<object> _Pos = new List<object>();
            _Pos.Add(Mathf.FloorToInt(_Expression.m_Pos.x));
            _Pos.Add(Mathf.FloorToInt(_Expression.m_Pos.y));
            _Dict.Add("position", _Pos);
            _Ret.Add(_Dict);
        }
        return _Ret;
    }

    /// <summary>
    /// Writes every key that SetDataFromJson reads, in the formats it expects, so the output can be
    /// decoded again. m_FullName, m_LCardCpx, m_EqtLine and m_BestSolution are not written, because
    /// decoding rebuilds them from the lists.
    /// </summary>
    public IDictionary<string, object> DataToJson()
    {

        IDictionary<string, object> _Root = new Dictionary<string, object>();
        _Root.Add("levelId", m_LevelId);

        IDictionary<string, object> _LevelData = new Dictionary<string, object>();
        // When the text is empty, "introTuto" is left out, and decoding that output then gives
        // null.
        if (m_IntroTuto != string.Empty)
        {
            _LevelData.Add("introTuto", m_IntroTuto);
        }
        _LevelData.Add("expressionLeft", ExprToJson(m_LLeftEqt));
        _LevelData.Add("expressionRight", ExprToJson(m_LRightEqt));
        _LevelData.Add("deck", m_LDeckCardStr);
        /// RULES
        List<IDictionary<string, object>> _LRulesObj = new List<IDictionary<string, object>>();
        foreach (RlRuleMgr.RuleInfo _rule in m_LRule)
        {
            IDictionary<string, object> _RuleObj = new Dictionary<string, object>();
            _RuleObj.Add("name", _rule.m_Txt);
            // Reverses DecodeRules: unused becomes "", used and automatic becomes "auto", used but
            // not automatic becomes "notauto".
            string _State = string.Empty;
            if (_rule.m_Used)
            {
                _State = _rule.m_Auto ? "auto" : "notauto";

            }
            _RuleObj.Add("config",_State);
            _LRulesObj.Add(_RuleObj);
        }
        _LevelData.Add("rules", _LRulesObj);
        /// RULES
        _LevelData.Add("preferedCardType", m_PreferedCardType.ToString().ToLower());
        // The timer is omitted when not in use, which DecodeTimer reads back as m_InUse false.
        if (m_Timer.m_InUse)
        {
            IDictionary<string, object> _TimerDict = new Dictionary<string, object>();
            _TimerDict.Add("duration", m_Timer.m_TimeMax);
            _TimerDict.Add("visible", m_Timer.m_IsVisible ? true : false);
            _LevelData.Add("timer", _TimerDict);
        }
        _LevelData.Add("displayRemainingMoves", m_DisplayRemainingMoves ? true : false);
        _LevelData.Add("formatInLine", m_FormatInLine ? true : false);
        _LevelData.Add("guidance", m_Guidance ? true : false);




        // The enum name is written, which is the exact string DecodeHistoryMode and DecodeDeckMode
        // match.
        _LevelData.Add("historyMode", m_HistoryMode.ToString());
        _LevelData.Add("bestCount", m_BestCountPossible);
        _LevelData.Add("cardHole", m_CardHoleMode);
        _LevelData.Add("OneCardInDeck", m_OneCardInDeck);
        _LevelData.Add("LeftSideOnly", m_DisplayLeftSideOnly);
        _LevelData.Add("DisplayHorizontaly", m_DisplayHorizontaly);
        _LevelData.Add("NbrStarsRequired", m_NbrStarsRequired);
        _LevelData.Add("newpower", m_NewPowerKey);

        // Only the card texts are written, matching DecodeBestSolution, which reads plain strings
        // and leaves positions at zero.
        List<string> _LBestSolution = new List<string>();
        foreach (StringPos _strPos in m_LBestSolution)
        {
            _LBestSolution.Add(_strPos.m_Txt);
        }
        _LevelData.Add("bestSolution", _LBestSolution);
        _LevelData.Add("backgroundImage", m_BackgroundImage);
        _LevelData.Add("drawXParticles", m_FxDrawXParticles ? true : false);
        _LevelData.Add("drawFxBox", m_FxDrawBox ? true : false);
        _LevelData.Add("radar", m_FxRadar ? true : false);
        _LevelData.Add("showChains", m_FxShowChains ? true : false);
        _LevelData.Add("crack", m_FxCrack ? true : false);
        _LevelData.Add("soundCrack", m_SoundCrack ? true : false);
        _LevelData.Add("ShowStarYum", m_ShowStarYum);
        _LevelData.Add("ShowStarNbCoup", m_ShowStarNbCoup);
        _LevelData.Add("deckMode", m_DeckMode.ToString());
        // Seconds are converted to whole milliseconds, and the fraction is truncated by the int
        // cast.
        _LevelData.Add("DelayBeforeCardApparition", (int)(m_DelayBeforeCardApparition*1000));
        _Root.Add("config", _LevelData);
        return _Root;
    }

    /// <summary>
    /// The order matters. Composite cards are registered first, before any card text is decoded.
    /// "formatInLine" is read before the effect flags whose defaults depend on it. The card type is
    /// set before CreateEqtLine. EnsureValid runs last, once the timer and remaining-moves flags
    /// are known.
    /// </summary>
    public void SetDataFromJson(IDictionary<string, object> _LevelData, bool _DoCreateEquation = true)
    {
        DeclareCarteComposee();

        JsonLevelData _Data = new JsonLevelData(_LevelData);
        m_IntroTuto = _Data.IntroTuto();
        // Skipping this block leaves the equation lists, deck and rules as they were before the
        // call.
        if (_DoCreateEquation)
        {
            _Data.DecodeExpressionLeft(m_LLeftEqt);
            _Data.DecodeExpressionRight(m_LRightEqt);
            _Data.DecodeDeck(m_LDeckCardStr);
            _Data.DecodeRules(m_LRule);
        }
        m_Timer = _Data.DecodeTimer();
        m_DisplayRemainingMoves = _Data.DecodeDisplayRemainingMoves();
        if (_DoCreateEquation)
        {
            SetPreferedCardType(_Data.DecodePreferedCardType());
        }
        m_FormatInLine = _Data.DecodeFormatInLine();
        // Effect defaults follow "formatInLine". When it is true and the keys are absent,
        // drawXParticles is true, drawFxBox is false and radar is true. When it is false, each of
        // these flips.
        m_FxDrawXParticles = _Data.DecodeOptionalBool("drawXParticles", m_FormatInLine);
        m_FxDrawBox = _Data.DecodeOptionalBool("drawFxBox", !m_FormatInLine);
        m_FxRadar = _Data.DecodeOptionalBool("radar", m_FormatInLine);
        m_FxShowChains = _Data.DecodeOptionalBool("showChains", false);
        m_FxCrack = _Data.DecodeOptionalBool("crack", false);
        m_SoundCrack = _Data.DecodeOptionalBool("soundCrack", false);
        m_ShowStarYum = _Data.DecodeOptionalBool("ShowStarYum", true);
        m_ShowStarNbCoup = _Data.DecodeOptionalBool("ShowStarNbCoup", true);

        m_Guidance = _Data.DecodeGuidance();
        m_HistoryMode = _Data.DecodeHistoryMode();
        m_BestCountPossible = _Data.DecodeBestCount();
        if (_DoCreateEquation)
        {
            _Data.DecodeBestSolution(m_LBestSolution);
        }
        m_BackgroundImage = _Data.DecodeBackgroundImage();
        m_DeckMode = _Data.DecodeDeckMode();
        m_CardHoleMode = _Data.DecodeOptionalBool("cardHole", false);
        m_OneCardInDeck = _Data.DecodeOptionalBool("OneCardInDeck", false);
        m_DisplayLeftSideOnly = _Data.DecodeOptionalBool("LeftSideOnly", false);
        m_DisplayHorizontaly = _Data.DecodeOptionalBool("DisplayHorizontaly", true);
        m_NewPowerKey = _Data.DecodeOptionalString("newpower", string.Empty);
        // Builds the card groups from the StringPos lists decoded above.
        if (_DoCreateEquation)
        {
            CreateEqtLine();
            CreateBestSolution();
        }

        m_NbrStarsRequired = _Data.DecodeOptionalInt("NbrStarsRequired",0);
        // The JSON value must be an int of milliseconds. For example, 500 gives 0.5 seconds.
        m_DelayBeforeCardApparition = _Data.DecodeOptionalInt("DelayBeforeCardApparition",0) / 1000f;
        EnsureValid();
    }

    /// <summary>
    /// A level may show the timer or the remaining moves, not both. IsGaugeDisplayed is true when
    /// either is shown.
    /// </summary>
    private void EnsureValid()
    {
        if (m_DisplayRemainingMoves && m_Timer.m_IsVisible)
        {
            throw new Exception("Invalid Level Data for Level "+ m_FullName+": can't have both visible Timer and displayRemainingMoves activated");
        }
    }

    /// GaugeDisplayed <=> TimeDisplayed or MoveNumDisplayed
    public bool IsGaugeDisplayed()
    {
        // Before any decode, m_Timer is null and no gauge is reported.
        if (m_Timer == null)
        {
            return false;
        }
        return m_Timer.m_IsVisible || m_DisplayRemainingMoves;
    }
    /// <summary>
    /// There is no duplicate check on the static list, so each SetDataFromJson call adds every
    /// entry again.
    /// </summary>
    private void DeclareCarteComposee()
    {
        // initialisation des cartes composées
        foreach (MthCardCpxPto _CardCpx in m_LCardCpx)
        {
            MthCardCardBank.EqtCardCpx _cpx = new MthCardCardBank.EqtCardCpx(_CardCpx.m_CardName, _CardCpx.m_Definition);
            MthCardCardBank.m_LCardCpx.Add(_cpx);
        }

    }

    /// <summary>
    /// For each element, the card decoded from its text gets the element's position in m_WL2 and is
    /// appended with its sign. CheckBrackets runs after every append, not once at the end.
    /// </summary>
    private void EquationFromLStringPos(ref MthCardGroupAdd _mcga, List<StringPos> _LSP) 
    {
        MthCardGroupBase.EqtGroupElt _EqtGrpElt;
        foreach (StringPos _sp in _LSP)
        {
            _EqtGrpElt = new MthCardGroupBase.EqtGroupElt();
            _EqtGrpElt.m_Positiv = _sp.m_IsPositiv;
            _EqtGrpElt.m_Value = _sp.m_Meeb;
            _EqtGrpElt.m_Value.m_WL2.x = _sp.m_Pos.x;
            _EqtGrpElt.m_Value.m_WL2.y = _sp.m_Pos.y;

            _mcga.m_LEqtGroupElt.Add(_EqtGrpElt);
            _mcga.CheckBrackets();
        }
    }

    /// <summary>
    /// Fresh groups replace both sides of m_EqtLine, so earlier groups are not reused.
    /// </summary>
    private void CreateEqtLine()
    {
        MthCardGroupAdd _mcgaL = new MthCardGroupAdd();
        EquationFromLStringPos(ref _mcgaL, m_LLeftEqt);
        MthCardGroupAdd _mcgaR = new MthCardGroupAdd();
        EquationFromLStringPos(ref _mcgaR, m_LRightEqt);

        m_EqtLine.m_LeftSide = _mcgaL;
        m_EqtLine.m_RightSide = _mcgaR;
    }

    /// <summary>
    /// An empty best-solution list leaves m_BestSolution unchanged.
    /// </summary>
    private void CreateBestSolution()
    {
        if (m_LBestSolution.Count > 0)
        {
            m_BestSolution = new MthCardGroupAdd();
            EquationFromLStringPos(ref m_BestSolution, m_LBestSolution);
        }

    }
    /// <summary>
    /// Every call also passes the type to MthCardBk.CreateLCardNumLetter, not just the first.
    /// </summary>
    public void SetPreferedCardType(MthCardPto.CardType _Type)
    {
        m_PreferedCardType = _Type;
        MthCardBk.CreateLCardNumLetter(_Type);
    }

    public MthCardPto.CardType GetPreferedCardType()
    {
        return m_PreferedCardType;
    }
    /// <summary>
    /// Draws one label per line, 25 pixels apart, starting at y = 5. For example, the third line is
    /// drawn at y = 55. m_TheLines must already be set by ReadJsonText.
    /// </summary>
    public void OnGUISeeText()
    {
        for (int _I = 0; _I < m_TheLines.Length; _I++)
        {
            GUI.Label(new Rect(10, 5 + _I * 25, 500, 20), m_TheLines[_I]);
        }
    }

    /// NEED to ensure that there no reference by miniJson json decoder
    public void CopyTo(ref MthLevelPto _to)
    {
        // Round-trips through text, so the copy holds freshly decoded objects. Only "config" is
        // decoded, so the copy's m_LevelId and m_FullName stay null, and m_LCardCpx is not copied.
        // _to is replaced by a new instance. The decode creates equations and can throw through
        // EnsureValid.
        string _Intermediate = string.Empty;
        IDictionary<string, object> _CurrentData = (IDictionary<string, object>)DataToJson();
        _Intermediate = Json.Serialize(_CurrentData, false);
        {
            IDictionary<string, object> _copy = (IDictionary<string, object>)Json.Deserialize(_Intermediate);
            IDictionary<string, object> _Configuration = (IDictionary<string, object>)_copy["config"];
            _to = new MthLevelPto();
            _to.SetDataFromJson(_Configuration);
        }
    }


}
