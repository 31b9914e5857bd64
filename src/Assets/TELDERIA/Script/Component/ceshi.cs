/*
 * Logs the current Unix timestamp when it starts. GetTimeStamp returns whole seconds by default,
 * or milliseconds when passed false.
 */
using UnityEngine ;
using System;
public class ceshi : MonoBehaviour
{
	void Start ()
	{
		Debug.Log( GetTimeStamp() );
	}

	void Update ()
	{
		
	}
	
	void ReadExcel( string path )
	{
		
	}
	
	public static long GetTimeStamp( bool bflag = true )
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        if (bflag)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }
}
