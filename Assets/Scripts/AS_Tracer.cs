/*
 * Logs timing checkpoints for a block of code as warnings, in seconds to three decimals. The
 * constructor logs ENTER and starts both clocks. Each TakeTime logs the time since the previous
 * checkpoint and restarts that lap, and Exit logs the last lap and the total since construction.
 */
using UnityEngine;


public class AS_Tracer
{
	private float startTime ;
	private float takeTime ;
	private string text = string.Empty ;
	
	public AS_Tracer( string _text )
	{
		text = _text ;
		startTime = Time.realtimeSinceStartup ;
		takeTime = Time.realtimeSinceStartup ;

		AS_Log.Warning( "[TRACE] " + text + " - ENTER" );
	}
	
	public void TakeTime( string notes )
	{
		float toTime = Time.realtimeSinceStartup ;
		AS_Log.Warning( "[TRACE] " + text + " - [" + notes + "] (" + ( toTime - takeTime ).ToString("0.000") + ")" );
		takeTime = toTime ;
	}
	
	public void Exit()
	{
		float toTime = Time.realtimeSinceStartup ;
		AS_Log.Warning( "[TRACE] " + text + " - EXIT (" + ( toTime - takeTime ).ToString("0.000") + ") Total ("+ ( toTime - startTime ).ToString("0.000") + ")" );
	}
}
