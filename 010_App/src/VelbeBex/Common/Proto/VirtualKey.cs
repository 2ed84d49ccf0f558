/*
 * Lists the key codes of a protobuf enum, tying each C# member to the schema name in its
 * OriginalName attribute, which Google.Protobuf uses when it writes or reads names, for example in
 * JSON. Members run from 0 to 159 with a single gap, at 89. The set holds both LeftCommand and
 * LeftOption members and LeftWin and Apps members, each with its own number.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Designer generated code

namespace VelbeBex.Common.Proto {
  #region Enums
  /// <summary>
  /// Zero is InvalidKey, the value a proto3 enum field reads as when it is unset, so a message that
  /// carries no key decodes as InvalidKey rather than as any real key.
  /// </summary>
  public enum VirtualKey {
    /// <summary>
    /// 無効値
    /// </summary>
    [pbr::OriginalName("INVALID_KEY")] InvalidKey = 0,
    /// <summary>
    /// Letters are not in alphabetical order: A is 1, S is 2, D is 3 and F is 4, so converting
    /// between letters and these numbers needs a table or a switch, not arithmetic such as the
    /// letter plus an offset.
    /// </summary>
    [pbr::OriginalName("ANSI_A")] AnsiA = 1,
    [pbr::OriginalName("ANSI_S")] AnsiS = 2,
    [pbr::OriginalName("ANSI_D")] AnsiD = 3,
    [pbr::OriginalName("ANSI_F")] AnsiF = 4,
    [pbr::OriginalName("ANSI_H")] AnsiH = 5,
    [pbr::OriginalName("ANSI_G")] AnsiG = 6,
    [pbr::OriginalName("ANSI_Z")] AnsiZ = 7,
    [pbr::OriginalName("ANSI_X")] AnsiX = 8,
    [pbr::OriginalName("ANSI_C")] AnsiC = 9,
    [pbr::OriginalName("ANSI_V")] AnsiV = 10,
    [pbr::OriginalName("ANSI_B")] AnsiB = 11,
    [pbr::OriginalName("ANSI_Q")] AnsiQ = 12,
    [pbr::OriginalName("ANSI_W")] AnsiW = 13,
    [pbr::OriginalName("ANSI_E")] AnsiE = 14,
    [pbr::OriginalName("ANSI_R")] AnsiR = 15,
    [pbr::OriginalName("ANSI_Y")] AnsiY = 16,
    [pbr::OriginalName("ANSI_T")] AnsiT = 17,
    /// <summary>
    /// Digits are also out of order: Ansi6 is 22 ahead of Ansi5 at 23, and Ansi0 is 29 after Ansi8
    /// at 28, so the pattern 17 plus n holds only for digits 1 through 4.
    /// </summary>
    [pbr::OriginalName("ANSI_1")] Ansi1 = 18,
    [pbr::OriginalName("ANSI_2")] Ansi2 = 19,
    [pbr::OriginalName("ANSI_3")] Ansi3 = 20,
    [pbr::OriginalName("ANSI_4")] Ansi4 = 21,
    [pbr::OriginalName("ANSI_6")] Ansi6 = 22,
    [pbr::OriginalName("ANSI_5")] Ansi5 = 23,
    [pbr::OriginalName("ANSI_Equal")] AnsiEqual = 24,
    [pbr::OriginalName("ANSI_9")] Ansi9 = 25,
    [pbr::OriginalName("ANSI_7")] Ansi7 = 26,
    [pbr::OriginalName("ANSI_Minus")] AnsiMinus = 27,
    [pbr::OriginalName("ANSI_8")] Ansi8 = 28,
    [pbr::OriginalName("ANSI_0")] Ansi0 = 29,
    [pbr::OriginalName("ANSI_RightBracket")] AnsiRightBracket = 30,
    [pbr::OriginalName("ANSI_O")] AnsiO = 31,
    [pbr::OriginalName("ANSI_U")] AnsiU = 32,
    [pbr::OriginalName("ANSI_LeftBracket")] AnsiLeftBracket = 33,
    [pbr::OriginalName("ANSI_I")] AnsiI = 34,
    [pbr::OriginalName("ANSI_P")] AnsiP = 35,
    [pbr::OriginalName("ANSI_L")] AnsiL = 36,
    [pbr::OriginalName("ANSI_J")] AnsiJ = 37,
    [pbr::OriginalName("ANSI_Quote")] AnsiQuote = 38,
    [pbr::OriginalName("ANSI_K")] AnsiK = 39,
    [pbr::OriginalName("ANSI_Semicolon")] AnsiSemicolon = 40,
    [pbr::OriginalName("ANSI_Backslash")] AnsiBackslash = 41,
    [pbr::OriginalName("ANSI_Comma")] AnsiComma = 42,
    [pbr::OriginalName("ANSI_Slash")] AnsiSlash = 43,
    [pbr::OriginalName("ANSI_N")] AnsiN = 44,
    [pbr::OriginalName("ANSI_M")] AnsiM = 45,
    [pbr::OriginalName("ANSI_Period")] AnsiPeriod = 46,
    [pbr::OriginalName("ANSI_Grave")] AnsiGrave = 47,
    /// <summary>
    /// Keypad operators and Enter fill 48 to 55 in no arithmetic order, and the keypad digits
    /// follow them.
    /// </summary>
    [pbr::OriginalName("ANSI_KeypadDecimal")] AnsiKeypadDecimal = 48,
    [pbr::OriginalName("ANSI_KeypadMultiply")] AnsiKeypadMultiply = 49,
    [pbr::OriginalName("ANSI_KeypadPlus")] AnsiKeypadPlus = 50,
    [pbr::OriginalName("ANSI_KeypadClear")] AnsiKeypadClear = 51,
    [pbr::OriginalName("ANSI_KeypadDivide")] AnsiKeypadDivide = 52,
    [pbr::OriginalName("ANSI_KeypadEnter")] AnsiKeypadEnter = 53,
    [pbr::OriginalName("ANSI_KeypadMinus")] AnsiKeypadMinus = 54,
    [pbr::OriginalName("ANSI_KeypadEquals")] AnsiKeypadEquals = 55,
    /// <summary>
    /// Keypad digits are contiguous: AnsiKeypadN is 56 plus N, so AnsiKeypad7 is 63.
    /// </summary>
    [pbr::OriginalName("ANSI_Keypad0")] AnsiKeypad0 = 56,
    [pbr::OriginalName("ANSI_Keypad1")] AnsiKeypad1 = 57,
    [pbr::OriginalName("ANSI_Keypad2")] AnsiKeypad2 = 58,
    [pbr::OriginalName("ANSI_Keypad3")] AnsiKeypad3 = 59,
    [pbr::OriginalName("ANSI_Keypad4")] AnsiKeypad4 = 60,
    [pbr::OriginalName("ANSI_Keypad5")] AnsiKeypad5 = 61,
    [pbr::OriginalName("ANSI_Keypad6")] AnsiKeypad6 = 62,
    [pbr::OriginalName("ANSI_Keypad7")] AnsiKeypad7 = 63,
    [pbr::OriginalName("ANSI_Keypad8")] AnsiKeypad8 = 64,
    [pbr::OriginalName("ANSI_Keypad9")] AnsiKeypad9 = 65,
    [pbr::OriginalName("Return")] Return = 66,
    [pbr::OriginalName("Tab")] Tab = 67,
    [pbr::OriginalName("Space")] Space = 68,
    /// <summary>
    /// BackwardDelete (69), ForwardDelete (82) and Backspace (93) are three separate numbers, so
    /// both sides must agree which of them a given key sends.
    /// </summary>
    [pbr::OriginalName("BackwardDelete")] BackwardDelete = 69,
    [pbr::OriginalName("Escape")] Escape = 70,
    [pbr::OriginalName("CapsLock")] CapsLock = 71,
    /// <summary>
    /// Left and right modifiers use separate blocks, 72 to 75 and 76 to 79, in the same Command,
    /// Shift, Option, Control order, so a right-hand key is its left twin plus 4: LeftShift 73
    /// pairs with RightShift 77.
    /// </summary>
    [pbr::OriginalName("LeftCommand")] LeftCommand = 72,
    [pbr::OriginalName("LeftShift")] LeftShift = 73,
    [pbr::OriginalName("LeftOption")] LeftOption = 74,
    [pbr::OriginalName("LeftControl")] LeftControl = 75,
    [pbr::OriginalName("RightCommand")] RightCommand = 76,
    [pbr::OriginalName("RightShift")] RightShift = 77,
    [pbr::OriginalName("RightOption")] RightOption = 78,
    [pbr::OriginalName("RightControl")] RightControl = 79,
    [pbr::OriginalName("Home")] Home = 80,
    [pbr::OriginalName("PageUp")] PageUp = 81,
    [pbr::OriginalName("ForwardDelete")] ForwardDelete = 82,
    [pbr::OriginalName("End")] End = 83,
    [pbr::OriginalName("PageDown")] PageDown = 84,
    [pbr::OriginalName("LeftArrow")] LeftArrow = 85,
    [pbr::OriginalName("RightArrow")] RightArrow = 86,
    [pbr::OriginalName("DownArrow")] DownArrow = 87,
    /// <summary>
    /// UpArrow at 88 is followed by LeftWin at 90, and no member has 89; a 89 read from a message
    /// stays as that number in the C# enum field while matching no name.
    /// </summary>
    [pbr::OriginalName("UpArrow")] UpArrow = 88,
    [pbr::OriginalName("LeftWin")] LeftWin = 90,
    [pbr::OriginalName("RightWin")] RightWin = 91,
    [pbr::OriginalName("NumLock")] NumLock = 92,
    [pbr::OriginalName("Backspace")] Backspace = 93,
    [pbr::OriginalName("Apps")] Apps = 94,
    [pbr::OriginalName("Insert")] Insert = 95,
    /// <summary>
    /// F1 to F12 are contiguous: Fn is 95 plus n, so F5 is 100 and F12 is 107.
    /// </summary>
    [pbr::OriginalName("F1")] F1 = 96,
    [pbr::OriginalName("F2")] F2 = 97,
    [pbr::OriginalName("F3")] F3 = 98,
    [pbr::OriginalName("F4")] F4 = 99,
    [pbr::OriginalName("F5")] F5 = 100,
    [pbr::OriginalName("F6")] F6 = 101,
    [pbr::OriginalName("F7")] F7 = 102,
    [pbr::OriginalName("F8")] F8 = 103,
    [pbr::OriginalName("F9")] F9 = 104,
    [pbr::OriginalName("F10")] F10 = 105,
    [pbr::OriginalName("F11")] F11 = 106,
    [pbr::OriginalName("F12")] F12 = 107,
    [pbr::OriginalName("KanaMode")] KanaMode = 108,
    [pbr::OriginalName("HanjaMode")] HanjaMode = 109,
    [pbr::OriginalName("PrintScreen")] PrintScreen = 110,
    [pbr::OriginalName("Sleep")] Sleep = 111,
    [pbr::OriginalName("BrowserBack")] BrowserBack = 112,
    [pbr::OriginalName("BrowserForward")] BrowserForward = 113,
    [pbr::OriginalName("BrowserRefresh")] BrowserRefresh = 114,
    [pbr::OriginalName("BrowserStop")] BrowserStop = 115,
    [pbr::OriginalName("BrowserSearch")] BrowserSearch = 116,
    [pbr::OriginalName("BrowserFavorites")] BrowserFavorites = 117,
    [pbr::OriginalName("BrowserHome")] BrowserHome = 118,
    [pbr::OriginalName("VolumeMute")] VolumeMute = 119,
    [pbr::OriginalName("VolumeDown")] VolumeDown = 120,
    [pbr::OriginalName("VolumeUp")] VolumeUp = 121,
    [pbr::OriginalName("MediaNextTrack")] MediaNextTrack = 122,
    [pbr::OriginalName("MediaPreviousTrack")] MediaPreviousTrack = 123,
    [pbr::OriginalName("MediaStop")] MediaStop = 124,
    [pbr::OriginalName("MediaPlayPause")] MediaPlayPause = 125,
    [pbr::OriginalName("LaunchMail")] LaunchMail = 126,
    [pbr::OriginalName("SelectMedia")] SelectMedia = 127,
    [pbr::OriginalName("LaunchApplication1")] LaunchApplication1 = 128,
    [pbr::OriginalName("LaunchApplication2")] LaunchApplication2 = 129,
    [pbr::OriginalName("BrightnessDown")] BrightnessDown = 130,
    [pbr::OriginalName("BrightnessUp")] BrightnessUp = 131,
    [pbr::OriginalName("MediaFastForward")] MediaFastForward = 132,
    [pbr::OriginalName("MediaRewind")] MediaRewind = 133,
    [pbr::OriginalName("MissionControl")] MissionControl = 134,
    [pbr::OriginalName("SpotlightSearch")] SpotlightSearch = 135,
    [pbr::OriginalName("Dictation")] Dictation = 136,
    [pbr::OriginalName("FocusMode")] FocusMode = 137,
    [pbr::OriginalName("LaunchPad")] LaunchPad = 138,
    [pbr::OriginalName("Function")] Function = 139,
    /// <summary>
    /// The C# members drop the underscores and recase each word, as in MacJisKana, while
    /// OriginalName keeps the schema spelling exactly, including Mac_JIS_Undercore.
    /// </summary>
    [pbr::OriginalName("Mac_JIS_Kana")] MacJisKana = 140,
    [pbr::OriginalName("Mac_JIS_Eisu")] MacJisEisu = 141,
    [pbr::OriginalName("Mac_JIS_Yen")] MacJisYen = 142,
    [pbr::OriginalName("Mac_JIS_Undercore")] MacJisUndercore = 143,
    [pbr::OriginalName("Mac_JIS_KeyPadComma")] MacJisKeyPadComma = 144,
    /// <summary>
    /// The three IME members keep single-word casing, Imeconvert rather than ImeConvert, matching
    /// their schema names.
    /// </summary>
    [pbr::OriginalName("Imeconvert")] Imeconvert = 145,
    [pbr::OriginalName("Imenonconvert")] Imenonconvert = 146,
    [pbr::OriginalName("Imemodechange")] Imemodechange = 147,
    /// <summary>
    /// F13 to F24 form their own contiguous block: Fn is 135 plus n, so F13 is 148 and F24 is 159,
    /// the largest member; F12 at 107 and F13 at 148 are not neighbours.
    /// </summary>
    [pbr::OriginalName("F13")] F13 = 148,
    [pbr::OriginalName("F14")] F14 = 149,
    [pbr::OriginalName("F15")] F15 = 150,
    [pbr::OriginalName("F16")] F16 = 151,
    [pbr::OriginalName("F17")] F17 = 152,
    [pbr::OriginalName("F18")] F18 = 153,
    [pbr::OriginalName("F19")] F19 = 154,
    [pbr::OriginalName("F20")] F20 = 155,
    [pbr::OriginalName("F21")] F21 = 156,
    [pbr::OriginalName("F22")] F22 = 157,
    [pbr::OriginalName("F23")] F23 = 158,
    [pbr::OriginalName("F24")] F24 = 159,
  }

  #endregion
}

#endregion Designer generated code
