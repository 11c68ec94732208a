/*
 * Builds and serves the textures for the game's cards. MthCardPto holds one card's front and back
 * texture names and takes its CardType from the last letter of its simplified name. It loads
 * images from Resources lazily, or, for animated cards, picks a frame from elapsed time.
 * MthCardBk.Start fills a static list of these cards once, along with digit and button textures,
 * and FindCardPto and FindTexture then look cards up by name in list order, where a leading '-'
 * maps to the back face. MthMultDivResources keeps one cached texture set for multiplication
 * points and fraction bars, chosen by card type, and draws them between given rectangles.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Represent a physic card
/// </summary>
public class MthCardPto
{

    /// <summary>
    /// GetCardTypeFromSimplifiedName only yields Pokemon, Letter or Transparent; Number is still a
    /// valid value, and FindCardPto adds no name suffix for it.
    /// </summary>
    public enum CardType { Pokemon = 0, Letter, Transparent, Number };

    // Logger
    private static Logger m_Logger = LogManager.getLogger(typeof(MthCardPto), Level.Error);

    
    /// <summary>
    /// Two pixel buffers of the given size, allocated only by the (W, H) constructor; the
    /// named-texture constructors leave them null.
    /// </summary>
    public WImColor m_Image;
    public WImColor m_ImInv;

    /// <summary>
    /// Length in seconds of one animation cycle, used by Mathf.Repeat in GetTexture; the animated
    /// constructor sets it to per-image time times image count, e.g. 60 images at 0.032 s give 1.92
    /// s.
    /// </summary>
    public float m_HowLong = 2.0f;
    public float m_HowLongPerImage = 0.2f;

    /// <summary>
    /// FindCardPto and FindTexture match against both names, and the last character of
    /// m_SimplifiedName decides m_CardType.
    /// </summary>
    public string m_CardName;
    public string m_SimplifiedName;
    /// <summary>
    /// Resource names of the front and back faces; for static cards they are appended to a card
    /// folder, for animated cards they are frame prefixes inside Anims/ plus m_DirName.
    /// </summary>
    public string m_TexName;
    public string m_TexInvName;
    /// <summary>
    /// Per-card pixel offsets set by MthCardBk.Start; this class never reads them itself.
    /// </summary>
    public int m_DecalCardX;
    public int m_DecalCardY;


    public CardType m_CardType = CardType.Pokemon;
    /// <summary>
    /// Derived from m_CardType in each named constructor and not recomputed when m_CardType is
    /// later assigned directly.
    /// </summary>
    public bool m_IsTransparent = false;

    public bool m_IsAnim;
    /// <summary>
    /// Loaded lazily by LoadTex; null after FlushTexture until GetTexture or GetNumericTexture
    /// reloads them.
    /// </summary>
    public Texture2D m_TexIma;
    public Texture2D m_TexInv;
    public string m_DirName;
    /// <summary>
    /// Frame count, and the step to which the frame index is rounded down; m_NbSkippedImage is a
    /// divisor in GetTexture and must be at least 1.
    /// </summary>
    public int m_NbImage;
    public int m_NbSkippedImage;
    /// <summary>
    /// One-entry cache holding the resource path of the last frame loaded and that frame, so
    /// repeated calls for the same frame do not reload it.
    /// </summary>
    public string m_AnimLastName;
    public Texture2D m_AnimLastImage;
    /// <summary>
    /// Time.time origin of the animation; left at 0, the cycle counts from game start.
    /// </summary>
    public float m_TimeStart;
    public int m_CurrentImage;

    public MthCardPto(int W, int H)
    {
        m_Image = new WImColor(W, H);
        m_ImInv = new WImColor(W, H);
    }


    /// <summary>
    /// Sets RGB to black on every pixel whose alpha is exactly 0, leaving visible pixels untouched;
    /// a null texture is ignored, and the texture must be readable for GetPixels.
    /// </summary>
    public void AvoidWhiteAlpha(ref Texture2D _Tex)
    {
        if (_Tex == null) return;

        Color[] pixel = _Tex.GetPixels();
        for (int i = 0; i < pixel.Length; ++i)
        {
            if( pixel[i].a == 0 )
            {
                pixel[i].r = pixel[i].g = pixel[i].b = 0;
            }
        }
        // SetPixels changes only the CPU copy; Apply is what sends the edited pixels to the GPU.
        _Tex.SetPixels(pixel);
        _Tex.Apply();
    }

    // classic card texture
    public MthCardPto(string _Name, string _SimplifiedName, 
        string _TexName, string _TexInvName)
    {

        
        // Textures are not loaded here; GetTexture loads them on first use through LoadTex.
        m_CardName = _Name;
        m_SimplifiedName = _SimplifiedName;
        m_TexName = _TexName;
        m_TexInvName = _TexInvName;
        m_IsAnim = false;
     


        // Type comes from the last letter of the simplified name, e.g. "aL" gives Letter and "xT"
        // gives Transparent, and m_IsTransparent follows from it.
        m_CardType = GetCardTypeFromSimplifiedName(_SimplifiedName);
        m_IsTransparent = GetIsTransparentFromCardType(m_CardType);
    }

    // animated texture
    public MthCardPto(string _Name, string _SimplifiedName, 
        string _DirName, int _NbImage,int _NbSkippedImage,float _HowLongPerImage, string _TexName, string _TexInvName)
    {
       
        m_CardName = _Name;
        m_SimplifiedName = _SimplifiedName;

        m_TexName = _TexName;
        m_TexInvName = _TexInvName;

        m_DirName = _DirName;
        m_NbImage = _NbImage;
        m_NbSkippedImage = _NbSkippedImage;
        m_HowLongPerImage = _HowLongPerImage;
        // Cycle length is derived from the frame count, e.g. 13 frames at 0.1 s give 1.3 s;
        // callers may overwrite it afterwards, as Start does for the classic key card.
        m_HowLong = m_HowLongPerImage * m_NbImage;
        m_IsAnim = true;
     
      

        m_CardType = GetCardTypeFromSimplifiedName(_SimplifiedName);
        m_IsTransparent = GetIsTransparentFromCardType(m_CardType);

        // For animated cards LoadTex only clears the frame cache; GetAnimImage then loads frames
        // one at a time.
        LoadTex();
    }

    // unmoving textures
    public MthCardPto(string _Name, string _SimplifiedName, string _TexName)
    {
        
        m_CardName = _Name;
        m_SimplifiedName = _SimplifiedName;
        m_TexName = _TexName;
        // One texture serves both faces unless the branch below swaps the back face.
        m_TexInvName = _TexName;
        m_IsAnim = false;


        m_CardType = GetCardTypeFromSimplifiedName(_SimplifiedName);
        
        // Single-digit Pokemon numbers, negatives included, get a "Neg_Bg" back: "5" or "-3" pass
        // the check, while "42" keeps the same texture on both faces.
        if (m_CardType == CardType.Pokemon)
        {
            int _Number;
            bool _IsANumber = int.TryParse(m_SimplifiedName, out _Number);
            if (_IsANumber && Mathf.Abs(_Number) < 10)
            {
                m_TexInvName = "Neg_Bg";
            }
        }

        m_IsTransparent = GetIsTransparentFromCardType(m_CardType);
    }

    private void LoadTex()
    {
        // Static cards read from the transparent folder when m_CardType is Transparent, otherwise
        // from the regular card folder; a missing resource leaves the field null and is logged.
        if (!m_IsAnim)
        {
            string _Dir = "Images/Cartes/";
            if (m_CardType == CardType.Transparent)
            {
                _Dir = "Images/CartesT/";
            }


            m_TexIma = LoadResource(_Dir + m_TexName, "m_TexIma");
            m_TexInv = LoadResource(_Dir + m_TexInvName, "m_TexInv");
        }
        else
        {
            // Clearing the cached name forces the next GetAnimImage call to load its frame.
            m_AnimLastName = string.Empty;
            m_AnimLastImage = null;
        }
    }

    private static Texture2D LoadResource(string _Path, string _Description)
    {
        m_Logger.Debug("Loading {0}, for: {1}", _Description, _Path);

        // A missing path makes Resources.Load return null, which is logged at error level and
        // returned as is.
        Texture2D _Output = (Texture2D)Resources.Load(_Path);
        if (_Output == null)
        {
            m_Logger.Error("{0} Null {1}", _Description, _Path);
        }

        return _Output;
    }




    // ***************
    // COMMON METHODS
    // ***************
    public Texture2D GetAnimImage(int which, bool _IsRecto)
    {
        // Clamps to the last frame, so when m_HowLong exceeds per-image time times frame count the
        // final frame is held: the classic key card has 13 frames at 0.1 s but a 4 s cycle, so
        // from 1.3 s to 4 s every index of 13 or more shows file 0013.
        if (m_CurrentImage >= m_NbImage)
        {
            m_CurrentImage = m_NbImage - 1;
        }

        string _TextName = (_IsRecto ? m_TexName : m_TexInvName);

        // Frame files are numbered from 1 and padded to four digits: index 18 with prefix "zero"
        // in directory "animZero" gives "Anims/animZero/zero0019".
        string _CompleteName = "Anims/" + m_DirName + "/" + _TextName + (m_CurrentImage + 1).ToString().PadLeft(4, '0');
        // If the path matches the last call, the cached texture is returned without touching
        // Resources.
        if (_CompleteName == m_AnimLastName) { return m_AnimLastImage; }
        m_AnimLastName = _CompleteName;
        m_AnimLastImage = LoadResource(_CompleteName, "m_AnimLastImage");

        return m_AnimLastImage;
    }

    // to call anytime
    public Texture2D GetTexture(bool _IsRecto)
    {
        if (m_IsAnim)
        {
            // For the zero card (60 frames, step 2, 0.032 s): 2.5 s after m_TimeStart, Repeat over
            // 1.92 s leaves 0.58 s, 0.58 / 0.032 = 18.1 truncates to 18, and 18 / 2 * 2 keeps 18;
            // index 19 would also give 18, so only even frames show.
            float strVal = Time.time - m_TimeStart;
            strVal = Mathf.Repeat(strVal, m_HowLong);
            m_CurrentImage = (int)(strVal / m_HowLongPerImage);
            m_CurrentImage = m_CurrentImage / m_NbSkippedImage * m_NbSkippedImage;
            return GetAnimImage(m_CurrentImage, _IsRecto);
        }
        else
        {
            // Reloads both faces if either was flushed or failed to load; a resource that keeps
            // failing is retried and logged on every call.
            if (m_TexIma == null || m_TexInv == null)
            {
                LoadTex();
            }

            if (_IsRecto)
            {
                return m_TexIma;
            }
            else
            {
                return m_TexInv;
            }
        }
    }


    // to call anytime
    public Texture2D GetNumericTexture(float _Value)
    {
        // Only m_TexIma is checked before reloading; the returned digit texture comes from
        // MthCardBk's dictionaries, which Start must already have filled.
        if (m_TexIma == null)
        {
            Debug.Log("reloading numeric texture");
            LoadTex();
        }
        // Keys are the value's string form, and the dictionaries hold only "0", "1" to "9" and
        // "-1" to "-9" (plus "(" and ")" in the plain one), so any other value makes the
        // Dictionary indexer throw KeyNotFoundException; Pokemon cards under 10 in magnitude use
        // the card-folder digits.
        if (m_CardType == CardType.Pokemon && Mathf.Abs(_Value) < 10)
        {
            return MthCardBk.m_TexNumCharsPkmDict[_Value.ToString()];
        }

        return MthCardBk.m_TexNumCharsDict[_Value.ToString()];
    }



    // to be call only by Card Book
    public void FlushTexture()
    {
        // Only drops the references, so the next GetTexture reloads them; the animation frame
        // cache is left as it is.
        if (m_TexIma != null)
        {
            m_Logger.Debug("Flushing TextIma for: " + m_TexName);
            m_TexIma = null;
        }
        if (m_TexInv != null)
        {
            m_Logger.Debug("Flushing TextInv for: " + m_TexName);
            m_TexInv = null;
        }
    }

    //////////
    //  GET
    //////////

    public static CardType GetCardTypeFromSimplifiedName(string _SimplifiedName)
    {
        // Reads only the last character, so the name must be non-empty; "aL" gives Letter, "xT"
        // gives Transparent, and anything else, such as "7" or "Hole", gives Pokemon.
        CardType _CardType = CardType.Pokemon;
        if (_SimplifiedName[_SimplifiedName.Length - 1] == 'T')
        {
            _CardType = CardType.Transparent;
        }
        else if (_SimplifiedName[_SimplifiedName.Length - 1] == 'L')
        {
            _CardType = CardType.Letter;
        }

        return _CardType;
    }

    public static bool GetIsTransparentFromCardType(CardType _CardType)
    {
        return _CardType == CardType.Transparent;
    }
}

/// <summary>
/// Represent the collection of all physic Card (MthCardPto)
/// </summary>
public class MthCardBk
{
    private static Logger m_Logger = LogManager.getLogger(typeof(MthCardBk), Level.Error);
    /// <summary>
    /// Filled once by Start; lookups scan it in insertion order and return the first match, so the
    /// order of the Add calls decides which card wins when names collide.
    /// </summary>
    static List<MthCardPto> m_LCardPto = new List<MthCardPto>();

    /// <summary>
    /// Guards Start so the list and dictionaries are filled only once.
    /// </summary>
    static bool m_StartDone = false;

    public static MthCardEltStr m_CardKey;
    public static MthCardEltNum m_CardZero;
    public static MthCardEltNum m_CardOne;
    public static MthCardEltNum m_CardMinusOne;
    public static MthCardEltBubble m_CardBubble;
    public static MthCardHole m_CardHole;
    public static MthCardCreateCard m_CardCreateCard;
    public static MthCardEltStr m_CardGauffre;
    /// <summary>
    /// Rebuilt by CreateLCardNumLetter; m_LCardLetter also ends with the shared m_CardBubble
    /// instance.
    /// </summary>
    public static List<MthCardBase> m_LCardLetter = new List<MthCardBase>();
    public static List<MthCardBase> m_LCardNum = new List<MthCardBase>();

    // for the multiply and division
    public static Texture2D m_TexButtonEqual = null;
    public static Texture2D m_TexButtonPlus = null;
    public static Texture2D m_TexButtonMinus = null;
    public static Texture2D m_TexDoubleBracket = null;
    /// <summary>
    /// Digit textures keyed by string, filled in Start and read by MthCardPto.GetNumericTexture.
    /// </summary>
    public static Dictionary<string, Texture2D> m_TexNumCharsDict = null;
    public static Dictionary<string, Texture2D> m_TexNumCharsPkmDict = null;


    public static void Start()
    {
        // Repeated calls return at once, so changing PrefMgr.m_Game or m_CardSize after the first
        // call does not rebuild the cards.
        if (m_StartDone) return;
        m_StartDone = true;

        // rem: (28f * PrefMgr.m_CardSize / 72f) :
        // scale depending on the CardSize preference compare to the usual 72 pixel card

        // cards thickness decal



        // Caisse Pandore
        // ***********
        MthCardPto _CardToAdd = new MthCardPto("HoleT", "Hole", "Hole", "Hole");
        // Forcing Transparent after construction makes LoadTex read this card from the transparent
        // folder; m_IsTransparent was already set from the Pokemon type inferred from "Hole".
        _CardToAdd.m_CardType = MthCardPto.CardType.Transparent;
        _CardToAdd.m_DecalCardX = _CardToAdd.m_DecalCardY = 0;
        m_LCardPto.Add(_CardToAdd);

        // Both branches register the key under simplified name "x"; Dream mode uses a static
        // image, Classic mode a 13-frame animation.
        if (PrefMgr.m_Game == PrefMgr.Game.Dream)
        {
            _CardToAdd = new MthCardPto("Key", "x", "Squirrel", "Squirrel");
            _CardToAdd.m_DecalCardX = 0;
        }
        else // Classic mode
        {
            _CardToAdd = new MthCardPto("Key", "x", "animCarteCaisse", 13, 1, 0.1f, "caisse_", "caisseDos_");
            // Overrides the derived 1.3 s cycle, so the animation plays once in 1.3 s and then
            // holds its last frame until 4 s.
            _CardToAdd.m_HowLong = 4;
            _CardToAdd.m_DecalCardX = 0;
        }
        
        _CardToAdd.m_DecalCardY = 0;
        m_LCardPto.Add(_CardToAdd);

        _CardToAdd = new MthCardPto("KeyL", "xL", "N_X", "Neg_X");
        _CardToAdd.m_DecalCardX = _CardToAdd.m_DecalCardY = 0;
        m_LCardPto.Add(_CardToAdd);

        _CardToAdd = new MthCardPto("KeyT", "xT", "XPos_t", "XNeg_t");
        _CardToAdd.m_DecalCardX = _CardToAdd.m_DecalCardY = 0;
        m_LCardPto.Add(_CardToAdd);


        


        // diagonalisation cases
        _CardToAdd = new MthCardPto("Gauffre", "Gauffre", "N_gauffre", "N_gauffre");
        _CardToAdd.m_DecalCardX = _CardToAdd.m_DecalCardY = 0;
        _CardToAdd.m_IsTransparent = true; // to have a non transparent but colored looking... (different from the other color card)
        m_LCardPto.Add(_CardToAdd);

        // bulle de pensée
        _CardToAdd = new MthCardPto("Bubble", "Bubble", "N_Bubble", "N_BubbleNeg");
        _CardToAdd.m_DecalCardX = _CardToAdd.m_DecalCardY = 0;
        m_LCardPto.Add(_CardToAdd);

        _CardToAdd = new MthCardPto("CreateCard", "CreateCard", "N_Bg", "Neg_Bg");
        _CardToAdd.m_DecalCardX = _CardToAdd.m_DecalCardY = 0;
        m_LCardPto.Add(_CardToAdd);


        // letters a -> m
        string _StrMinus = "abcdefghijklm";
        string _StrMaj = "ABCDEFGHIJLKM";// can't use N because duplicate with the numerical zero card

        string _CharMinus;
        string _CharMaj;
        MthCardPto _CardPto;
        // Each letter a to m gets a Pokemon card with a thickness offset; because of the j < 10
        // test, only a to j also get Letter ("aL") and Transparent ("aT") variants.
        for (int j = 0; j < _StrMinus.Length; ++j)
        {
            _CharMinus = _StrMinus.Substring(j, 1);
            _CharMaj = _StrMaj.Substring(j, 1);

            _CardPto = new MthCardPto("C" + (j + 1), _CharMinus, "C" + (j + 1), "C" + (j + 1) + "b");
            // Scales 28 px of a 72 px card to the preferred size, rounded up: m_CardSize 72 gives
            // 28, and 100 gives 38.9, rounded to 39.
            _CardPto.m_DecalCardX = Mathf.CeilToInt(28f * PrefMgr.m_CardSize / 72f);
			_CardPto.m_DecalCardY = 0;
			m_LCardPto.Add(_CardPto);

            if (j < 10)
            {
                _CardPto = new MthCardPto("C" + (j + 1) + "L", _CharMinus + "L", "N_" + _CharMaj, "Neg_" + _CharMaj);
                _CardPto.m_DecalCardX = 0;
                _CardPto.m_DecalCardY = 0;
                m_LCardPto.Add(_CardPto);

                _CardPto = new MthCardPto("C" + (j + 1) + "T", _CharMinus + "T", _CharMaj + "Pos_t", _CharMaj + "Neg_t");
                _CardPto.m_DecalCardX = 0;
                _CardPto.m_DecalCardY = 0;
                m_LCardPto.Add(_CardPto);
            }
        }


        _CharMinus = "z";
        _CharMaj = "Z";
        // z reuses the a card's textures in all three styles.
        _CardPto = new MthCardPto("CZ", _CharMinus, "C1", "C1b");
        _CardPto.m_DecalCardX = Mathf.CeilToInt(28f * PrefMgr.m_CardSize / 72f);
        _CardPto.m_DecalCardY = 0;
        m_LCardPto.Add(_CardPto);
        _CardPto = new MthCardPto("CZL", _CharMinus + "L", "N_A", "Neg_A");
        _CardPto.m_DecalCardX = 0;
        m_LCardPto.Add(_CardPto);
        _CardPto = new MthCardPto("CZT", _CharMinus + "T", "APos_t", "ANeg_t");
        // No offsets are set here, so this card keeps the default 0.
        m_LCardPto.Add(_CardPto);


        // numbers 0 -> 99
        MthCardPto _CardPtoZero = new MthCardPto("N0", "0", "animZero", 60, 2, 0.032f, "zero", "zero");
        _CardPtoZero.m_DecalCardX = _CardPtoZero.m_DecalCardY = 0;
        m_LCardPto.Add(_CardPtoZero);

        _CardPto = new MthCardPto("N0L", "0L", "N_0", "N_0");
        m_LCardPto.Add(_CardPto);
        _CardPto = new MthCardPto("N0T", "0T", "0_t", "0_t");
        m_LCardPto.Add(_CardPto);

        // Pokemon numbers 1 to 9 get their own front and "-n" back textures; 10 to 99 use the
        // plain-background constructor under simplified name "n", but FindCardPto with Pokemon
        // type reaches the next loop's "nL" cards instead.
        for (int j = 1; j < 100; ++j)
        {
            if (j < 10)
            {
                _CardPto = new MthCardPto("N" + j, j.ToString(), j.ToString(), "-" + j);
            }
            else
            {
                _CardPto = new MthCardPto("N" + j + "L", j.ToString(), "N_Bg");
            }
            _CardPto.m_DecalCardX = _CardPto.m_DecalCardY = 0;
            m_LCardPto.Add(_CardPto);
        }

        // Letter-style numbers "1L" to "99L"; for 10 to 99 these also serve Pokemon lookups, e.g.
        // FindCardPto("42", Pokemon) searches "42L" and returns the card created here.
        for (int j = 1; j < 100; ++j)
        {
            if (j < 10)
            {
                _CardPto = new MthCardPto("N" + j + "L", j.ToString() + "L", "N_" + j, "Neg_" + j);
            }
            else
            {
                _CardPto = new MthCardPto("N" + j + "L", j.ToString() + "L", "N_Bg");
            }
            _CardPto.m_DecalCardX = _CardPto.m_DecalCardY = 0;
            m_LCardPto.Add(_CardPto);
        }

        // Transparent numbers "1T" to "99T"; only the single-digit ones have dedicated positive
        // and negative textures.
        for (int j = 1; j < 100; ++j)
        {
            if (j < 10)
            {
                _CardPto = new MthCardPto("N" + j + "T", j.ToString() + "T", j + "Pos_t", j + "Neg_t");
            }
            else
            {
                _CardPto = new MthCardPto("N" + j + "T", j.ToString() + "T", "N_Bg");
            }
            _CardPto.m_DecalCardX = _CardPto.m_DecalCardY = 0;
            m_LCardPto.Add(_CardPto);
        }


        // When a card is possible
		MthCardPto _CardSnapPossible = new MthCardPto("SnapPossible", "SnapPossible", "carteSnap", "carteSnap");
        // Snap and intermediate markers use a fixed 56 px offset that does not scale with
        // m_CardSize.
        _CardSnapPossible.m_DecalCardX = 56;
        _CardSnapPossible.m_DecalCardY = 56;
        m_LCardPto.Add(_CardSnapPossible);


        MthCardPto _CardSnapPossibleL = new MthCardPto("SnapPossibleL", "SnapPossibleL", "carteSnapL", "carteSnapL");
        _CardSnapPossibleL.m_DecalCardX = 56;
        _CardSnapPossibleL.m_DecalCardY = 56;
        m_LCardPto.Add(_CardSnapPossibleL);




        
        MthCardPto _CardSnapPossibleU = new MthCardPto("SnapPossibleU", "SnapPossibleU", "carteSnapU", "carteSnapU");
        _CardSnapPossibleU.m_DecalCardX = 56;
        _CardSnapPossibleU.m_DecalCardY = 56;
        m_LCardPto.Add(_CardSnapPossibleU);

        MthCardPto _CardInterMult = new MthCardPto("InterMult", "InterMult", "carteSnap", "carteSnap");
        _CardInterMult.m_DecalCardX = 56;
        _CardInterMult.m_DecalCardY = 56;
        m_LCardPto.Add(_CardInterMult);


        // Create Key card
        m_CardKey = new MthCardEltStr("x", MthCardPto.CardType.Pokemon);// default card key
        m_CardZero = new MthCardEltNum(0, MthCardPto.CardType.Pokemon);// default card Zero
        m_CardOne = new MthCardEltNum(1, MthCardPto.CardType.Pokemon);;// default card One
        m_CardMinusOne = new MthCardEltNum(-1, MthCardPto.CardType.Pokemon);;// default card Minus One

        m_CardBubble = new MthCardEltBubble();// bubble de pensée
        m_CardHole = new MthCardHole();// hole card (for transparent mode)
        m_CardCreateCard = new MthCardCreateCard();// card for creating card
        m_CardGauffre = new MthCardEltStr("Gauffre", MthCardPto.CardType.Pokemon);// default card gauffre


        // for the multiply and division
        if (m_TexButtonEqual == null)
        {
            m_TexButtonEqual =  (Texture2D)Resources.Load("Images/Fx/MultDivT/egal_t2");
            m_TexButtonPlus =   (Texture2D)Resources.Load("Images/Fx/MultDivT/CT06");
            m_TexButtonMinus =  (Texture2D)Resources.Load("Images/Fx/MultDivT/CT05");
            m_TexDoubleBracket = (Texture2D)Resources.Load("Images/Fx/MultDivT/Bracket2_t");


            m_TexNumCharsDict = new Dictionary<string, Texture2D>();
            string _ImagesChars = "Images/Chars/";
            // Plain digits from the Chars folder, keyed by file name: parentheses, 0, 1 to 9 and
            // -1 to -9.
            string _Key = ")";
            m_TexNumCharsDict.Add(_Key, (Texture2D)Resources.Load(_ImagesChars + _Key));
            _Key = "(";
            m_TexNumCharsDict.Add(_Key, (Texture2D)Resources.Load(_ImagesChars + _Key));

            _Key = "0";
            m_TexNumCharsDict.Add(_Key, (Texture2D)Resources.Load(_ImagesChars + _Key));
            for (int i = 1; i < 10; ++i)
            {
                _Key = i.ToString();
                m_TexNumCharsDict.Add(_Key, (Texture2D)Resources.Load(_ImagesChars + _Key));
                _Key = "-" + _Key;
                m_TexNumCharsDict.Add(_Key, (Texture2D)Resources.Load(_ImagesChars + _Key));
            }

            m_TexNumCharsPkmDict = new Dictionary<string, Texture2D>();
            // Card-folder digits for Pokemon-style values of magnitude below 10, using the same
            // keys without the parentheses.
            _ImagesChars = "Images/Cartes/";
            _Key = "0";
            m_TexNumCharsPkmDict.Add(_Key, (Texture2D)Resources.Load(_ImagesChars + _Key));
            for (int i = 1; i < 10; ++i)
            {
                _Key = i.ToString();
                m_TexNumCharsPkmDict.Add(_Key, (Texture2D)Resources.Load(_ImagesChars + _Key));
                _Key = "-" + _Key;
                m_TexNumCharsPkmDict.Add(_Key, (Texture2D)Resources.Load(_ImagesChars + _Key));
            }

        }

        // Must come after m_CardBubble is created, since the letter list stores that reference;
        // the default lists use the Transparent style.
        CreateLCardNumLetter(MthCardPto.CardType.Transparent);

    }

    public static MthCardPto FindCardPto(string nameSimple, MthCardPto.CardType _CardType)
    {
        // we need to add an 'L' at the end
        string nameval = nameSimple;
        // Suffix rule: Pokemon adds "L" only to numbers of magnitude 10 or more, Letter always
        // adds "L", Transparent adds "T", and Number adds nothing; e.g. ("a", Letter) becomes
        // "aL", ("-7", Transparent) becomes "-7T", and ("x", Pokemon) stays "x".
        if (_CardType == MthCardPto.CardType.Pokemon)
        {
            int _Number;
            bool _IsANumber = int.TryParse(nameSimple, out _Number);
            if (_IsANumber && Mathf.Abs(_Number) >= 10)
            {
                nameval += "L";
            }
        }
        else if (_CardType == MthCardPto.CardType.Letter)
        {
            nameval += "L";
        }
        else if (_CardType == MthCardPto.CardType.Transparent)
        {
            nameval += "T";
        }


        foreach (MthCardPto _CardPto in m_LCardPto)
        {
            if( _CardPto.m_CardName == nameval || _CardPto.m_SimplifiedName == nameval )
            {
                return _CardPto;
            }
            // A leading '-' matches the same card as its positive form, so "-7T" returns the "7T"
            // card.
            if ("-" + _CardPto.m_CardName == nameval || "-" + _CardPto.m_SimplifiedName == nameval)
            {
                return _CardPto;
            }
        }
        // Returns null when nothing matches, after logging the searched name.
        m_Logger.Error("Couldnt find Card for {0} {1} with name {2}", nameSimple, _CardType.ToString(), nameval);
        return null;
    }


    // donne la texture associé à un nom de carte
    public static Texture2D FindTexture(string name)
    {
        // Unlike FindCardPto, adds no suffix and matches the name as given; a leading '-' picks
        // the back face, so "-5" returns the back texture of card "5", and both may load lazily
        // here.
        foreach (MthCardPto _CardPto in m_LCardPto)
        {
            if (_CardPto.m_CardName == name || _CardPto.m_SimplifiedName == name)
            {
                return _CardPto.GetTexture(true);
            }
            if ("-" + _CardPto.m_CardName == name || "-" + _CardPto.m_SimplifiedName == name)
            {
                return _CardPto.GetTexture(false);
            }
        }
        return null;
    }

    public static Texture2D FlushAllTexture()
    {
        // Every card except the key whose simplified name is exactly "x" drops its textures, which
        // reload lazily on next use; the method always returns null.
        foreach (MthCardPto _CardPto in m_LCardPto)
        {
            if (_CardPto.m_SimplifiedName != "x")
            {
                _CardPto.FlushTexture();
            }
        }
        return null;
    }



    public static void CreateLCardNumLetter(MthCardPto.CardType _CardType)
    {
        // Letters a to e and x, then digits 0 to 9, built in the requested style; clearing first
        // means repeated calls replace the lists rather than append.
        char[] _LetterArray = new char[6] { 'a', 'b', 'c', 'd', 'e', 'x' };
        
        m_LCardLetter.Clear();
        m_LCardNum.Clear();
        for (int i = 0; i < _LetterArray.Length; ++i)
        {
            m_LCardLetter.Add(new MthCardEltStr(_LetterArray[i].ToString(), _CardType ));
        }
        for (int i = 0; i < 10; ++i)
        {
            m_LCardNum.Add(new MthCardEltNum(i, _CardType));
        }
        
        m_LCardLetter.Add(m_CardBubble); // in letters for XYZ block

    }
}

public class MthMultDivResources
{
    private static Texture2D m_TexButtonMult = null;
    private static Texture2D m_TexBarreLeft = null;
    private static Texture2D m_TexBarreMidd = null;
    private static Texture2D m_TexBarreRight = null;

    private static Texture2D m_TexButtonMultTransparent = null;
    private static Texture2D m_TexBarreLeftTransparent = null;
    private static Texture2D m_TexBarreMiddTransparent = null;
    private static Texture2D m_TexBarreRightTransparent = null;

    private static Texture2D m_TexButtonMultPokemon = null;
    private static Texture2D m_TexBarreLeftPokemon = null;
    private static Texture2D m_TexBarreMiddPokemon = null;
    private static Texture2D m_TexBarreRightPokemon = null;





    // distance between numerator and denominator
    public static float InterBarre = 12;
    /// <summary>
    /// Offset of the multiply point from the neighbouring card in unzoomed pixels; m_TexBarreDecalY
    /// is added to the bar's y without zoom.
    /// </summary>
    private static Vector2 m_TexButtonMultDecal = Vector2.zero;
    private static float m_TexBarreDecalY = 0;


    /// <summary>
    /// Style of the currently selected set; any type other than Transparent selects the Pokemon
    /// set.
    /// </summary>
    private static MthCardPto.CardType m_CurrentCardType = MthCardPto.CardType.Pokemon;

    /// <summary>
    /// Clearing the active button makes CanDrawMultiplyBouton false and forces the next
    /// ChooseMultAndDivTexture call to reselect, even for the same type.
    /// </summary>
    public static void ResetButtonMult()
    {
        m_TexButtonMult = null;
    }
    /// <summary>
    /// Instance methods read the shared static selection, so every instance reflects the last
    /// ChooseMultAndDivTexture call.
    /// </summary>
    public bool CanDrawMultiplyBouton()
    {
        return (m_TexButtonMult != null);
    }

    public bool CanDrawDivisionBar()
    {
        // True only when all three bar pieces of the selected set are loaded.
        return !(m_TexBarreLeft == null || m_TexBarreMidd == null || m_TexBarreRight == null);
    }

    private static void PreloadTextureTransparent()
    {
        m_TexButtonMultTransparent = (Texture2D)Resources.Load("Images/Fx/MultDivT/CT04");
        m_TexBarreLeftTransparent = (Texture2D)Resources.Load("Images/Fx/MultDivT/BarreLeft_t");
        m_TexBarreMiddTransparent = (Texture2D)Resources.Load("Images/Fx/MultDivT/BarreMiddle_t");
        m_TexBarreRightTransparent = (Texture2D)Resources.Load("Images/Fx/MultDivT/BarreRight_t");
    }

    private static void PreloadTexturePokemon()
    {
        m_TexButtonMultPokemon = (Texture2D)Resources.Load("Images/Fx/MultDiv/PntMult");
        m_TexBarreLeftPokemon = (Texture2D)Resources.Load("Images/Fx/MultDiv/BarreLeft");
        m_TexBarreMiddPokemon = (Texture2D)Resources.Load("Images/Fx/MultDiv/BarreMiddle");
        m_TexBarreRightPokemon = (Texture2D)Resources.Load("Images/Fx/MultDiv/BarreRight");
    }

    public static void ChooseMultAndDivTexture(MthCardPto.CardType _CardType)
    {
        // Skips work when this type's set is already active; each style's textures are preloaded
        // the first time that style is needed.
        if (m_TexButtonMult != null && _CardType == m_CurrentCardType)
        {
            return;
        }
	
        m_CurrentCardType = _CardType;

        // Letter and Number fall into the else branch and share the Pokemon textures.
        if (_CardType == MthCardPto.CardType.Transparent)
        {
            if (m_TexButtonMultTransparent == null) PreloadTextureTransparent();

            m_TexButtonMult = m_TexButtonMultTransparent;
            m_TexButtonMultDecal = new Vector2(13, -13);
		
            m_TexBarreLeft = m_TexBarreLeftTransparent;
            m_TexBarreMidd = m_TexBarreMiddTransparent;
            m_TexBarreRight = m_TexBarreRightTransparent;
            m_TexBarreDecalY = 0;
        }
        else
        {
            if (m_TexButtonMultPokemon == null) PreloadTexturePokemon();

            m_TexButtonMult = m_TexButtonMultPokemon;
            m_TexButtonMultDecal = new Vector2(13, -13);
	
            m_TexBarreLeft = m_TexBarreLeftPokemon;
            m_TexBarreMidd = m_TexBarreMiddPokemon;
            m_TexBarreRight = m_TexBarreRightPokemon;
            m_TexBarreDecalY = 0;
        }
    }





    /// <summary>
    /// Requires an active button texture, so check CanDrawMultiplyBouton first. From the right,
    /// _RRight.x 200 at zoom 1.5 gives x = 200 - 13 * 1.5 = 180.5; otherwise x = _RLeft.x +
    /// (_RLeft.width - 13) * zoom. y is the left card's middle moved up 13 zoomed pixels: 100 + 72
    /// / 2 - 19.5 = 116.5. The returned rect uses the inputs' unadapted coordinates.
    /// </summary>
    public Rect DrawMultiplyBoutonBetween(Rect _RLeft, Rect _RRight, Vector2 _ZoomGlobal, bool _FromRight = true)
    {
        Rect _RBouton = new Rect();
        if (_FromRight)
        {
            _RBouton.x = _RRight.x - m_TexButtonMultDecal.x * _ZoomGlobal.x;
        }
        else
        {
            _RBouton.x = _RLeft.x + (_RLeft.width - m_TexButtonMultDecal.x) * _ZoomGlobal.x;
        }
        
        _RBouton.y = _RLeft.y + _RLeft.height/2 + m_TexButtonMultDecal.y * _ZoomGlobal.y;

        _RBouton.width = m_TexButtonMult.width * _ZoomGlobal.x;
        _RBouton.height = m_TexButtonMult.height * _ZoomGlobal.y;
		
		// Draws at depth 2, then restores the previous depth so later GUI calls are unaffected.
		int oldDepth = GUI.depth;
		GUI.depth = 2;

        GUI.DrawTexture(GUIUtil.AdaptToScreenR(_RBouton), m_TexButtonMult);
		
		GUI.depth = oldDepth;
		
        return _RBouton;
    }

    /// <summary>
    /// Needs all three bar textures, so check CanDrawDivisionBar first. The bar sits just under the
    /// numerator and spans both rectangles: the left cap starts at the smaller x, the right cap
    /// ends at the larger right edge, and the middle fills the gap between them.
    /// </summary>
    public void DrawDivisionBarBetween(Rect _RNum, Rect _RDen, Vector2 _ZoomGlobal)
    {
        Rect _Barre = new Rect();
        Rect _BarreR = new Rect();
        Rect _BarreL = new Rect();

        float _HBar = _RNum.y + _RNum.height + m_TexBarreDecalY;
        float _HBarInter = m_TexBarreLeft.height * _ZoomGlobal.y;

        float _MinX = Mathf.Min(_RNum.x, _RDen.x);
        float _MaxX = Mathf.Max(_RNum.x + _RNum.width, _RDen.x + _RDen.width);

        _Barre.y = _HBar;
        _Barre.height = _HBarInter;
        _Barre.width = m_TexBarreLeft.width * _ZoomGlobal.x;
        _Barre.x = _MinX;
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(_Barre), m_TexBarreLeft);

        _BarreR.y = _HBar;
        _BarreR.height = _HBarInter;
        _BarreR.width = m_TexBarreRight.width * _ZoomGlobal.x;
        _BarreR.x = _MaxX - _BarreR.width;
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(_BarreR), m_TexBarreRight);

        _BarreL.y = _HBar;
        _BarreL.height = _HBarInter;
        _BarreL.x = _Barre.x + _Barre.width;
        _BarreL.width = _BarreR.x - _BarreL.x;
        // With 8 px caps at zoom 1, a numerator at 100 to 150 and a denominator at 90 to 170 give
        // caps at 90 to 98 and 162 to 170 and a 64 px middle; if the span is narrower than both
        // caps, the width is negative, the middle is skipped and the caps overlap.
        if (_BarreL.width > 0)
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(_BarreL), m_TexBarreMidd);
        }
    }
}

/// <summary>
/// Represent a commun error for multiple puzzle
/// </summary>
/// exemple: needs x symbol, needs at least 'count' card
public class VfCommonErrorBase
{
    public VfCommonErrorBase()
    {

    }

    /// <summary>
    /// Wether this error is present or not
    /// </summary>
    public virtual bool CheckError(MthCardLine _eqt, MthCardLine _PlayerEqt)
    {
        // The base implementation never reports an error, and its GetErrorResult leaves both lists
        // unchanged.
        return false;
    }

    /// <summary>
    /// Get rect result for present errors
    /// </summary>
    public virtual void GetErrorResult(ref List<Rect> _LRect, ref List<Rect> _LRectHist)
    {
    }
}
