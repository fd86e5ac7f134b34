/*
 * Returns the current Unix time as whole seconds in a 64-bit integer.
 */
using System;
using UnityEngine;

namespace Tools
{
    public class TimeStamp
    {
        public TimeStamp()
        {

        }
        public static Int64 GetTimeStamp()
		{
		    return Convert.ToInt64( ( DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0) ).TotalSeconds );
		}
    }
}
