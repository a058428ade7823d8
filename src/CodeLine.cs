/*
 * Lua-exposed MonoBehaviour whose Start and Update contain no code.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class CodeLine : MonoBehaviour 
{
	void Start () 
	{
	
	}
	

	void Update () 
	{
	
	}
}
