using System;
using System.Collections.Generic;
using UnityEngine;

public class TextManager : MonoBehaviour
{
    public enum Letters
    {
        None = 0,

        // ASCII base
        LExclamation = 33,
        LInvertedCommas = 34,
        LCoin = 35,
        LDollar = 36,
        LAmpersand = 38,
        LApostrophe = 39,
        LLBracket = 40,
        LRBracket = 41,
        LStar = 42,
        LPlus = 43,
        LPeriod = 44,
        LMinus = 45,
        LComa = 46,
        LSlash = 47,

        L0 = 48,
        L1 = 49,
        L2 = 50,
        L3 = 51,
        L4 = 52,
        L5 = 53,
        L6 = 54,
        L7 = 55,
        L8 = 56,
        L9 = 57,

        LColon = 58,

        LEquals = 61,

        LQuestion = 63,

        // Alphabet
        LA = 65,
        LB = 66,
        LC = 67,
        LD = 68,
        LE = 69,
        LF = 70,
        LG = 71,
        LH = 72,
        LI = 73,
        LJ = 74,
        LK = 75,
        LL = 76,
        LM = 77,
        LN = 78,
        LO = 79,
        LP = 80,
        LQ = 81,
        LR = 82,
        LS = 83,
        LT = 84,
        LU = 85,
        LV = 86,
        LW = 87,
        LX = 88,
        LY = 89,
        LZ = 90,

        LBall = 98,
        LBallAdd = 99,
        LCoinAdd = 103,
        LTime = 116,

        A161 = 161,     // UTF-8 C2 A1 CP 161 "INVERTED EXCLAMATION MARK" from Latin-1 Supplement
        LCopyright = 169,    // UTF-8 C2 A9 CP 169 from Latin-1 Supplement
        A170 = 170,    // UTF-8 C2 AA CP 170 from Latin-1 Supplement
        A176 = 176,    // UTF-8 C2 B0 CP 176 "DEGREE SIGN" from Latin-1 Supplement
        A186 = 186,    // UTF-8 C2 BA CP 186 from Latin-1 Supplement
        A191 = 191,    // UTF-8 C2 BF CP 191 "INVERTED QUESTION MARK" from Latin-1 Supplement
        A192 = 192,    // UTF-8 C3 80 CP 192 from Latin-1 Supplement
        A193 = 193,    // UTF-8 C3 81 CP 193 from Latin-1 Supplement
        A194 = 194,    // UTF-8 C3 82 CP 194 from Latin-1 Supplement
        A195 = 195,    // UTF-8 C3 83 CP 195 from Latin-1 Supplement
        A196 = 196,    // UTF-8 C3 84 CP 196 from Latin-1 Supplement
        A197 = 197,    // UTF-8 C3 85 CP 197 from Latin-1 Supplement
        A198 = 198,    // UTF-8 C3 86 CP 198 from Latin-1 Supplement
        A199 = 199,    // UTF-8 C3 87 CP 199 from Latin-1 Supplement
        A200 = 200,    // UTF-8 C3 88 CP 200 from Latin-1 Supplement
        A201 = 201,    // UTF-8 C3 89 CP 201 from Latin-1 Supplement
        A202 = 202,    // UTF-8 C3 8A CP 202 from Latin-1 Supplement
        A203 = 203,    // UTF-8 C3 8B CP 203 from Latin-1 Supplement
        A204 = 204,    // UTF-8 C3 8C CP 204 from Latin-1 Supplement
        A205 = 205,    // UTF-8 C3 8D CP 205 from Latin-1 Supplement
        A206 = 206,    // UTF-8 C3 8E CP 206 from Latin-1 Supplement
        A207 = 207,    // UTF-8 C3 8F CP 207 from Latin-1 Supplement
        A209 = 209,    // UTF-8 C3 91 CP 209 from Latin-1 Supplement
        A210 = 210,    // UTF-8 C3 92 CP 210 from Latin-1 Supplement
        A211 = 211,    // UTF-8 C3 93 CP 211 from Latin-1 Supplement
        A212 = 212,    // UTF-8 C3 94 CP 212 from Latin-1 Supplement
        A213 = 213,    // UTF-8 C3 95 CP 213 from Latin-1 Supplement
        A214 = 214,    // UTF-8 C3 96 CP 214 from Latin-1 Supplement
        A216 = 216,    // UTF-8 C3 98 CP 216 from Latin-1 Supplement
        A217 = 217,    // UTF-8 C3 99 CP 217 from Latin-1 Supplement
        A218 = 218,    // UTF-8 C3 9A CP 218 from Latin-1 Supplement
        A219 = 219,    // UTF-8 C3 9B CP 219 from Latin-1 Supplement
        A220 = 220,    // UTF-8 C3 9C CP 220 from Latin-1 Supplement
        A221 = 221,    // UTF-8 C3 9D CP 221 from Latin-1 Supplement
        A223 = 223,    // UTF-8 C3 9F CP 223 from Latin-1 Supplement
        U104 = 260,    // UTF-8 C4 84 CP 260 "LATIN CAPITAL LETTER A WITH OGONEK" from Latin Extended-A
        U106 = 262,    // UTF-8 C4 86 CP 262 "LATIN CAPITAL LETTER C WITH ACUTE" from Latin Extended-A
        U10C = 268,    // UTF-8 C4 8C CP 268 from Latin Extended-A
        U10E = 270,    // UTF-8 C4 8E CP 270 from Latin Extended-A
        U118 = 280,    // UTF-8 C4 98 CP 280 from Latin Extended-A
        U11A = 282,    // UTF-8 C4 9A CP 282 from Latin Extended-A
        U141 = 321,    // UTF-8 C5 81 CP 321 "LATIN CAPITAL LETTER L WITH STROKE" from Latin Extended-A
        U143 = 323,    // UTF-8 C5 83 CP 323 "LATIN CAPITAL LETTER N WITH ACUTE" from Latin Extended-A
        U147 = 327,    // UTF-8 C5 87 CP 327 from Latin Extended-A
        U152 = 338,    // UTF-8 C5 92 CP 338 "LATIN CAPITAL LIGATURE OE" from Latin Extended-A
        U158 = 344,    // UTF-8 C5 98 CP 344 from Latin Extended-A
        U15A = 346,    // UTF-8 C5 9A CP 346 from Latin Extended-A
        U160 = 352,    // UTF-8 C5 A0 CP 352 from Latin Extended-A
        U164 = 356,    // UTF-8 C5 A4 CP 356 from Latin Extended-A
        U16E = 366,    // UTF-8 C5 AE CP 366 from Latin Extended-A
        U179 = 377,    // UTF-8 C5 B9 CP 377 from Latin Extended-A
        U17B = 379,    // UTF-8 C5 BB CP 379 from Latin Extended-A
        U17D = 381,    // UTF-8 C5 BD CP 381 from Latin Extended-A
        U401 = 1025,   // UTF-8 D0 81 CP 1025 "CYRILLIC CAPITAL LETTER IO" from Cyrillic
        U410 = 1040,   // UTF-8 D0 90 CP 1040 from Cyrillic
        U411 = 1041,   // UTF-8 D0 91 CP 1041 from Cyrillic
        U412 = 1042,   // UTF-8 D0 92 CP 1042 from Cyrillic
        U413 = 1043,   // UTF-8 D0 93 CP 1043 from Cyrillic
        U414 = 1044,   // UTF-8 D0 94 CP 1044 from Cyrillic
        U415 = 1045,   // UTF-8 D0 95 CP 1045 from Cyrillic
        U416 = 1046,   // UTF-8 D0 96 CP 1046 from Cyrillic
        U417 = 1047,   // UTF-8 D0 97 CP 1047 from Cyrillic
        U418 = 1048,   // UTF-8 D0 98 CP 1048 from Cyrillic
        U419 = 1049,   // UTF-8 D0 99 CP 1049 from Cyrillic
        U41A = 1050,   // UTF-8 D0 9A CP 1050 from Cyrillic
        U41B = 1051,   // UTF-8 D0 9B CP 1051 from Cyrillic
        U41C = 1052,   // UTF-8 D0 9C CP 1052 from Cyrillic
        U41D = 1053,   // UTF-8 D0 9D CP 1053 from Cyrillic
        U41E = 1054,   // UTF-8 D0 9E CP 1054 from Cyrillic
        U41F = 1055,   // UTF-8 D0 9F CP 1055 from Cyrillic
        U420 = 1056,   // UTF-8 D0 A0 CP 1056 from Cyrillic
        U421 = 1057,   // UTF-8 D0 A1 CP 1057 from Cyrillic
        U422 = 1058,   // UTF-8 D0 A2 CP 1058 from Cyrillic
        U423 = 1059,   // UTF-8 D0 A3 CP 1059 from Cyrillic
        U424 = 1060,   // UTF-8 D0 A4 CP 1060 from Cyrillic
        U425 = 1061,   // UTF-8 D0 A5 CP 1061 from Cyrillic
        U426 = 1062,   // UTF-8 D0 A6 CP 1062 from Cyrillic
        U427 = 1063,   // UTF-8 D0 A7 CP 1063 from Cyrillic
        U428 = 1064,   // UTF-8 D0 A8 CP 1064 from Cyrillic
        U429 = 1065,   // UTF-8 D0 A9 CP 1065 from Cyrillic
        U42A = 1066,   // UTF-8 D0 AA CP 1066 from Cyrillic
        U42B = 1067,   // UTF-8 D0 AB CP 1067 from Cyrillic
        U42C = 1068,   // UTF-8 D0 AC CP 1068 from Cyrillic
        U42D = 1069,   // UTF-8 D0 AD CP 1069 from Cyrillic
        U42E = 1070,   // UTF-8 D0 AE CP 1070 from Cyrillic
        U42F = 1071,   // UTF-8 D0 AF CP 1071 from Cyrillic
        U201C = 8220,   // UTF-8 E2 80 9C CP 8220 from General Punctuation
        U201E = 8222,   // UTF-8 E2 80 9E CP 8222 from General Punctuation
        /// <summary>
        /// Count sizes m_Letters, so it must stay one above the highest defined code (8222 + 1 =
        /// 8223).
        /// </summary>
        Count = 8223,
    }

    public enum LargeLetters
    {
        None = 0,
        L0 = 48,
        L1 = 49,
        L2 = 50,
        L3 = 51,
        L4 = 52,
        L5 = 53,
        L6 = 54,
        L7 = 55,
        L8 = 56,
        L9 = 57,
        L2x = 58,
        L3x = 59,
        LCombo = 60,
        LMonkey = 61,
        LLightYear = 62,
        /// <summary>
        /// Count sizes m_LargeLetters; any character code of 63 or above is out of range for the
        /// large skin and takes the fallback path in GetWord.
        /// </summary>
        Count = 63,
    }


    public enum Align
    {
        ALeft,
        ARight,
        ACenter,
    }

    public enum TextSkin
    {

        // Default
        None = 0,
        F_Large = 1,
        F_Normal = 2,
        F_HandMade = 3,
        F_Blue = 4,
        F_White = 5,
        F_Yellow = 6,
        // END
    }

    public enum Character
    {
        C_INVALID = 0,
        C_DialogBuzzGoAwayIWillDoIt = 1,
        C_DialogBuzzReally = 2,
        C_DialogBuzzToTheStars = 3,
        C_DialogBuzzWeGotProblem = 4,
        C_DialogJessieAreYouCrazy = 5,
        C_DialogJessieGoodWeed = 6,
        C_DialogJessieHelpMe = 7,
        C_DialogJessieILoveYou = 8,
        C_DialogJessieGlasses = 9,
        C_DialogHam = 10,
        C_DialogHamPorcula = 11,
        C_DialogHamSpace = 12,
        C_DialogRex = 13,
        C_DialogWoodyHurry = 14,
        C_DialogWoodyOhMyGod = 15,
        C_DialogWoodySpaceCalling = 16,
        C_DialogWoodySpaceProblem = 17,
        C_DialogWoodyRexgar = 18,
        C_DialogAliens = 19,
        C_Caption = 20,
    }

    public struct Subtitle
    {
        public StringConst.STR_KEY m_Key;
        public Character m_Character;
        public int m_ID;
    }

    private float m_DialogAnimationLength = 0.2f;
    private const float LETTERS_GAP_NORMAL = 1f;
    private const float LETTERS_GAP_WHITE = 1f;
    private const float LETTERS_GAP_LARGE = 1f;

    // Member variables
    private bool m_IsInit = false;
    private bool m_CharacterOnTheLeftSide = true;
    private GameObject m_CurrentSubtitleBackground;
    private GameObject m_SkipArrow;
    private Transform m_LineHeight;

    // Character
    GameObject[] m_Letters;
    GameObject[] m_LargeLetters;

    // Dialog
    private GameObject m_CurrentSubtitle;
    private GameObject m_CurrentCharacter;
    private Character m_CurrentCharacterType;
    private float m_CurrentCharacterTimeStamp;


    private float m_CurrentSubtitleTimeStamp;
    private bool m_ValidCurrentSubtitle;
    private bool m_NextCharacerWithoutAnimation;
    private bool m_NextCharacerWithoutAnimationEnter;

    private int m_UniqueSubtitleID;
    private bool m_NextSkipSubtitle;
    private System.Collections.Generic.List<Subtitle> m_SubtitleStack;
    private int m_ActuallyPlaying = -1;

    private Character m_LastUsedCharacter;

    // Singleton
    private static TextManager m_Singleton;

    // Skipping
    bool m_IsReadyAnyForSkip;
    float m_CurrentSubtitleTextLength;

    // Rescaling if needed (hud banners)
    Character m_SaveCharacter;
    StringConst.STR_KEY m_SaveDialogText;
    int m_SaveSubtitleId, m_SavedSubtitleId;

    // Static functions

    /// <summary>
    /// Returns the instance of the TextManager. If it doesn't exist yet, it will create it.
    /// </summary>
    public static TextManager GetInstance()
    {
        // Lazily creates a host GameObject the first time, so callers never need a TextManager
        // placed in a scene.
        if (m_Singleton == null)
        {
            GameObject go = new GameObject();
            go.name = "#TextManager";

            TextManager.m_Singleton = go.AddComponent<TextManager>();
        }

        return m_Singleton;
    }

    /// <summary>
    /// Deletes the singleton
    /// </summary>
    public void DropInstance()
    {
        Destroy(this.gameObject);

        // Clears the static so the next GetInstance builds a fresh manager instead of returning
        // the destroyed one.
        m_Singleton = null;
    }

    // Member Functions
    public void Init()
    {
      // Init is idempotent; GetWord also calls it lazily, so the prefab tables are always filled
      // before a glyph is looked up.
      if ( m_IsInit == true )
      {
        return;
      }

      // Subtitles
      m_SubtitleStack = new System.Collections.Generic.List<Subtitle>();

      // Letters

      // Init Characters
      m_Letters = new GameObject[(int)Letters.Count];
      RegisterABC(Letters.LExclamation,Letters.A223);
      RegisterUNI(Letters.U104,Letters.U201E);

      // Large letters
      m_LargeLetters = new GameObject[(int)LargeLetters.Count];
      RegisterLetter(LargeLetters.L0, "Prefabs/Game_Logic/GUI/number0",m_LargeLetters);
      RegisterLetter(LargeLetters.L1, "Prefabs/Game_Logic/GUI/number1",m_LargeLetters);
      RegisterLetter(LargeLetters.L2, "Prefabs/Game_Logic/GUI/number2",m_LargeLetters);
      RegisterLetter(LargeLetters.L3, "Prefabs/Game_Logic/GUI/number3",m_LargeLetters);
      RegisterLetter(LargeLetters.L4, "Prefabs/Game_Logic/GUI/number4",m_LargeLetters);
      RegisterLetter(LargeLetters.L5, "Prefabs/Game_Logic/GUI/number5",m_LargeLetters);
      RegisterLetter(LargeLetters.L6, "Prefabs/Game_Logic/GUI/number6",m_LargeLetters);
      RegisterLetter(LargeLetters.L7, "Prefabs/Game_Logic/GUI/number7",m_LargeLetters);
      RegisterLetter(LargeLetters.L8, "Prefabs/Game_Logic/GUI/number8",m_LargeLetters);
      RegisterLetter(LargeLetters.L9, "Prefabs/Game_Logic/GUI/number009",m_LargeLetters);
      RegisterLetter(LargeLetters.L2x, "Prefabs/Game_Logic/GUI/caption_2x",m_LargeLetters);
      RegisterLetter(LargeLetters.L3x, "Prefabs/Game_Logic/GUI/caption_3x",m_LargeLetters);
      RegisterLetter(LargeLetters.LCombo, "Prefabs/Game_Logic/GUI/caption_combo",m_LargeLetters);
      RegisterLetter(LargeLetters.LMonkey, "Prefabs/Game_Logic/GUI/caption_monkey",m_LargeLetters);
      RegisterLetter(LargeLetters.LLightYear, "Prefabs/Game_Logic/GUI/caption_lightyear",m_LargeLetters);

      m_LineHeight = (Transform)Resources.Load("Prefabs/Game_Logic/GUI/ABC/line_height",typeof(Transform));

      m_IsInit = true;
    } //Init ()

    private void RegisterABC(Letters begin, Letters end)
    {
      // Walks every code from begin to end and skips the gaps, so only defined values load; the
      // file name uses the decimal code, e.g. 65 loads "abc_65".
      for(int i = (int)begin; i <= (int)end; i++)
      {
        if(Enum.IsDefined(typeof(Letters),i))
        {
          RegisterLetter((Letters)i, "Prefabs/Game_Logic/GUI/ABC/abc_" + i, m_Letters); 
        }
      }
    }

    private void RegisterUNI(Letters begin, Letters end)
    {
      // Same walk as RegisterABC, but the file name uses four hex digits, e.g. 260 loads
      // "uni_0104" and 8222 loads "uni_201E".
      for(int i = (int)begin; i <= (int)end; i++)
      {
        if(Enum.IsDefined(typeof(Letters),i))
        {
          RegisterLetter((Letters)i, "Prefabs/Game_Logic/GUI/ABC/uni_" + i.ToString("X4"), m_Letters); 
        }
      }
    }

    private void RegisterLetter(LargeLetters letter, string path, GameObject[] container)
    {
      container[(int)letter] = (GameObject)Resources.Load(path, typeof(GameObject));
    }

    private void RegisterLetter(Letters letter, string path, GameObject[] container)
    {
      container[(int)letter] = (GameObject)Resources.Load(path, typeof(GameObject));
    }

    public GameObject GetArialWord(string word)
    {
      GameObject l_wordInstance = (GameObject)Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/ArialText", typeof(GameObject)));
      l_wordInstance.name = word;

      l_wordInstance.GetComponent<TextMesh>().text = word;

      // Default color
	  l_wordInstance.GetComponent<Renderer>().material.color = new Color(0.05098f,0.4039f,0.6745f,1f);
      // TextMesh output is far larger than the sprite glyphs, so the fallback word is shrunk to
      // fit among them.
      l_wordInstance.transform.localScale = Vector3.one * 0.02f;

      return l_wordInstance;
    }

    public string ReplaceCurrency(string word)
    {
      //Hairy money switch!

      //British Pounds = £ or GBP
      word = word.Replace("£", "GBP ");
      //Chinese Yuan = 元 or CNY
      word = word.Replace("元", "CNY ");
      //Czech Republic Koruny = Kč or CZK
      word = word.Replace("Kč", "CZK ");
      //Euro = € or EUR
      word = word.Replace("€", "EUR ");
      //Hong Kong Dollars = 元 or HKD
      word = word.Replace("元", "HKD ");
      //Indian Rupees = ₨ or INR, use RS
      word = word.Replace("₨", "RS ");
      //Israeli New Shekels = ₪ or ILS
      word = word.Replace("₪", "ILS ");
      //Japanese Yen = ¥ or JPY
      word = word.Replace("¥", "JPY ");
      //Omani Rials = ﷼ or OMR
      word = word.Replace("﷼", "OMR ");
      //Panamian Balboa = B/. or PAB
      word = word.Replace("B/.", "PAB ");
      //Phillipine Pesos = Php, PhP, or Ppi used
      word = word.Replace("Php", "PHP ");
      //Polish Zlotych = zł or PLN
      word = word.Replace("zł", "PLN ");
      //Qatari Rials = ﷼ or QAR
      word = word.Replace("﷼", "AR ");
      //Romanian New Lei = lei or RON
      word = word.Replace("lei", "RON ");
      //Russian Rubles = руб. or RUB
      word = word.Replace("руб.", "RUB ");
      //Saudi Arabian Riyals = ﷼ or SAR
      word = word.Replace("﷼", "AR ");
      //Korean Won = ₩ or KRW
      word = word.Replace("₩", "KRW ");
      //Swiss Francs = CHF
      word = word.Replace("CHF", "CHF ");
      //Thai Baht = ฿ or THB
      word = word.Replace("฿", "THB ");
      //Turkish New Lira = YTL or TRY
      word = word.Replace("YTL", "TRY ");

      return word;
    }

	/// <summary>
	/// Gets the word.
	/// </summary>
	/// <returns>The word.</returns>
	/// <param name="word">Word.</param>
	/// <param name="skin">The letter skin; F_Large uses the large letters.</param>
	public GameObject GetWord(string word, 
                            TextSkin skin = TextSkin.F_Large, 
                            Align align = Align.ALeft,
							              Material material = null,
                            float alpha = 1f)
    {
		// An empty or null word still produces one visible glyph, so the caller always gets a
		// child and a Boundary.
		if ((word == string.Empty)||(word == null))
		{
			word = "?";
		}

		if(!m_IsInit)
			Init();

		// Only F_Large switches to the large-letter table; every other skin draws from m_Letters
		// and differs only in material.
		GameObject[] l_chars = m_Letters;
		if(skin == TextSkin.F_Large)
			l_chars = m_LargeLetters;

		GameObject l_wordInstance = new GameObject();
		l_wordInstance.name = "W_" + word;

		float l_actualX = 0f;
		int l_actualY = 0;
		float l_row_width = 0f;
		List<float> l_lines = new List<float>();
		List<int> l_blanks_per_row = new List<int>();

		float l_fonScale = LETTERS_GAP_LARGE;
		if(skin == TextSkin.F_Large)
		  l_fonScale = LETTERS_GAP_LARGE;
		else if(skin == TextSkin.F_White)
		  l_fonScale = LETTERS_GAP_WHITE;

		for(int i = 0; i < word.Length; i++ )
		{
		  // Lower-case letters draw nothing; they take an empty placeholder as wide as the "I"
		  // glyph, so the layout and the child count still include them.
		  if('a' <= word[i] && word[i] <= 'z')
		  {
			GameObject l_letter = new GameObject();

			// Each glyph advances half its width before it is placed and half after, so its pivot
			// sits at its centre.
			l_actualX += l_chars[(int)Letters.LI].renderer.bounds.extents.x * l_fonScale;
			l_letter.name = "L_" + i + "_" + word[i];

			// Rows go downward, each 1.4 times the line_height half-height apart; e.g. row 2 sits
			// at y = -2 * extents.y * 1.4.
			l_letter.transform.position = 
			  Vector3.right  * l_actualX - 
			  Vector3.up * l_actualY *
			  m_LineHeight.renderer.bounds.extents.y * 1.4f;
			l_letter.transform.parent = l_wordInstance.transform;

			l_actualX += l_chars[(int)Letters.LI].renderer.bounds.extents.x * l_fonScale;
		  }
		  else if(word[i] == ' ' || word[i] == '_' || word[i] == 0xA0)
		  {
			GameObject l_letter = new GameObject();

			// A leading space gets no advance before it, so the text does not start half a glyph
			// to the right.
			if (i > 0)
			  l_actualX += l_chars[(int)Letters.LI].renderer.bounds.extents.x * l_fonScale;

			l_letter.name = "L_" + i +
			  (word[i] != 0xA0 ? "_Space" : "FRS");
			l_letter.transform.position = 
			  Vector3.right  * l_actualX - 
			  Vector3.up * l_actualY *
			  m_LineHeight.renderer.bounds.extents.y * 1.4f;
			l_letter.transform.parent = l_wordInstance.transform;

			l_actualX += l_chars[(int)Letters.LI].renderer.bounds.extents.x * l_fonScale;
		  }
		  else if(word[i] == 'n')
		  {
			GameObject l_line = new GameObject();

			l_line.name = "L_" + i + "_Invalid";
			l_line.transform.position = 
			  Vector3.right  * l_actualX - 
			  Vector3.up * l_actualY *
			  m_LineHeight.renderer.bounds.extents.y * 1.4f;
			l_line.transform.parent = l_wordInstance.transform;
		  }
		    //Line return
		  else if(word[i] == '|' ||
			word[i] == '\\' && word[i+1] == 'n' || 
			word[i] == '\n')
		  {
			// Records the child index at which this row ends, so centring can tell which children
			// belong to which row; line breaks create no child.
			l_blanks_per_row.Add(i - l_actualY);
			if(l_row_width < l_actualX)
			  l_row_width = l_actualX;
			// l_lines keeps each row's width, and l_row_width keeps the widest row, for alignment
			// and the Boundary.
			l_lines.Add(l_actualX);
			l_actualX = 0f;
			l_actualY++;
		  }
		  else
		  {
			GameObject l_letter;
			char index = word[i];
			// A backtick is drawn with the apostrophe glyph.
			if(index == '`'){
			  index = (char)39;
			}

			// A code past the table or without a prefab falls back to TextMesh text, so unknown
			// characters still take up space rather than vanish.
			if(index >= l_chars.Length || l_chars[(int)index] == null)
			{
				Debug.Log("Letter " + (int)index + " (" + index + ") doesn't exist");
				string ascii = string.Empty;
				char c = '€';
				l_letter = GetArialWord(string.Empty + ascii.Insert(0, string.Empty + c));
			}
			else
			{
			  l_letter = (GameObject)Instantiate(l_chars[(int)index]);

			  // The skin swaps only the material or texture of the instantiated glyph; the
			  // geometry always comes from the same prefab.
			  switch(skin)
			  {
				case TextSkin.F_HandMade:
				  l_letter.renderer.material.mainTexture =
				  (Texture)Resources.Load("Prefabs/Dynamic_Assets/Textures/alphabetBlue", typeof(Texture));
				break;
				case TextSkin.F_Blue:
				  l_letter.renderer.material =
				  (Material)Resources.Load("Prefabs/Game_Logic/Materials/gui_alphabetBlue", typeof(Material));
				break;
				case TextSkin.F_White:
				  l_letter.renderer.material =
				  (Material)Resources.Load("Prefabs/Game_Logic/Materials/gui_alphabetWhite", typeof(Material));
				break;
				case TextSkin.F_Normal:
				case TextSkin.F_Yellow:
				  l_letter.renderer.material =
				  (Material)Resources.Load("Prefabs/Game_Logic/Materials/gui_alphabetYellow", typeof(Material));
				break;
			  }

			  // An explicit material overrides the skin's material, and alpha is applied after
			  // both so it takes effect on either.
			  if(material != null)
				l_letter.renderer.material = material;

			  if(alpha != 1f)
				l_letter.renderer.material.color = new Vector4(1f,1f,1f,alpha);
			}

			float l_numCorrection;
			// All digits share one fixed width taken from a reference digit, scaled by 0.95, so
			// numbers of equal length line up as their values change.
			if(index >= '0' && index <= '9')
			  l_numCorrection = l_chars[skin==TextSkin.F_Blue?(int)Letters.L9:(int)Letters.L0].renderer.bounds.extents.x * l_fonScale * 0.95f;
			else
			  l_numCorrection = l_letter.renderer.bounds.extents.x * l_fonScale;

			float l_letterJump = l_numCorrection;

			// The first glyph gets no leading advance, so the text starts at x = 0.
			if(i > 0)
			  l_actualX += l_letterJump;

			l_letter.transform.position =
			  Vector3.right  * l_actualX -
			  Vector3.up * l_actualY *
			  m_LineHeight.renderer.bounds.extents.y * 1.4f;

			l_letter.name = "L_" + i;
			l_letter.transform.parent = l_wordInstance.transform;

			l_actualX += l_letterJump;
			}
		}
		// Closes the last row the same way a line break does, so l_lines and l_blanks_per_row
		// always hold one entry per row.
		l_blanks_per_row.Add(word.Length - 2);
		if(l_row_width < l_actualX)
            l_row_width = l_actualX;
		l_lines.Add(l_actualX);
		l_blanks_per_row[l_blanks_per_row.Count-1] -= (l_blanks_per_row.Count - 3);

		// Centring first moves a row right by half of its shortfall against the widest row, then
		// left by half the widest row; e.g. widest 10, row 6: +2 then -5.
		if(align == Align.ACenter)
		{
			int l_charIterator = 0;
			for(int i = 0; i < l_blanks_per_row.Count; i++)
			{
				while(l_charIterator < l_blanks_per_row[i])
				{
					Vector3 l_positions = l_wordInstance.transform.GetChild(l_charIterator).localPosition;
					l_positions.x += (l_row_width - l_lines[i])*0.5f;
					l_positions.x -= l_row_width * 0.5f;
					l_wordInstance.transform.GetChild(l_charIterator).localPosition = l_positions; 

					l_charIterator ++;
				}
			}
		}
		else if (align == Align.ARight)
		{
			// Right alignment moves every child left by the width of the last row, so that row
			// ends at x = 0.
			for(int j = 0; j < l_wordInstance.transform.childCount; j ++)
			{
			   l_wordInstance.transform.GetChild(j).position -= Vector3.right * l_actualX;
			}
		}

		l_blanks_per_row = null;
		l_lines = null;
		// l_actualY held the index of the last row; after this increment it is the row count used
		// for the Boundary height.
		l_actualY ++;

		l_wordInstance.AddComponent<Boundary>();
		// The Boundary records the widest row and the total height so callers can size and place
		// the word without walking its children.
		l_wordInstance.GetComponent<Boundary>().Set(l_row_width,l_actualY * m_LineHeight.renderer.bounds.extents.y,0f);
		return l_wordInstance;
    } //GetWord ()

    /// <summary>
    /// Gets the letter prefab for a certain sprite.
    /// </summary>
    /// <returns>
    /// The letter prefab.
    /// </returns>
    /// <param name='letter'> The letter.</param>
    public GameObject GetLetter(LargeLetters letter)
    {
      GameObject l_letter = (GameObject)Instantiate(m_LargeLetters[(int)letter]);
      l_letter.name = "L_" + letter;
      return l_letter;
    } //GetLetter ()
    
    
    public GameObject GetNumber(int number, TextSkin skin = TextSkin.F_Large, int digits = 0)
    {
      string numberText = number.ToString();

      // Left-pads with zeros up to the requested digit count; e.g. 7 with 3 digits gives "007",
      // and values already that long are left as they are.
      for(int i = numberText.Length; i < digits; i ++)
      {
        numberText = "0" + numberText;
      }

      return GetWord(numberText, skin);
    } //GetNumber()

    public void ReadyForSkip()
    {
      // Skipping is allowed once per subtitle: it shortens the remaining time so the subtitle ends
      // one animation length from now and the exit slide still plays.
      if(m_IsReadyAnyForSkip == true && m_CurrentSubtitle != null)
      {
        m_CurrentSubtitleTextLength = Time.time - m_CurrentSubtitleTimeStamp + m_DialogAnimationLength;
        m_IsReadyAnyForSkip = false;
      }
    }

    public bool SkipSubtitle(bool touchEnded)
    {
      m_NextSkipSubtitle = true;
      bool l_skipResult = false;

      if(m_NextSkipSubtitle && touchEnded == true)
      {
        if(m_ValidCurrentSubtitle == true)
        {
          m_ValidCurrentSubtitle = false;
          // The board is hidden only when nothing is queued, so back-to-back lines keep the same
          // board on screen.
          if(m_CurrentSubtitleBackground != null && m_SubtitleStack.Count == 0) Active(m_CurrentSubtitleBackground,false);
          l_skipResult = true;
        }

        m_NextSkipSubtitle = false;
      }
      else if(m_NextSkipSubtitle == false && touchEnded == false)
      {
        if(m_ValidCurrentSubtitle == true)
        {
          m_NextCharacerWithoutAnimationEnter = m_NextCharacerWithoutAnimation;
          l_skipResult = true;
        }

        m_NextSkipSubtitle = true;
      }

      return l_skipResult;
    }

    public bool IsThereSubtitle()
    {
      return (m_CurrentSubtitle != null);
    }

    public void UpdateSubtitles()
    {
      // A subtitle that is over either ends the dialog session, when nothing is queued, or pulls
      // the next line from the queue.
      if(m_ValidCurrentSubtitle == false)
      {
    	  // The current subtitle has already elapsed
        // if it has no more subtitles piled up, it mean tha this is a dialog session finishing
        // thus some things must be disactivated
        if(m_SubtitleStack.Count == 0)
        {
          if(m_CurrentSubtitle != null)
          {
            Destroy(m_CurrentSubtitle);
            m_CurrentSubtitle = null;

            m_CurrentSubtitleTextLength = -1;

            ActionGUIManager.GetInstance().SetArrowTutorialVisibility(true);
	    SlingManager.GetInstance().SetCompassVisibility(true);

          }

		  if(m_CurrentCharacter != null)
		  {
			// The character is always nested in an invisible envelope
			Destroy(m_CurrentCharacter.transform.parent.gameObject);
			m_CurrentCharacter = null;
			m_CurrentCharacterType = Character.C_INVALID;
		  }

          return;
        }

        // Instantiate the subtitle if there is some subtitles piled up
        Subtitle l_sub = m_SubtitleStack[0];
        m_SubtitleStack.RemoveAt(0);

        DisplaySubtitle(l_sub.m_Character,l_sub.m_Key,l_sub.m_ID);

        //So if the next character is the same, no need to enter it again
        if(m_SubtitleStack.Count != 0 && 
          AreCharactersTheSame(m_SubtitleStack[0].m_Character,l_sub.m_Character))
        {
          m_NextCharacerWithoutAnimation = true;
          Debug.Log(" update() next  [" + m_SubtitleStack[0].m_Character + "][" + l_sub.m_Character +"] char without anim at:" + Time.time );
        }
        else
        {
          m_NextCharacerWithoutAnimation = false;
        }
      }

      // The current subtitle time stamp if expired
      if(Time.time - m_CurrentSubtitleTimeStamp > m_CurrentSubtitleTextLength)
      {
        SkipSubtitle(true);
        return;
      }

      if(m_CurrentCharacter != null)
      {
        // Update Character position animation
        if(Time.time - m_CurrentCharacterTimeStamp < m_DialogAnimationLength &&
		  m_NextCharacerWithoutAnimationEnter == false)
        {
          // Animation on
          m_CurrentCharacter.transform.localPosition = 
          (!m_CharacterOnTheLeftSide ?
          Vector3.right : Vector3.left) *
            ((1f - (Time.time - m_CurrentCharacterTimeStamp) *3f / m_DialogAnimationLength) *
             m_CurrentCharacter.renderer.bounds.extents.x);
        }
        else //In Idle!
        {
          // In the last animation length the portrait slides out unless the next line is the same
          // character.
          if(Time.time - m_CurrentSubtitleTimeStamp >
            m_CurrentSubtitleTextLength - m_DialogAnimationLength)
          {
            if(m_NextCharacerWithoutAnimation == true)
            {
              m_NextCharacerWithoutAnimationEnter = true;
            }
            else
            {
              m_NextCharacerWithoutAnimationEnter = false;
              // Animation off
              m_CurrentCharacter.transform.localPosition = 
                (!m_CharacterOnTheLeftSide ?
                Vector3.right : Vector3.left) *
                -(2f - (Time.time - m_CurrentSubtitleTimeStamp -
                       (m_CurrentSubtitleTextLength - m_DialogAnimationLength)) *3f / m_DialogAnimationLength) *
                 m_CurrentCharacter.renderer.bounds.extents.x;
            }
          }
          else
          {
            m_CurrentCharacter.transform.localPosition = 
	            (!m_CharacterOnTheLeftSide ? Vector3.right : Vector3.left) *
	            -2 * m_CurrentCharacter.renderer.bounds.extents.x;
          }
        }
      } //if(m_CurrentCharacter != null)
    } //UpdateSubtitles()

    private bool AreCharactersTheSame(Character first,Character second)
    {
      // Characters count as the same when they are equal or lie in the same group of poses for one
      // character; C_INVALID never matches anything.
      return
        (first != Character.C_INVALID && second != Character.C_INVALID) &&
          (first == second ||
          (first >= Character.C_DialogBuzzGoAwayIWillDoIt && first <= Character.C_DialogBuzzWeGotProblem &&
         second >= Character.C_DialogBuzzGoAwayIWillDoIt && second <= Character.C_DialogBuzzWeGotProblem) ||
          (first >= Character.C_DialogJessieAreYouCrazy && first <= Character.C_DialogJessieGlasses &&
         second >= Character.C_DialogJessieAreYouCrazy && second <= Character.C_DialogJessieGlasses) ||
          (first >= Character.C_DialogWoodyHurry && first <= Character.C_DialogWoodyRexgar &&
         second >= Character.C_DialogWoodyHurry && second <= Character.C_DialogWoodyRexgar) ||
          (first >= Character.C_DialogHam && first <= Character.C_DialogHamSpace &&
          second >= Character.C_DialogHam && second <= Character.C_DialogHamSpace));
    }

    /// <summary>
    /// Returns the subtitle ID: the given one, or the next unique one when -1 is passed.
    /// </summary>
    public int DisplaySubtitle(Character who, StringConst.STR_KEY what, int subtitleID = -1, bool refreshIfSame = false)
    {
      //Save parameters for later use (changes or resizes)
      m_SaveCharacter = who;
      m_SaveDialogText = what;
      m_SaveSubtitleId = subtitleID;

      if(BuzzManager.GetInstance().m_State == BuzzManager.State.RUNNING)
      {
        BuzzManager.GetInstance().Idle();
		SlingManager.GetInstance().SetCompassVisibility(false);
      }

      // While a line is showing, a new request is only queued; it is shown by UpdateSubtitles when
      // the current line ends.
      if(m_ValidCurrentSubtitle == true && refreshIfSame == false)
      {
        if(m_SubtitleStack.Count == 0 && AreCharactersTheSame(m_CurrentCharacterType,who) == true)
        {
          m_NextCharacerWithoutAnimation = true;
        }

        Subtitle l_newSubtitle = new Subtitle();
        l_newSubtitle.m_Key = what;
        l_newSubtitle.m_Character = who;
        // Only IDs assigned here advance the unique counter; caller-supplied IDs leave it
        // unchanged.
        l_newSubtitle.m_ID = (subtitleID == -1 ? m_UniqueSubtitleID ++ : subtitleID);
        m_SubtitleStack.Add(l_newSubtitle);

        m_SaveSubtitleId = l_newSubtitle.m_ID;

        return l_newSubtitle.m_ID;
      }

      // Only one text object exists at a time; the old one is destroyed before the new one is
      // built.
      if(m_CurrentSubtitle != null)
      {
        Destroy(m_CurrentSubtitle);
        m_CurrentSubtitle = null;

        m_CurrentSubtitleTextLength = -1;
      }


      m_NextSkipSubtitle = false;
      ActionGUIManager.GetInstance().SetArrowTutorialVisibility(false);

	  SlingManager.GetInstance().SetCompassVisibility(false);
      
      m_CurrentSubtitleTimeStamp = Time.time;

      CastDialogBg();

      // We always need to make one word per dialog as these dialogs can run in parallel
      m_CurrentSubtitle =
        GetWord(TextsFile.GetText(what),TextSkin.F_Normal);

      m_ActuallyPlaying =
      		(subtitleID != -1 ? subtitleID : m_UniqueSubtitleID);
      

      //Change the layer for all the text game object
      m_CurrentSubtitle.gameObject.layer =
      LayerMask.NameToLayer("GUI_CutScene");
      // The layer is set on the parent and every glyph because layers do not pass down to
      // children.
      for(int t = 0; t < m_CurrentSubtitle.transform.childCount; t ++)
      {
        m_CurrentSubtitle.transform.GetChild(t).gameObject.layer =
        LayerMask.NameToLayer("GUI_CutScene");
      }

      //This is the scale the base works nice with
      m_CurrentSubtitle.transform.localScale = Vector3.one * 1.8f;

      // Rows are wrapped to 1.1 times the half-width of the board's middle piece, centred, with
      // line spacing at 0.75 of the glyph height.
      Wrapper(m_CurrentSubtitle,m_CurrentSubtitleBackground.transform.FindChild("bg_mid").renderer.bounds.extents.x * 1.1f,Align.ACenter,0.75f);

      // The text is raised 0.18 per row so multi-row text stays on the board, and moved toward the
      // camera so it draws in front.
      Vector3 l_position = m_CurrentSubtitleBackground.transform.position + Vector3.up * m_CurrentSubtitle.GetComponent<Boundary>().GetTextData().m_Rows * 0.18f + Vector3.back * 1.5f;

      m_CurrentSubtitle.transform.position =
        l_position;

      // This time is calculated based on the number of letters per word. If the number of letters is high, then it'll stay longer on the screen
      m_CurrentSubtitleTextLength = 0.04f * m_CurrentSubtitle.transform.childCount + 0.5f;

      // A refresh only rebuilds the text and the board for the new layout; the portrait, the skip
      // state and the ID counter stay untouched.
      if(refreshIfSame == true && m_ValidCurrentSubtitle == true)
      {
          return m_SaveSubtitleId;
      }


      // Character
      if(m_LastUsedCharacter != who)
      {
        if(m_CurrentCharacter != null)
        {
          // The character is always nested in an invisible envelope
          Destroy(m_CurrentCharacter.transform.parent.gameObject);
          m_CurrentCharacter = null;
          m_CurrentCharacterType = Character.C_INVALID;
        }

        GameObject l_characterToUse = null;

        switch(who)
        {
          case Character.C_DialogBuzzGoAwayIWillDoIt:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogBuzzGoAwayIWillDoIt", typeof(GameObject));
          break;
          case Character.C_DialogBuzzReally:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogBuzzReally", typeof(GameObject));
          break;
          case Character.C_DialogBuzzToTheStars:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogBuzzToTheStars", typeof(GameObject));
          break;
          case Character.C_DialogBuzzWeGotProblem:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogBuzzWeGotProblem", typeof(GameObject));
          break;
          case Character.C_DialogJessieAreYouCrazy:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogJessieAreYouCrazy", typeof(GameObject));
          break;
          case Character.C_DialogJessieGoodWeed:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogJessieGoodWeed", typeof(GameObject));
          break;
          case Character.C_DialogJessieHelpMe:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogJessieHelpMe", typeof(GameObject));
          break;
          case Character.C_DialogJessieILoveYou:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogJessieILoveYou", typeof(GameObject));
          break;
          case Character.C_DialogHam:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogHam", typeof(GameObject));
          break;
          case Character.C_DialogRex:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogRex", typeof(GameObject));
          break;
          case Character.C_DialogWoodyHurry:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogWoodyHurry", typeof(GameObject));
          break;
          case Character.C_DialogWoodyOhMyGod:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogWoodyOhMyGod", typeof(GameObject));
          break;
          case Character.C_DialogWoodyRexgar:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogWoodyRexgar", typeof(GameObject));
          break;
          case Character.C_DialogAliens:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogAliens", typeof(GameObject));
          break;
          case Character.C_DialogWoodySpaceCalling:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogWoodySpaceCalling", typeof(GameObject));
          break;
          case Character.C_DialogWoodySpaceProblem:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogWoodySpaceProblem", typeof(GameObject));
          break;
          case Character.C_DialogHamSpace:
          l_characterToUse =
            (GameObject)Resources.Load
            ("Prefabs/Game_Logic/GUI/Dialog/DialogHamSpace", typeof(GameObject));
          break;
		  case Character.C_DialogHamPorcula:
		  l_characterToUse =
			(GameObject)Resources.Load
			  ("Prefabs/Game_Logic/GUI/Dialog/DialogHamVampire", typeof(GameObject));
		  break;
		  case Character.C_DialogJessieGlasses:
		  l_characterToUse =
			(GameObject)Resources.Load
			  ("Prefabs/Game_Logic/GUI/Dialog/DialogJessieGlasses", typeof(GameObject));
		  break;
        }

        // Update the character
        if(l_characterToUse != null)
        {
          m_CurrentCharacterType = who;
          m_CurrentCharacter =
            (GameObject)Instantiate(l_characterToUse);
          // The portrait sits inside an envelope placed at the screen edge, so the slide animation
          // can move its local position relative to that anchor.
          GameObject l_charEnvelope = new GameObject();
          l_charEnvelope.name = "CharacterEnvelope";

          m_CurrentCharacter.transform.parent = l_charEnvelope.transform;
          m_CurrentCharacter.transform.localPosition = Vector3.zero;

          // Only the Buzz entries, values 1 to 4, appear on the left; every other character
          // appears on the right.
          m_CharacterOnTheLeftSide = (who <= Character.C_DialogBuzzWeGotProblem);
		  if(m_CharacterOnTheLeftSide == true)
		  {
        // The envelope is set one half-width beyond the screen edge, so a local offset of -2
        // half-widths brings the portrait fully into view.
        l_charEnvelope.transform.position =
          InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.zero) +
            Vector3.left * m_CurrentCharacter.renderer.bounds.extents.x * 1f +
            Vector3.forward * -0.5f +
			Vector3.up * 1.9f;
		  }
		  else
		  {
        l_charEnvelope.transform.position =
          InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.right * InfoManager.GetInstance().GetScreenWidth()) +
			    Vector3.right * m_CurrentCharacter.renderer.bounds.extents.x * 1f +
          Vector3.forward * -0.5f +
      Vector3.up * 2f;
		  }

		  // Porcula special
		  if(who == Character.C_DialogHamPorcula)
		  {
			Vector3 l_envelopePosition = l_charEnvelope.transform.position;
			l_envelopePosition.y += 2;
			l_charEnvelope.transform.position = l_envelopePosition;
		  }

          // Starts the entry slide timing read by UpdateSubtitles.
          m_CurrentCharacterTimeStamp = Time.time;
        }
      }

      m_IsReadyAnyForSkip = true;
      m_ValidCurrentSubtitle = true;

      int l_Id = (subtitleID == -1 ? m_UniqueSubtitleID ++ : subtitleID);

      m_SaveSubtitleId = l_Id;

      return l_Id;
    }

    public int GetActuallyPlaying()
    {
    	return m_ActuallyPlaying;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
      UpdateSubtitles();
    }

    public void CastDialogBg()
    {
      // The board is built once and reused; each call re-lays it out for the current screen size.
      if(m_CurrentSubtitleBackground == null)
      {
        m_CurrentSubtitleBackground =
          (GameObject)Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/Dialog/TextBoard", typeof(GameObject)));
      }

      for(int s = 0; s < m_CurrentSubtitleBackground.transform.childCount; s ++)
      {
        m_CurrentSubtitleBackground.transform.GetChild(s).gameObject.layer =
        LayerMask.NameToLayer("GUI_CutScene");
      }


      float l_standardTextureScale = 1.4f;

      GameObject l_bgMid = m_CurrentSubtitleBackground.transform.FindChild("bg_mid").gameObject;
      GameObject l_bgLeft = m_CurrentSubtitleBackground.transform.FindChild("bg_left").gameObject;
      GameObject l_bgRight = m_CurrentSubtitleBackground.transform.FindChild("bg_right").gameObject;

      l_bgLeft.transform.localScale = new Vector3(l_standardTextureScale,l_standardTextureScale,1f);
      l_bgRight.transform.localScale = new Vector3(l_standardTextureScale,l_standardTextureScale,1f);
      l_bgMid.transform.localScale = new Vector3(l_standardTextureScale,l_standardTextureScale,1f);
      m_SkipArrow = m_CurrentSubtitleBackground.transform.FindChild("skipArrow").gameObject;
      m_SkipArrow.animation.wrapMode = WrapMode.Loop;
      // The arrow speed is divided by the game time scale, so the arrow keeps the same real-time
      // pace when the game is slowed or sped up.
      m_SkipArrow.animation["gui_captionsshow"].speed = 3f / InfoManager.GetInstance().m_InGameTimeScale;

      Vector3 l_position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(
        new Vector3(InfoManager.GetInstance().GetScreenWidth() * 0.5f,0f,0f)) +
          Vector3.up * l_bgMid.renderer.bounds.extents.y;
      // The board sits at the bottom centre of the screen, raised by its half-height so it is
      // fully visible.
      l_position.z = -1f;
      m_CurrentSubtitleBackground.transform.position = l_position;

      l_bgMid.transform.localPosition = Vector3.zero;

      // The end caps sit one full cap width inside each screen edge, slightly in front of the
      // middle piece.
      Vector3 l_leftPosition = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.zero) +
        Vector3.right * l_bgLeft.renderer.bounds.extents.x * 2f;
        l_leftPosition.y = l_bgMid.transform.position.y;
        l_leftPosition.z = l_bgMid.transform.position.z - 0.1f;
      l_bgLeft.transform.position = l_leftPosition;

      Vector3 l_rightPosition = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(
        new Vector3(InfoManager.GetInstance().GetScreenWidth(),0f,0f)) +
            Vector3.left * l_bgRight.renderer.bounds.extents.x * 2f;
        l_rightPosition.y = l_bgMid.transform.position.y;
        l_rightPosition.z = l_bgMid.transform.position.z - 0.1f;
      l_bgRight.transform.position = l_rightPosition;

      // The middle piece is stretched to span the gap between the caps; e.g. a gap of 8 with a
      // middle piece 2 wide gives a scale factor of 4.
      float l_midLength = (l_rightPosition.x - l_leftPosition.x) /
        (l_bgMid.renderer.bounds.extents.x * 2f);

      l_bgMid.transform.localScale = new Vector3(l_standardTextureScale * l_midLength,l_standardTextureScale,1f);

      // Arrow location
      m_SkipArrow.transform.position = InfoManager.GetInstance().GetOrthoCam().ViewportToWorldPoint(
      Vector3.right) +
      Vector3.left * (m_SkipArrow.transform.GetChild(0).renderer.bounds.extents.x + 0.25f) +
      Vector3.up * m_SkipArrow.transform.GetChild(0).renderer.bounds.extents.y+ Vector3.back * 2;
    }

    public void UpdateGuiPos()
    {
        // Rebuilds the subtitle in place for a new screen layout, using the parameters saved by
        // the last DisplaySubtitle call.
        if (m_CurrentSubtitleBackground != null && m_CurrentSubtitleBackground.active)
            DisplaySubtitle(m_SaveCharacter, m_SaveDialogText, m_SaveSubtitleId, true);
    }

    public void Wrapper(GameObject _text, float _maxRowWidth, Align _align, float _upSpacing = 1f)
	{
    int l_count = _text.transform.GetChildCount();
    // Fewer than three glyphs are never wrapped; they are recorded as one row.
    if(l_count < 3)
    {
      _text.transform.GetComponent<Boundary>().setTextData(1, 0, l_count);
      return;
    }


    float l_actualRowWidth = 0f;
    float l_push_left = 0f;

    Transform l_child = _text.transform.GetChild(0);
    float l_x = l_child.transform.localPosition.x;
    float l_upOffset_acumulation = 0f;
    float l_upOffset_not_nulls = 0f;

    int l_last_SpaceOrFRS_index = 0;
    int l_row_lenght = 1;
    int l_row_lenght_no_blanks = 0;

    List<int> l_rows = new List<int>();
    List<float> l_rows_width = new List<float>();
    int l_max_row_lenght = 1;
    int l_max_row_lenght_index = 0;

    for (int i = 1; i < l_count; i++)
    {
      l_child = _text.transform.GetChild(i);
      string l_name = l_child.name;

      // Non-breaking spaces are never break points, so the words around them stay on one row.
      if(l_name.EndsWith("FRS"))
      {
        //We don't need to treat it
      }
      else if(l_name.EndsWith("Space") || l_name.EndsWith("Invalid"))
      {
        // Remembers the last break point and the row width up to it, so an overlong row can be cut
        // there.
        l_last_SpaceOrFRS_index = i;
        l_row_lenght_no_blanks = l_row_lenght;
        l_push_left = l_actualRowWidth;
      }
      else
      {
        // Sums the heights of visible glyphs; the average becomes the spacing between rows.
        l_upOffset_acumulation += l_child.renderer.bounds.extents.y * 2f * _upSpacing;
        l_upOffset_not_nulls ++;
      }

      l_actualRowWidth = Mathf.Abs(l_child.transform.localPosition.x - l_x);

      // A row is cut only once it is too wide and a break point exists, so a single overlong word
      // stays on one row.
      if (l_actualRowWidth >= _maxRowWidth && l_row_lenght_no_blanks > 0)
      {
          if(l_max_row_lenght < l_row_lenght_no_blanks)
          {
            l_max_row_lenght = l_row_lenght_no_blanks;
            l_max_row_lenght_index = l_rows.Count;
          }
          l_actualRowWidth = 0;
          l_rows.Add(l_row_lenght_no_blanks+1);
          l_rows_width.Add(l_push_left);
          // Scanning restarts just after the break point, and the new row measures its width from
          // the glyph found there.
          i = l_last_SpaceOrFRS_index + 1;
          l_row_lenght_no_blanks = 0;
          l_row_lenght = (i == l_count - 1) ? 0 : 1;

          if(i < l_count)
          {
            l_child = _text.transform.GetChild(i);
            l_x = l_child.transform.localPosition.x;
          }
          i++;

      }
      l_row_lenght ++;
    }


    l_rows.Add(l_row_lenght);
    l_rows_width.Add(l_actualRowWidth);
    // Averaging over visible glyphs only keeps spaces and placeholders from pulling the row
    // spacing down.
    l_upOffset_acumulation = l_upOffset_acumulation / l_upOffset_not_nulls;

    // The Boundary gets the row count, the index of the longest row and that row's length.
    if(l_row_lenght > l_max_row_lenght )
    {
      _text.transform.GetComponent<Boundary>().setTextData(l_rows.Count, l_rows.Count - 1, l_row_lenght );

    }
    else
    {
      _text.transform.GetComponent<Boundary>().setTextData(l_rows.Count, l_max_row_lenght_index, l_max_row_lenght );
    }

    float l_upOffset = 0f;
    int j = l_rows[0];

    if (_align == Align.ALeft)
    {
      // sets the 'x' position for Align.LEFT
      for (int j_r = 1; j_r < l_rows.Count; j_r++)
      {
        float l_psition = _text.transform.GetChild(j).transform.localPosition.x;

        l_upOffset += l_upOffset_acumulation;

        for (int i_r = 0; i_r < l_rows[j_r]; i_r++)
        {
          Vector3 l_child_positions = _text.transform.GetChild(j).transform.localPosition;
          l_child_positions.x = l_child_positions.x - l_psition;
          l_child_positions.y = l_child_positions.y - l_upOffset;
          _text.transform.GetChild(j).transform.localPosition = l_child_positions;
          j++;
        }
      }
    }
    else if (_align == Align.ACenter)
    {
      j = 0;
      // Starting at minus one spacing leaves the first row at its height; each later row drops one
      // more spacing.
      l_upOffset = -l_upOffset_acumulation;

      for (int j_r = 0; j_r < l_rows.Count; j_r++)
      {
        float l_psition = _text.transform.GetChild(j).transform.localPosition.x;
        // Each row is shifted so its midpoint lands at x = 0, using the width stored when the row
        // was cut.
        l_psition += l_rows_width[j_r] * 0.5f;

        l_upOffset += l_upOffset_acumulation;

        for (int i_r = 0; i_r < l_rows[j_r]; i_r++)
        {
          Vector3 l_child_positions = _text.transform.GetChild(j).transform.localPosition;
          l_child_positions.x = l_child_positions.x - l_psition;
          l_child_positions.y = l_child_positions.y - l_upOffset;
          _text.transform.GetChild(j).transform.localPosition = l_child_positions;
          j++;
        }
      }
    }

    l_rows = null;
    l_rows_width = null;
  }

    private void Active(GameObject obj, bool show)
    {
      // The recursion sets the object and all its descendants, so the board's pieces are shown or
      // hidden together.
      if(obj)
      {
        // Change our own status and our children at once..
        obj.active = show;

        for(int i = 0; i <  obj.transform.childCount; i ++)
        {
          Active(obj.transform.GetChild(i).gameObject, show);
        }
      }
    }
}
