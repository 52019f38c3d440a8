/*
 * Shared enums and generic callback delegate types with zero to three arguments, used for
 * settings, popup click results and board element attributes.
 */
using System;
using UnityEngine;

public enum ATTRIBUTE
{
	NORMAL,
	ONE_WAY,
	DUAL
}
public enum CLICK_INFO{
	CLOSE,NEGATIVE,POSITIVE,CENTER
}

[Flags]
public enum DIRECTION
{
	NONE,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	RANDOM
}

public enum TTAP { TAP, DRAG }
public enum TNOTI { ON, OFF }
public enum TBGM { ON, OFF }
public enum TEFFECT { ON, OFF }

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U>(T arg1,U arg2);
public delegate void Callback<T,U,V>(T arg1,U arg2,V arg3);
