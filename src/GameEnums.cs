// The game's own enums that GameManager uses; only the members the scripts read.
public enum eOnOff { Off = 0, On = 1 }

public enum eTouchMode { Long = 1 }

public enum eScene { Main, Game }

public enum eAudioClip { Btn, BlockTouch, ShowHint, WrongAnswer, GameFail, GameSuccess }

public enum eSystemLanguage { Korean, English }

public enum eLanguage { Korean, English }

public enum eXmlString { Idx, Subject, Story }
